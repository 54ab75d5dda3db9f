using UnityEngine;

/// <summary>
/// The village's edit mode: while it is open the map is in edit mode (MapManager.IsEditMode), the
/// map UIs are closed and a tap on a building lifts it for moving (UIEditBuilding). Closing it, in
/// any way, puts back a building still lifted and leaves edit mode.
/// </summary>
[UIAttribute(Type = typeof(UIEditMap), UniqueID = "UIEditMap", PrefabPath = "Depth1/UIEditMap", UseDim = false, IsExternalTouch = true, IsMovable = false)]
public class UIEditMap : UIBehaviour
{
	#region Variable
	/// <summary>
	/// True while this screen holds the map in edit mode.
	/// </summary>
	private bool		m_bEditMode = false;
	#endregion

	#region UIBehaviour
	public override void Show(bool bUpdate = false)
	{
		base.Show(bUpdate);

		EnterEditMode();
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		LeaveEditMode();
	}

	public override void OnButtonEscape()
	{
		OnButtonClose();
	}
	#endregion

	#region Procedure Method
	private void EnterEditMode()
	{
		if (m_bEditMode)
			return;

		m_bEditMode = true;

		MapManager mapManager = SingletoneObject<MapManager>.Instance;
		if (null != mapManager.SelectObject)
		{
			mapManager.SelectObject.HideUI();
		}
		mapManager.SelectObject = null;
		mapManager.SelectBuilding = null;

		SingletoneObject<UIManager>.Instance.HideAllMapUI();

		mapManager.IsEditMode = true;
		SingletoneObject<GameManager>.Instance.ActivateEditMode();
	}

	private void LeaveEditMode()
	{
		if (false == m_bEditMode)
			return;

		m_bEditMode = false;

		// A building still lifted goes back where it was.
		if (SingletoneObject<UIManager>.Instance.IsOpenUI<UIEditBuilding>())
		{
			SingletoneObject<UIManager>.Instance.GetUI<UIEditBuilding>().OnButtonCancel();
		}

		MapManager mapManager = SingletoneObject<MapManager>.Instance;
		mapManager.IsEditMode = false;
		mapManager.SelectObject = null;
		mapManager.SelectBuilding = null;

		SingletoneObject<GameManager>.Instance.DeactivateEditMode();
	}
	#endregion

	#region Button
	/// <summary>
	/// Ends edit mode and closes.
	/// </summary>
	public override void OnButtonClose()
	{
		LeaveEditMode();
		Hide();
	}

	public override void OnButtonOK()
	{
		OnButtonClose();
	}
	#endregion
}
