using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dock (airport, EBuildingType.AIRPORT), from which the airships of UIDock sail with the
/// dragons registered to them (AirfieldShipInfo: stat 1 and an end time ahead while out, stat 1
/// and the time over while back with its treasure). BuildingController keeps it as mapAirport and
/// ticks it every frame.
/// - A sailing order (UIDock sets isStayUI) starts the departure: the dock's NPCs walk aboard, and
///   until they are, a tap only says the ship is leaving. When no ship is out any more they walk
///   back to their seat.
/// - While a crate of the shown village's ships asks friends for help, a tap first fetches the
///   dock again (Operation.Airfield) and the answer opens UIDock; UIDock's sail button does the
///   same with UIManager.isRefreshUI and the answer refreshes the open screen.
/// - Icons: in a friend's village, the help icon while the friend asks for help at the dock; in the
///   player's own, the complete icon while a ship is back with its treasure.
/// </summary>
public class MapDock : MapBuilding
{
	#region Const
	private const string ICON_HELP = "icon_help";
	private const string ICON_COMPLETE = "icon_complete";

	/// <summary> help.type of a friend's request for help at the dock. </summary>
	private const int HELP_TYPE_DOCK = 2;

	/// <summary> DockRequireInfo.is_help of a crate that waits for a friend. </summary>
	private const int IS_HELP_REQUEST = 1;

	/// <summary> AirfieldShipInfo.stat of a ship that is out or back. </summary>
	private const int SHIP_STAT_OUT = 1;

	private const string MSG_DEPARTING = "MSG_DOCK_DEPARTING";
	#endregion

	#region Variables
	[Header("[Dock]")]
	public MapDockNpc[] dockNpcs = new MapDockNpc[0];

	/// <summary>
	/// Set by UIDock when a ship is ordered to sail; cleared once the departure is over. While set,
	/// a tap on the dock only shows a message.
	/// </summary>
	[HideInInspector]
	public bool isStayUI = false;

	private bool m_bDeparting = false;
	private int m_nBoardingNpc = 0;
	private bool m_bShipOut = false;
	private bool m_bShipBack = false;
	#endregion

	#region Properties
	/// <summary>
	/// The ships of the village shown: the friend's while visiting, else the player's own.
	/// </summary>
	private List<AirfieldShipInfo> Ships
	{
		get
		{
			UserBase user = UserManager.IsVisitingFriendVillage ? (UserBase)UserManager.OTHER_USER : UserManager.USER;
			if (null == user || null == user.airfieldInfo)
			{
				return new List<AirfieldShipInfo>();
			}
			return user.airfieldInfo;
		}
	}

	/// <summary>
	/// A ship is out: sent (stat 1) and its end time still ahead.
	/// </summary>
	private bool IsShipOut
	{
		get { return Ships.Exists(ship => ship.stat == SHIP_STAT_OUT && ship.et > WebManager.ServerTime); }
	}

	/// <summary>
	/// A ship is back and waits to be unloaded: sent (stat 1) and its time over.
	/// </summary>
	private bool IsShipBack
	{
		get { return Ships.Exists(ship => ship.stat == SHIP_STAT_OUT && ship.et <= WebManager.ServerTime); }
	}

	/// <summary>
	/// The dock's NPCs draw with the building.
	/// </summary>
	public override int RenderOrder
	{
		get { return base.RenderOrder; }
		set
		{
			base.RenderOrder = value;

			for (int i = 0; i < dockNpcs.Length; i++)
			{
				if (null != dockNpcs[i])
				{
					dockNpcs[i].SetRenderOrder(value);
				}
			}
		}
	}
	#endregion

	#region MonoBehaviour
	protected override void OnEnable()
	{
		base.OnEnable();
		WebManager.AddListenerWebResponse(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		WebManager.RemoveListenerWebResponse(this);
	}
	#endregion

	#region Override Method
	public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
	{
		base.SetBuilding(buildingInfo, cfgBuild);

		isStayUI = false;
		m_bDeparting = false;
		m_nBoardingNpc = 0;
		m_bShipOut = IsShipOut;
		m_bShipBack = IsShipBack;

		// The NPCs sit at the dock unless they are away with a ship.
		for (int i = 0; i < dockNpcs.Length; i++)
		{
			if (null == dockNpcs[i])
				continue;

			dockNpcs[i].m_MapDock = this;
			if (m_bShipOut)
			{
				UIHelper.SetActive(dockNpcs[i], false);
			}
			else
			{
				UIHelper.SetActive(dockNpcs[i], true);
				dockNpcs[i].setNpcAnimation(EMapDockNpcAni.sit_f);
			}
		}

		CheckIconCondition();
	}

	/// <summary>
	/// Every frame: the construction as any building, then the departure a sailing order starts,
	/// and the ships coming back.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();

		if (null == BuildingInfo || BuildingInfo.et > 0)
			return;

		if (isStayUI && !m_bDeparting)
		{
			StartDeparture();
		}

		bool bShipOut = IsShipOut;
		if (m_bShipOut && !bShipOut && !m_bDeparting)
		{
			// The last ship out is back: the NPCs walk back to their seat.
			for (int i = 0; i < dockNpcs.Length; i++)
			{
				if (null != dockNpcs[i])
				{
					dockNpcs[i].PlayMove(true);
				}
			}
		}
		m_bShipOut = bShipOut;

		bool bShipBack = IsShipBack;
		if (bShipBack != m_bShipBack)
		{
			m_bShipBack = bShipBack;
			CheckIconCondition();
		}
	}

	/// <summary>
	/// In a friend's village, the help icon (CheckHelpIcon); in the player's own, the complete icon
	/// while a ship is back with its treasure.
	/// </summary>
	public override void CheckIconCondition()
	{
		base.CheckIconCondition();

		if (UserManager.IsVisitingFriendVillage)
		{
			CheckHelpIcon();
			return;
		}

		if (null != BuildingInfo && BuildingInfo.et == 0 && IsShipBack)
		{
			ShowMapUIIcon(ICON_COMPLETE, ShowUI);
		}
		else
		{
			HideMapUIIcon();
		}
	}

	public override void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		base.OnWebResponse(_apiKey, api);

		if (api.OpCode != EOpCode.Airfield || 1 != api.SubKey)
			return;

		// A village being loaded reads the dock itself (GameManager).
		if (SingletoneObject<GameManager>.Instance.WatingForResponseData)
			return;

		UIManager uiManager = SingletoneObject<UIManager>.Instance;
		if (!uiManager.isClickShowUI && !uiManager.isRefreshUI)
			return;

		ResAirfield(api.Data);
	}
	#endregion

	#region Public Method
	/// <summary>
	/// A tap while a departure is under way.
	/// </summary>
	public void ShowToastMsg()
	{
		SingletoneObject<UIManager>.Instance.ShowToastMessage(MSG_DEPARTING, true);
	}

	/// <summary>
	/// True while a crate of a docked ship of the shown village waits for a friend's help
	/// (is_help 1): the dock must be fetched again before it opens, as friends may have filled it.
	/// </summary>
	public bool GetAirportHelp()
	{
		return Ships.Exists(ship => ship.stat != SHIP_STAT_OUT && ship.nItem.Exists(item => item.is_help == IS_HELP_REQUEST));
	}

	/// <summary>
	/// In a friend's village: the help icon while the friend (a friend of the player) asks for help
	/// at the dock (help type 2) and a crate still waits for it; hidden otherwise.
	/// </summary>
	public void CheckHelpIcon()
	{
		bool bHelp = false;

		if (UserManager.IsVisitingFriendVillage && null != UserManager.OTHER_USER.help
			&& null != SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(UserManager.USER.friends.friends, UserManager.OTHER_USER.uNo))
		{
			bHelp = UserManager.OTHER_USER.help.Exists(item => item.type == HELP_TYPE_DOCK) && GetAirportHelp();
		}

		if (bHelp)
		{
			ShowMapUIIcon(ICON_HELP, ShowUI);
		}
		else
		{
			HideMapUIIcon();
		}
	}

	/// <summary>
	/// The dragons registered to the dock that are out with a ship take the given flight state and
	/// leave the map; the others are left as they are.
	/// </summary>
	public void ViewAndChangeFlightAllDragonState(MapDragon.DRAGON_FLIGHT_STATE eDragonFlightState)
	{
		if (null == BuildingInfo)
			return;

		List<MapDragon> ltMapDragon = SingletoneObject<DragonController>.Instance.GetRegistMapDragon(BuildingInfo);
		for (int i = 0; i < ltMapDragon.Count; i++)
		{
			MapDragon mapDragon = ltMapDragon[i];
			if (null == mapDragon.DragonInfo)
				continue;

			if (false == mapDragon.DragonInfo.IsUseFlight)
				continue;

			mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_FLIGHT;
			mapDragon.DRAGONFLIGHTSTATE = eDragonFlightState;
			UIHelper.SetActive(mapDragon, false);
		}
	}
	#endregion

	#region Private Method
	/// <summary>
	/// The dock's NPCs walk aboard; the departure is over when the last has boarded, at once when
	/// the dock has none.
	/// </summary>
	private void StartDeparture()
	{
		m_bDeparting = true;
		m_nBoardingNpc = 0;

		for (int i = 0; i < dockNpcs.Length; i++)
		{
			if (null == dockNpcs[i])
				continue;

			m_nBoardingNpc++;
			dockNpcs[i].m_MapDock = this;
			dockNpcs[i].PlayMove(false, OnNpcBoarded);
		}

		if (0 == m_nBoardingNpc)
		{
			EndDeparture();
		}
	}

	private void OnNpcBoarded()
	{
		m_nBoardingNpc--;
		if (m_nBoardingNpc <= 0)
		{
			EndDeparture();
		}
	}

	private void EndDeparture()
	{
		m_bDeparting = false;
		isStayUI = false;
		m_bShipOut = IsShipOut;
	}

	/// <summary>
	/// The dock fetched for a tap or for the sail button: the shown village's ships are replaced,
	/// then the dock opens (tap) or the open dock screen is refreshed (sail button).
	/// </summary>
	private void ResAirfield(Dictionary<string, object> data)
	{
		if (UserManager.IsVisitingFriendVillage)
		{
			UserManager.OTHER_USER.SetAirfield(data);
		}
		else
		{
			UserManager.USER.SetAirfield(data);
		}

		UIManager uiManager = SingletoneObject<UIManager>.Instance;
		if (uiManager.isClickShowUI)
		{
			uiManager.isClickShowUI = false;

			UIDock uiDock = uiManager.Show<UIDock>();
			this.UIBehaviour = uiDock;
			if (null != uiDock)
			{
				uiDock.SetData(this);
				uiDock.PlayUIShowSound();
			}
		}
		else if (uiManager.isRefreshUI)
		{
			uiManager.isRefreshUI = false;

			UIDock uiDock = uiManager.GetUI<UIDock>();
			if (null != uiDock && uiManager.IsOpenUI<UIDock>())
			{
				uiDock.RefreshDock();
			}
		}

		CheckIconCondition();
	}
	#endregion
}
