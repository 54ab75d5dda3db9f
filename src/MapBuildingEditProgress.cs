/*
 * Plays a two-stage effect each time the object is enabled. The HSV tween fades alpha from 0.1 to
 * 1 over 0.6 seconds. Its finish event then starts a 0.3-second scale tween together with a
 * saturation and brightness boost, and the scale tween's finish deactivates the object.
 */
using uTools;
using UnityEngine;
using UnityEngine.Events;

public class MapBuildingEditProgress : MonoBehaviour
{
	public uTweenScale tweenScale;
	public uTweenHSV tweenHSV;

	private void OnEnable()
	{
		tweenHSV.ClearFinishedEvent();
		tweenHSV.AddFinishedEvent(new UnityAction(this.HSVAlphaEndEvent));
		tweenHSV.fromSaturation = 1f;
		tweenHSV.toSaturation = 1f;
		tweenHSV.fromBrightness = 1f;
		tweenHSV.toBrightness = 1f;
		tweenHSV.fromAlpha = 0.1f;
		tweenHSV.toAlpha = 1f;
		tweenHSV.duration = 0.6f;
		tweenHSV.enabled = true;
	}

	private void OnDisable()
	{
		tweenScale.enabled = false;
		tweenHSV.SetHSV(0f, 1f, 1f, 0.1f);
		tweenHSV.enabled = false;
	}

	public void HSVAlphaEndEvent()
	{
		tweenScale.ClearFinishedEvent();
		tweenScale.AddFinishedEvent(delegate
		{
			float duration;
			tweenScale.duration = (duration = 0.3f);
			tweenHSV.duration = duration;
			// Deactivating runs OnDisable, which stops both tweens and resets alpha to 0.1 for the
			// next enable.
			base.gameObject.SetActive(false);
		});
		tweenScale.duration = 0.3f;
		tweenScale.enabled = true;
		tweenHSV.fromSaturation = 1f;
		tweenHSV.toSaturation = 1.5f;
		tweenHSV.fromBrightness = 1f;
		tweenHSV.toBrightness = 2f;
		tweenHSV.fromAlpha = 1f;
		tweenHSV.toAlpha = 1f;
		tweenHSV.duration = 0.3f;
		tweenHSV.enabled = true;
	}
}
