/*
 * Cancels local notifications and moves to the MAIN scene once the alpha tween ends.
 */
using UnityEngine;

using uTools;

public class SplashScene : BaseScene
{
	#region DefineVariable
	public uTweenAlpha tweenAlpha;
	#endregion

	#region MonoBehaviour
	protected override void OnStart()
	{
		base.OnStart();

		SingletoneObject<LocalNotificationManager>.Instance.AllCancel();

		// LoadNextLevel runs when the fade tween finishes.
		tweenAlpha.AddFinishedEvent(LoadNextLevel);
		UserManager.OTHER_USER.uNo = 0;
	}
	#endregion
	public override void LoadNextLevel()
	{
		base.LoadNextLevel();
		LoadLevel(ESceneName.MAIN, null);
	}
}
