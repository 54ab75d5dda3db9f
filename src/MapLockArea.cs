using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A locked square of land (AREA_SIZE by AREA_SIZE tiles from its position) that the player has not
/// extended the island over yet. BuildingController draws one for every lock area of the layout
/// (LockData.txt, keyed "x_y") that the user has not unlocked, keyed by its tile position, and
/// hands it the user's extension of that land (ExtendMapInfo: position, sprite, rotation, eIdx,
/// start and end time). While it stands its tiles are LOCK: nothing walks or is built there.
/// Tapping it asks for the materials of the next extension (CfgExtendMap, by the number of
/// extensions done) and starts the extension; its time runs in the progress UI, can be bought off
/// with cash, and a tap once it is over completes it: the exp and coins of that extension are
/// given, the tiles are freed and the area goes away.
/// </summary>
public class MapLockArea : MapBuilding
{
	#region Const
	/// <summary> Tiles on each side of a lock area. </summary>
	public const int AREA_SIZE = 10;

	/// <summary> Atlas of the lock-area sprites (ExtendMapInfo.spriteName). </summary>
	private const string ATLAS_LOCK_AREA = "Map/LockArea";
	#endregion

	#region Variables
	private ExtendMapInfo m_ExtendMapInfo = null;
	#endregion

	#region Properties
	/// <summary>
	/// The user's extension of this land; null while the area is in the pool.
	/// </summary>
	public ExtendMapInfo extendMapInfo
	{
		get { return m_ExtendMapInfo; }
	}

	/// <summary>
	/// The area's sprite name, kept in its ExtendMapInfo (the map editor changes it).
	/// </summary>
	public string spriteName
	{
		get { return null == m_ExtendMapInfo ? null : m_ExtendMapInfo.spriteName; }
		set
		{
			if (null != m_ExtendMapInfo)
			{
				m_ExtendMapInfo.spriteName = value;
			}
		}
	}

	public override int X
	{
		get { return null == m_ExtendMapInfo ? 0 : m_ExtendMapInfo.posX; }
		set { m_ExtendMapInfo.posX = value; }
	}

	public override int Y
	{
		get { return null == m_ExtendMapInfo ? 0 : m_ExtendMapInfo.posY; }
		set { m_ExtendMapInfo.posY = value; }
	}

	public override int SizeX { get { return AREA_SIZE; } }

	public override int SizeY { get { return AREA_SIZE; } }

	/// <summary>
	/// ExtendMapInfo.rotate 1 draws the sprite mirrored.
	/// </summary>
	public override bool Rotate
	{
		get { return null != m_ExtendMapInfo && m_ExtendMapInfo.rotate == 1; }
		set
		{
			if (null != m_ExtendMapInfo)
			{
				m_ExtendMapInfo.rotate = value ? 1 : 0;
			}
		}
	}

	/// <summary>
	/// The number of extensions the player has completed; the next one uses the CfgExtendMap row
	/// after it.
	/// </summary>
	private int CompletedExtendCount
	{
		get { return UserManager.USER.extendMapInfo.FindAll(item => item.Complete).Count; }
	}

	/// <summary>
	/// The extension row for the given number of completed extensions; null while the table is not
	/// loaded.
	/// </summary>
	private CfgExtendMap GetCfgExtendMap(int completedCount)
	{
		List<CfgExtendMap> ltCfg = DataManager.GetCfgList<CfgExtendMap>(false);
		if (null == ltCfg || ltCfg.Count == 0)
		{
			return null;
		}

		return CfgExtendMap.Get(completedCount);
	}
	#endregion

	#region Draw
	/// <summary>
	/// Places the area on its tiles with the sprite and rotation of its extension, and locks the
	/// tiles (LOCK state, held by this area).
	/// </summary>
	public void SetData(ExtendMapInfo info)
	{
		this.gameObject.SetActive(true);

		this.UIBehaviour = null;
		m_ExtendMapInfo = info;
		apiKey = 0;

		this.StandardTile = SingletoneObject<MapManager>.Instance.GetTile(X, Y);
		if (null == this.StandardTile)
		{
			return;
		}

		this.transform.position = this.StandardTile.transform.position;

		SetResource();
		LockTiles();
		RefreshRenderOrder();
	}

	/// <summary>
	/// Runs once every area of the layout has been placed: an extension under way shows its
	/// progress.
	/// </summary>
	public void InitData()
	{
		if (null == m_ExtendMapInfo)
		{
			return;
		}

		if (m_ExtendMapInfo.Progressing && m_ExtendMapInfo.et > WebManager.ServerTime)
		{
			ShowProgress(false);
		}
	}

	/// <summary>
	/// Frees the tiles this area holds, drops its map UIs and its extension, so the pooled object
	/// can take another area.
	/// </summary>
	public override void Init()
	{
		ReleaseTiles();

		base.Init();

		if (0 != apiKey)
		{
			WebManager.RemoveListenerWebResponse(this);
			apiKey = 0;
		}

		m_ExtendMapInfo = null;
	}

	/// <summary>
	/// The sprite of the area from its sprite name, mirrored when rotated. The collider follows the
	/// sprite when there is one.
	/// </summary>
	public override void SetResource()
	{
		Sprite sprite = null;
		if (!string.IsNullOrEmpty(spriteName))
		{
			sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_LOCK_AREA, spriteName);
		}

		this.spriteBuilding.sprite = sprite;
		this.spriteBuilding.enabled = null != sprite;
		UIHelper.SetActive(this.skeletonAnimation, false);

		this.trResource.localScale = new Vector3(this.Rotate ? -1f : 1f, 1f, 1f);

		if (null != sprite)
		{
			SetCollider();
		}
	}

	/// <summary>
	/// Turns the area (the map editor's rotate button): the sprite is mirrored the other way.
	/// </summary>
	public override void Rotation(bool? bRotate = null)
	{
		this.Rotate = bRotate.HasValue ? bRotate.Value : !this.Rotate;

		this.trResource.localScale = new Vector3(this.Rotate ? -1f : 1f, 1f, 1f);
	}

	/// <summary>
	/// Puts every tile of the area in the LOCK state, held by this area. Tiles that are blocked for
	/// good (BLOCK and above) keep their state, as MapTile.SetState leaves them once the map is
	/// loaded.
	/// </summary>
	private void LockTiles()
	{
		if (null == Tiles)
		{
			return;
		}

		for (int i = 0; i < Tiles.Count; i++)
		{
			Tiles[i].SetState(ETileState.LOCK);
			Tiles[i].TargetBuilding = this;
		}
	}

	/// <summary>
	/// Gives the tiles this area still holds back to the map: empty (or pavement) land, or road
	/// where a road lies.
	/// </summary>
	private void ReleaseTiles()
	{
		if (null == Tiles)
		{
			return;
		}

		for (int i = 0; i < Tiles.Count; i++)
		{
			MapTile tile = Tiles[i];
			if (tile.TargetBuilding != this)
			{
				continue;
			}

			// A LOCK tile takes no null building, so it is made EMPTY first; clearing the building
			// then settles EMPTY or PAVEMENT.
			tile.SetState(ETileState.EMPTY);
			tile.TargetBuilding = null;

			if (ETileRoadType.CLEAR != tile.ERoad)
			{
				tile.SetState(ETileState.ROAD);
			}
		}
	}
	#endregion

	#region Touch
	/// <summary>
	/// Not in a friend's village or in edit mode. An extension not started asks for its materials
	/// (UIUpgrade) and starts on the button; one under way shows its progress with the buy-now
	/// price; one whose time is over completes.
	/// </summary>
	public override void ShowUI()
	{
		if (TutorialManager.IsPlaying && !isTutorialUnlock)
		{
			return;
		}

		if (UserManager.IsVisitingFriendVillage || SingletoneObject<MapManager>.Instance.IsEditMode)
		{
			return;
		}

		// Nothing to do until the server has answered the start.
		if (null == m_ExtendMapInfo || 0 != apiKey)
		{
			return;
		}

		if (m_ExtendMapInfo.Progressing)
		{
			if (m_ExtendMapInfo.et > WebManager.ServerTime)
			{
				ShowProgress(true);
			}
			else
			{
				CompletedExtend();
				return;
			}
		}
		else if (!m_ExtendMapInfo.StartExtend)
		{
			CfgExtendMap cfg = GetCfgExtendMap(CompletedExtendCount);
			if (null == cfg)
			{
				return;
			}

			Dictionary<int, int> dtNeedItem = new Dictionary<int, int>();
			AddNeedItem(dtNeedItem, cfg.item1_no, cfg.item1_cnt);
			AddNeedItem(dtNeedItem, cfg.item2_no, cfg.item2_cnt);
			AddNeedItem(dtNeedItem, cfg.item3_no, cfg.item3_cnt);

			UIUpgrade.Show("TXT_EXTEND_MAP", "BTN_EXTEND", dtNeedItem, StartExtend);
		}

		PlayEffectSound();
		isTutorialUnlock = false;
	}

	public override void PlayEffectSound()
	{
		SoundManager.Play(ESoundEffect.TAP_BUILDING);
	}

	/// <summary>
	/// Items with a positive count are needed; two rows of the same item add up.
	/// </summary>
	private void AddNeedItem(Dictionary<int, int> dtNeedItem, int itemNo, int itemCnt)
	{
		if (itemCnt <= 0)
		{
			return;
		}

		if (dtNeedItem.ContainsKey(itemNo))
		{
			dtNeedItem[itemNo] += itemCnt;
		}
		else
		{
			dtNeedItem.Add(itemNo, itemCnt);
		}
	}

	private void ShowProgress(bool isManaged)
	{
		MapUIProgressInfo mapUIProgress = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIProgressInfo>(this, isManaged, false);
		if (null != mapUIProgress)
		{
			mapUIProgress.SetImmediateEvent(ImmediatelyExtend);
		}
	}
	#endregion

	#region Extend
	/// <summary>
	/// UIUpgrade's button: the extension starts now and lasts the row's b_time. It runs before
	/// UIUpgrade takes the materials, so a shortfall still shows and the start is sent as bought
	/// with cash (MapExtendMapBuy), else with the materials (MapExtendMap). The server's answer
	/// gives the extension its eIdx.
	/// </summary>
	public void StartExtend()
	{
		CfgExtendMap cfg = GetCfgExtendMap(CompletedExtendCount);
		if (null == cfg || null == m_ExtendMapInfo || m_ExtendMapInfo.StartExtend)
		{
			return;
		}

		UserManager userManager = SingletoneObject<UserManager>.Instance;
		bool isPayCash = cfg.item1_cnt > userManager.GetItemCount(cfg.item1_no)
			|| cfg.item2_cnt > userManager.GetItemCount(cfg.item2_no)
			|| cfg.item3_cnt > userManager.GetItemCount(cfg.item3_no);

		// For example, rt = 1000 and b_time = 3600 give et = 4600.
		m_ExtendMapInfo.rt = WebManager.ServerTime;
		m_ExtendMapInfo.et = m_ExtendMapInfo.rt + cfg.b_time;

		apiKey = isPayCash ? Operation.MapExtendMapBuy(m_ExtendMapInfo) : Operation.MapExtendMap(m_ExtendMapInfo);
		WebManager.AddListenerWebResponse(this);

		userManager.AddExtendMap(m_ExtendMapInfo);

		SoundManager.Play(ESoundEffect.BUILD_START);
	}

	/// <summary>
	/// Buys off the time left with cash (its price by CashPerSecond); the extension can then be
	/// completed with a tap. Short of cash, the lack-of-cash popup opens.
	/// </summary>
	public void ImmediatelyExtend()
	{
		if (null == m_ExtendMapInfo || !m_ExtendMapInfo.Progressing)
		{
			return;
		}

		int requireCash = GameHelper.CashPerSecond(GameHelper.GetRemainTime(m_ExtendMapInfo.et));

		// No cash is due, so nothing is changed or sent.
		if (requireCash == 0)
		{
			return;
		}

		if (SingletoneObject<UserManager>.Instance.DecreaseCash(requireCash))
		{
			m_ExtendMapInfo.et = WebManager.ServerTime;

			Operation.MapExtendImmediatelyComplete(m_ExtendMapInfo.eIdx, requireCash);
		}
		else
		{
			SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(requireCash));
		}
	}

	/// <summary>
	/// Completes an extension whose time is over: the server is told, the extension's exp and
	/// coins are given, the tiles are freed and the area leaves the map (BuildingController drops
	/// it and it goes back to the pool).
	/// </summary>
	public void CompletedExtend()
	{
		if (null == m_ExtendMapInfo || !m_ExtendMapInfo.Progressing || m_ExtendMapInfo.et > WebManager.ServerTime)
		{
			return;
		}

		// Counted before this one is complete, so it is the row the extension started with.
		CfgExtendMap cfg = GetCfgExtendMap(CompletedExtendCount);
		Vector3 fromPos = UIHelper.GetUIPosition(this, true);

		Operation.MapExtendComplete(m_ExtendMapInfo.eIdx);
		m_ExtendMapInfo.et = 0;

		if (null != cfg)
		{
			if (cfg.exp > 0)
			{
				SingletoneObject<UserManager>.Instance.IncreaseExp(cfg.exp, fromPos);
			}

			if (cfg.coin > 0)
			{
				SingletoneObject<UserManager>.Instance.IncreaseCoin(cfg.coin, fromPos);
			}
		}

		SoundManager.Play(ESoundEffect.BUILD_COMPLETE);

		Vector2 key = m_ExtendMapInfo.Key;

		Init();
		SingletoneObject<BuildingController>.Instance.RemoveLockArea(key);
		this.gameObject.SetActive(false);
	}
	#endregion

	#region Web
	public override void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		base.OnWebResponse(_apiKey, api);

		// Only the answer to this area's own start is handled.
		if (0 == apiKey || apiKey != _apiKey)
		{
			return;
		}

		if (api.OpCode != EOpCode.Map)
		{
			return;
		}

		switch (api.SubKey)
		{
			case 3:
			case 4:
				ResExtendMap(api.Data);
				break;
		}
	}

	/// <summary>
	/// The start's answer: "eIdx" of the extension and the server's "rt". The end time moves by the
	/// same amount as the start, so the length is kept: local rt 1000 and et 4600 with server rt
	/// 1003 give 1003 and 4603.
	/// </summary>
	private void ResExtendMap(Dictionary<string, object> data)
	{
		apiKey = 0;
		WebManager.RemoveListenerWebResponse(this);

		m_ExtendMapInfo.eIdx = Convert.ToInt32(data["eIdx"]);

		if (data.ContainsKey("rt"))
		{
			int nRt = Convert.ToInt32(data["rt"]);
			m_ExtendMapInfo.et += nRt - m_ExtendMapInfo.rt;
			m_ExtendMapInfo.rt = nRt;
		}

		if (m_ExtendMapInfo.et > WebManager.ServerTime)
		{
			ShowProgress(false);
		}
		else
		{
			// An extension without build time is complete at once.
			CompletedExtend();
		}
	}
	#endregion
}
