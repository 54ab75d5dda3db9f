using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for the materials of an upgrade or of a finished construction (item no to count), each row
/// showing owned/needed, with one button. The button runs the caller's action and then takes the
/// materials from storage; with some missing, the shortfall is bought with cash first
/// (UILackOfItem), and the action runs once that is paid. The action runs before the materials are
/// taken, so it can still tell whether they were all owned.
/// </summary>
[UIAttribute(Type = typeof(UIUpgrade), UniqueID = "UIUpgrade", PrefabPath = "Depth3/UIUpgrade", IsMovable = true)]
public class UIUpgrade : UIBehaviour
{
	#region Component
	public Text			txtTitle;
	public Text			txtButton;
	public GameObject	goItemGrid;			// material rows (UINeedItem)
	#endregion

	#region Variable
	private List<UINeedItem>		ltUINeedItem = new List<UINeedItem>();
	private Dictionary<int, int>	dtNeedItem = new Dictionary<int, int>();
	private UIEventDelegate			m_OnButtonEvent = null;
	#endregion

	#region Static Method
	/// <summary>
	/// title and button are localization keys (a text the table lacks is shown as given); items
	/// are the materials, item no to count; buttonEvent is the upgrade or completion to run.
	/// </summary>
	public static UIUpgrade Show(string title, string button, Dictionary<int, int> items, UIEventDelegate buttonEvent)
	{
		UIUpgrade ui = SingletoneObject<UIManager>.Instance.Show<UIUpgrade>();

		if (null != ui)
		{
			ui.SetData(title, button, items, buttonEvent);
		}

		return ui;
	}
	#endregion

	#region Procedure Method
	public void SetData(string title, string button, Dictionary<int, int> items, UIEventDelegate buttonEvent)
	{
		txtTitle.text = Localize.GetValue(title, false);
		txtButton.text = Localize.GetValue(button, false);

		m_OnButtonEvent = buttonEvent;
		dtNeedItem = null != items ? new Dictionary<int, int>(items) : new Dictionary<int, int>();

		for (int i = ltUINeedItem.Count - 1; i >= 0; i--)
		{
			if (null == ltUINeedItem[i])
			{
				ltUINeedItem.RemoveAt(i);
				continue;
			}
			UIHelper.SetActive(ltUINeedItem[i], false);
		}

		// Rows are reused by position; a new one is made only when they run out.
		int nCount = 0;
		foreach (KeyValuePair<int, int> item in dtNeedItem)
		{
			UINeedItem uiNeedItem = null;
			if (ltUINeedItem.Count == nCount)
			{
				uiNeedItem = UINeedItem.Create(goItemGrid);
				if (null == uiNeedItem)
					continue;
				ltUINeedItem.Add(uiNeedItem);
			}
			else
			{
				uiNeedItem = ltUINeedItem[nCount];
			}

			UIHelper.SetActive(uiNeedItem, true);
			uiNeedItem.SetNeedItem(item.Key, item.Value, true);
			nCount++;
		}
	}

	/// <summary>
	/// The materials not owned, item no to missing count.
	/// </summary>
	private Dictionary<int, int> GetLackItems()
	{
		Dictionary<int, int> dtLack = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> item in dtNeedItem)
		{
			int nLack = item.Value - SingletoneObject<UserManager>.Instance.GetItemCount(item.Key);
			if (nLack > 0)
			{
				dtLack.Add(item.Key, nLack);
			}
		}
		return dtLack;
	}

	/// <summary>
	/// Runs the action once, takes the materials from storage and closes, unless the action closed
	/// it already.
	/// </summary>
	private void Complete()
	{
		UIEventDelegate buttonEvent = m_OnButtonEvent;
		m_OnButtonEvent = null;

		if (null != buttonEvent)
		{
			buttonEvent();
		}

		foreach (KeyValuePair<int, int> item in dtNeedItem)
		{
			SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, true);
		}
		dtNeedItem.Clear();

		MessageManager.NotifyObservers("UPDATE_STORAGE");

		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
	}
	#endregion

	#region Button
	public override void OnButtonOK()
	{
		// Already done, or nothing to do: the popup just closes.
		if (null == m_OnButtonEvent)
		{
			Hide();
			return;
		}

		Dictionary<int, int> dtLack = GetLackItems();
		if (dtLack.Count > 0)
		{
			UILackOfItem.Show(dtLack, Complete, null, ELackOfItemKind.Base);
		}
		else
		{
			Complete();
		}
	}
	#endregion
}
