using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Asks whether to watch a rewarded ad for a bigger reward. Exactly one of the two actions runs:
/// the ad action once the ad has been watched, or the normal action when the player refuses or
/// closes, or when no ad can be shown. Closed from outside (MapMonster hides it when its items go),
/// it runs neither.
/// </summary>
[UIAttribute(Type = typeof(AdRewardAskPopup), UniqueID = "AdRewardAskPopup", PrefabPath = "Depth3/AdRewardAskPopup", IsMovable = true, HideUIMain = false)]
public class AdRewardAskPopup : UIBehaviour
{
	#region Variable
	private UnityAction m_OnAdReward = null;
	private UnityAction m_OnNormalReward = null;
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_OnAdReward = null;
		m_OnNormalReward = null;
	}

	/// <summary>
	/// adReward runs after a watched ad, normalReward otherwise.
	/// </summary>
	public void SetInfo(UnityAction adReward, UnityAction normalReward)
	{
		m_OnAdReward = adReward;
		m_OnNormalReward = normalReward;
	}

	/// <summary>
	/// Takes both actions off the popup, so neither runs twice, and returns the chosen one.
	/// </summary>
	private UnityAction TakeAction(bool bAd)
	{
		UnityAction action = bAd ? m_OnAdReward : m_OnNormalReward;
		m_OnAdReward = null;
		m_OnNormalReward = null;
		return action;
	}

	private void Close()
	{
		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
	}
	#endregion

	#region Button
	/// <summary>
	/// Plays the ad; its action runs when the ad reports the reward. With no ad ready the normal
	/// reward is given instead.
	/// </summary>
	public override void OnButtonOK()
	{
		if (null == m_OnAdReward && null == m_OnNormalReward)
		{
			Close();
			return;
		}

		if (SingletoneObject<ADMobManager>.Instance.DoShowRewardAd())
		{
			UnityAction adReward = TakeAction(true);
			Close();
			SingletoneObject<ADMobManager>.Instance.ShowRewardVideoAd(adReward);
		}
		else
		{
			OnButtonCancel();
		}
	}

	/// <summary>
	/// No ad: the normal reward.
	/// </summary>
	public override void OnButtonCancel()
	{
		UnityAction normalReward = TakeAction(false);
		Close();

		if (null != normalReward)
		{
			normalReward();
		}
	}

	public override void OnButtonClose()
	{
		OnButtonCancel();
	}

	public override void OnButtonEscape()
	{
		OnButtonCancel();
	}
	#endregion
}
