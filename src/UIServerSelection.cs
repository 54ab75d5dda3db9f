/*
 * Shows the server selection popup with one scroller row per server in WebManager's server data.
 * SetData remembers the prefab's original background sizes the first time, then resizes both
 * backgrounds to fit the server count and rebuilds the list. MakeServerSelectionItemInfo loads the
 * row prefab and looks up the scroller components lazily before CreateItem fills the rows, so
 * those lookups must happen before the list is built.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using MovementEffects;

[UI(Type = typeof(UIServerSelection), UniqueID = "SERVERSELECTION", PrefabPath = "Depth3/UIServerSelection", IsExternalTouch = true, IsMovable = true, CanvasType = EUICanvasType.FRONT, HideUIMain = false)]
public class UIServerSelection : UIBehaviour
{
	[Header("[BG]")]
	public Text m_txtTitle;
	public RectTransform   m_rtFrameBG;
	public RectTransform   m_rtContentBG;

	[Header("[StartScroll]")]
	public ReuseableScroller m_ReuseableScroller;
	private ScrollRect m_ScrollRect;
	private RectTransform ScrollBG;

	/// <summary>
	/// Vector2.zero marks a default size that has not been recorded yet, so the prefab's original
	/// sizes are kept across repeated SetData calls.
	/// </summary>
	Vector2 m_vecDefaultFrameBGSize = Vector2.zero;
	Vector2 m_vecDefaultContentBGSize = Vector2.zero;

	public static UIServerSelection Show()
	{
		UIServerSelection ui = SingletoneObject<UIManager>.Instance.Show<UIServerSelection>();
		
		if ( null != ui )
		{
			ui.SetData();
		}
		
		return ui;
	}
	
	public void SetData()
	{
		m_txtTitle.text = Localize.GetValue("TXT_SERVER_TITLE");
		if(m_vecDefaultFrameBGSize == Vector2.zero)
		{
			m_vecDefaultFrameBGSize = m_rtFrameBG.sizeDelta;
		}
		if(m_vecDefaultContentBGSize == Vector2.zero)
		{
			m_vecDefaultContentBGSize = m_rtContentBG.sizeDelta;
		}
		int _serverCount = WebManager.Instance.serverData.server.Count;
		
		// Each server adds 70 units of height, minus 20 overall. For example, 3 servers add 190 to
		// the original height.
		m_rtFrameBG.sizeDelta = new Vector2(m_vecDefaultFrameBGSize.x, m_vecDefaultFrameBGSize.y + (_serverCount * 70) - 20 );
		m_rtContentBG.sizeDelta = new Vector2(m_vecDefaultContentBGSize.x, m_vecDefaultContentBGSize.y + (_serverCount * 70) - 20  );
		MakeServerSelectionItemInfo();
	}
	
	public void MakeServerSelectionItemInfo()
	{
		if (m_ReuseableScroller.itemPreset == null)
		{
			GameObject itemPreset = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Depth3/ServerSelectionItem");
			m_ReuseableScroller.itemPreset = itemPreset;
		}
		
		if (m_ScrollRect == null)
		{
			m_ScrollRect = m_ReuseableScroller.GetComponent<ScrollRect>();
		}
		if (ScrollBG == null)
		{
			ScrollBG=m_ReuseableScroller.GetComponent<RectTransform>();
		}
		CreateItem();
	}
	
	private void CreateItem()
	{
		// A null server list leaves the scroller unchanged.
		if(WebManager.Instance.serverData.server == null)
			return;
		SetScrollSize();
		m_ReuseableScroller.FocusIndex(0);

		m_ReuseableScroller.Clear();
		for (int i=0; i<WebManager.Instance.serverData.server.Count; ++i)
		{
			ServerSelectionItemInfo info = new ServerSelectionItemInfo();
			info.ServerSelectionInfo = WebManager.Instance.serverData.server[i];
			
			m_ReuseableScroller.Add(info);			
		}
		
		// Focuses the first row only when at least one server was added.
		if (m_ReuseableScroller.Count>0)
		{
			m_ReuseableScroller.FocusIndex(0);
		}
	}
	
	/// <summary>
	/// The mask and scrolling stay off for up to 5 servers. Beyond that, the scroll area gets the
	/// full content height and both are switched on. For example, 7 servers give a height of 470.
	/// </summary>
	void SetScrollSize()
	{
		if(WebManager.Instance.serverData.server == null)
			return;
		int serverCount = WebManager.Instance.serverData.server.Count;
		RectMask2D special =m_ScrollRect.GetComponent<RectMask2D>();
		special.enabled = false;
		m_ScrollRect.enabled = false;

		if (serverCount > 5)
		{	
			ScrollBG.sizeDelta =new Vector2(ScrollBG.sizeDelta.x,(serverCount * 70) - 20 );
			serverCount = 5;
			special.enabled = true;
			m_ScrollRect.enabled = true;
		}
	}
}
