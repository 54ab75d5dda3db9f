using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 알 획득 팝업
/// Shown when an egg arrives from an egg merchant's trade (or again when the main tutorial resumes
/// at the egg step): the egg's picture and its rarity stars. The egg is already in the user's egg
/// list; closing only dismisses the popup.
/// </summary>
[UIAttribute(Type = typeof(UIGetEggPopup), UniqueID = "UIGetEggPopup", PrefabPath = "Depth2/UIEggDeal/UIGetEggPopup", IsMovable = true, HideUIMain = false)]
public class UIGetEggPopup : UIBehaviour
{
	#region Const
	/// <summary>
	/// Step of the main tutorial at which this popup is shown.
	/// </summary>
	private const int TUTORIAL_SEQ_GET_EGG = 18;
	#endregion

	#region inspector
	public Image		imgEgg;			// 알 이미지
	public GameObject[]	goStar;			// 등급 표시
	#endregion

	#region Variable
	private EggInfo m_EggInfo;
	#endregion

	#region Properties
	public EggInfo EggInfo
	{
		get { return m_EggInfo; }
	}
	#endregion

	#region public method
	public void SetData(EggInfo eggInfo)
	{
		m_EggInfo = eggInfo;

		CfgEgg cfgEgg = (null == eggInfo) ? null : CfgEgg.Get(eggInfo.no);
		int nRarity = (null == cfgEgg) ? 0 : cfgEgg.egg_rarity;

		UIHelper.SetActive(imgEgg, null != cfgEgg);
		if (null != cfgEgg)
		{
			imgEgg.sprite = GameHelper.getEggIcon(nRarity);
		}

		// The first egg_rarity stars light up. For example, rarity 3 turns on goStar[0] to
		// goStar[2].
		for (int i = 0; i < goStar.Length; i++)
		{
			goStar[i].SetActive(i < nRarity);
		}
	}
	#endregion

	#region 버튼 이벤트
	public override void OnButtonOK()
	{
		base.OnButtonOK();

		Hide();

		// The main tutorial waits on this popup at its egg step and goes on once it is closed.
		if (TutorialManager.TutorialNo == (int)ETutorial.MAIN_TUTORIAL && TutorialManager.TutorialSequence == TUTORIAL_SEQ_GET_EGG)
		{
			SingletoneObject<TutorialManager>.Instance.EndSequence();
		}
	}

	public override void OnButtonClose()
	{
		OnButtonOK();
	}

	public override void OnButtonEscape()
	{
		OnButtonOK();
	}
	#endregion
}
