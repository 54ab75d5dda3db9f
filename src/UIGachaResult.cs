using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result popup of a gacha: what the lucky shop's box gave, or what a gift box from the mailbox
/// held. Each prize is drawn by a UIItemListCell (dragons and animals as their Spine, buildings as
/// their thumbnail, anything else as an item with its count). The caller's callback, which grants
/// the prizes, runs once when the popup is closed, whichever button closes it.
/// </summary>
[UIAttribute(Type = typeof(UIGachaResult), UniqueID = "UIGachaResult", PrefabPath = "Depth3/UIGachaResult", IsMovable = true, HideUIMain = false)]
public class UIGachaResult : UIBehaviour
{
	#region Const
	private const string CELL_PATH = "Base/UI/Parts/UIItemListCell";

	/// <summary>
	/// More prizes than this scroll.
	/// </summary>
	private const int SCROLL_COUNT = 4;
	#endregion

	#region inspector
	public Text					txtTitle;
	public ScrollRect			m_ScrollRect;
	public ReuseableScroller	m_ReuseableScroller;
	#endregion

	#region Variable
	private List<GachaItemInfo> ltResult = new List<GachaItemInfo>();
	#endregion

	#region static method
	/// <summary>
	/// Shows the prizes under the given title. callback runs when the popup is closed.
	/// </summary>
	public static UIGachaResult Show(string title, List<GachaItemInfo> ltReward, UIEventDelegate callback = null)
	{
		UIGachaResult ui = SingletoneObject<UIManager>.Instance.Show<UIGachaResult>();

		if (null != ui)
		{
			ui.SetData(title, ltReward, callback);
		}

		return ui;
	}
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		// The cell prefab is loaded only when none is set in the inspector.
		if (null == m_ReuseableScroller.itemPreset)
		{
			m_ReuseableScroller.itemPreset = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(CELL_PATH);
		}
	}
	#endregion

	#region public method
	public void SetData(string title, List<GachaItemInfo> ltReward, UIEventDelegate callback)
	{
		txtTitle.text = title;

		// Each prize is copied: the cells are drawn when they come into view, and a caller may
		// change its own object right after Show (UILuckyShop turns a duplicate dragon's spirit
		// prize back into "D").
		ltResult.Clear();
		m_ReuseableScroller.Clear();
		if (null != ltReward)
		{
			for (int i = 0; i < ltReward.Count; i++)
			{
				GachaItemInfo info = new GachaItemInfo();
				info.index = i;
				info.type = ltReward[i].type;
				info.no = ltReward[i].no;
				info.cnt = ltReward[i].cnt;
				info.idx = ltReward[i].idx;
				ltResult.Add(info);
				m_ReuseableScroller.Add(info);
			}
		}
		m_ScrollRect.enabled = ltResult.Count > SCROLL_COUNT;

		if (null != callback)
		{
			m_OnButtonOKEvent += callback;
		}

		SoundManager.Play(ESoundEffect.BATTLE_GET_ITEM);
	}
	#endregion

	#region 버튼 이벤트
	/// <summary>
	/// Runs the callback (one-shot) and closes.
	/// </summary>
	public override void OnButtonOK()
	{
		base.OnButtonOK();

		Hide();
	}

	/// <summary>
	/// Closing by the close button or the back key hands the prizes over too.
	/// </summary>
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
