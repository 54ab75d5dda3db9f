using UnityEngine;

/// <summary>
/// Plays the map and UI effects (EEffect): each is made from its prefab under "Base/Effect"
/// through ResourceManager, which keeps the loaded prefab, and is placed on the object it belongs
/// to. The effect removes itself when done (see Effect).
/// </summary>
public class EffectManager : SingletoneObject<EffectManager>
{
	#region Define
	private const string PATH_EFFECT_PREFAB = "Base/Effect/{0}";
	#endregion

	#region Play
	/// <summary>
	/// Makes the effect under parent, at the parent's origin, or at the world position when one is
	/// given (a UI effect placed over a map object). Null for EEffect.None.
	/// </summary>
	public Effect PlayEffect(Transform parent, EEffect eEffect, Vector3? position = null)
	{
		if (eEffect == EEffect.None)
			return null;

		GameObject pfEffect = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(string.Format(PATH_EFFECT_PREFAB, eEffect));
		if (null == pfEffect)
		{
			UnityCustomDebug.HDebug.SLogError(string.Format("Effect prefab {0} is missing.", eEffect));
			return null;
		}

		GameObject goEffect = Instantiate(pfEffect, parent);
		goEffect.name = eEffect.ToString();
		goEffect.transform.localPosition = Vector3.zero;
		if (position.HasValue)
		{
			goEffect.transform.position = position.Value;
		}

		Effect effect = goEffect.GetComponent<Effect>();
		if (null == effect)
		{
			effect = goEffect.AddComponent<Effect>();
		}

		effect.Play(eEffect);
		return effect;
	}
	#endregion
}
