using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The village map: its grid of tiles (Define.MAP.MAX_X + 1 by Define.MAP.MAX_Y + 1), the map
/// camera, and the parents the controllers put their objects under. MainScene and GameManager
/// draw a user's village one step at a time (DrawMap, DrawBuildings, DrawDragons, DrawAnimal,
/// DrawNpc); each step hands on to the controller that draws it, and each ends with its
/// MAP_..._COMPLETE message. It also answers taps on the map: a tap shows the tapped object's UI, a
/// drag carries the building being edited, and a drag in the plant or harvest cursor mode works
/// the fields under the finger.
/// </summary>
public class MapManager : SingletoneObject<MapManager>, ITouchEvent
{
	#region Define
	/// <summary> The lock-area layout (one entry a lock area, keyed "x_y"), as BuildingController reads it. </summary>
	private const string LOCK_DATA_BUNDLE = "base/map";
	private const string LOCK_DATA_PATH = "Assets/_bundle/Base/Map/LockData.txt";
	/// <summary> The battle-area layout beside it: the tiles ("x_y") where monsters come and dragons fight them. </summary>
	private const string BATTLE_DATA_PATH = "Assets/_bundle/Base/Map/BattleData.txt";

	/// <summary> Bytes of one tile in the user's map data: X, Y, terrain, road, pavement (MapTile.Data). </summary>
	private const int TILE_DATA_SIZE = 5;

	/// <summary> MapCamera measures the map in pixels at this many pixels a world unit. </summary>
	private const float PIXEL_PER_UNIT = 100f;
	private const float CAMERA_DEPTH = -10f;
	#endregion

	#region Variable
	private MapTile[,] m_arrTile = null;
	private List<MapTile> m_ltTile = new List<MapTile>();

	private List<MapTile> m_ltMovableTile = new List<MapTile>();
	private List<MapTile> m_ltConstructableTile = new List<MapTile>();
	/// <summary> Battle-area tiles (BLOCK_BATTLE) that no monster holds. </summary>
	private List<MapTile> m_ltBattleTile = new List<MapTile>();

	/// <summary> Positions of every lock area of the layout; read once. </summary>
	private List<Vector2> m_ltLockAreaKey = null;

	private MapObjectEditHelper m_EditHelper = null;

	private Transform m_trTile;

	/// <summary> Objects that could not leave a building placed over them; they shake until freed. </summary>
	public List<MapMoveObject> ltObjectCancleState = new List<MapMoveObject>();

	// Dragging the building under edit.
	private bool m_bDragBuilding = false;
	private int m_nDragOffsetX;
	private int m_nDragOffsetY;
	#endregion

	#region Properties
	public MapCamera mapCamera { get; private set; }
	public Camera baseCamera { get; private set; }

	public Transform LockParent { get; private set; }
	public Transform BuildingParent { get; private set; }
	public Transform DragonParent { get; private set; }
	public Transform AnimalParent { get; private set; }
	public Transform NpcParent { get; private set; }
	public Transform MonsterParent { get; private set; }

	/// <summary> The map's tiles are laid out; from then on blocked states change only in the admin editor. </summary>
	public bool IsLoaded { get; private set; }

	/// <summary> The village is being rearranged: buildings are lifted and moved instead of used. </summary>
	public bool IsEditMode { get; set; }

	/// <summary> The map editor scene: the map itself (terrain, blocked areas) is being edited. </summary>
	public bool IsEditModeForAdmin { get; set; }

	public MapObject SelectObject { get; set; }
	public MapBuilding SelectBuilding { get; set; }

	/// <summary> The crop a plant drag sows (set by UIField when the drag leaves its list). </summary>
	public int ProductNo { get; set; }

	/// <summary>
	/// Tiles an object may walk onto that no building stands on, read from the tiles' current state
	/// each time; callers may add to or take from the list they get.
	/// </summary>
	public List<MapTile> MovableTiles
	{
		get
		{
			m_ltMovableTile.Clear();
			for (int i = 0; i < m_ltTile.Count; i++)
			{
				if (m_ltTile[i].IsMovable && null == m_ltTile[i].TargetBuilding)
				{
					m_ltMovableTile.Add(m_ltTile[i]);
				}
			}
			return m_ltMovableTile;
		}
	}

	/// <summary> Tiles a building may be put on that no building stands on, read as MovableTiles is. </summary>
	public List<MapTile> ConstructableTiles
	{
		get
		{
			m_ltConstructableTile.Clear();
			for (int i = 0; i < m_ltTile.Count; i++)
			{
				if (m_ltTile[i].IsConstructable && null == m_ltTile[i].TargetBuilding)
				{
					m_ltConstructableTile.Add(m_ltTile[i]);
				}
			}
			return m_ltConstructableTile;
		}
	}

	/// <summary> A free walkable tile at random; null when there is none. </summary>
	public MapTile PeekRandomMovableTile
	{
		get
		{
			List<MapTile> ltTile = MovableTiles;
			if (0 == ltTile.Count)
				return null;

			return ltTile[UnityEngine.Random.Range(0, ltTile.Count)];
		}
	}

	/// <summary> The tile in the middle of the camera's view. </summary>
	public MapTile CenterTile
	{
		get { return GetTilePos(mapCamera.transform.position); }
	}
	#endregion

	#region MonoBehaviour
	public override void Awake()
	{
		base.Awake();

		m_trTile = CreateParent("Tile");
		LockParent = CreateParent("LockArea");
		BuildingParent = CreateParent("Building");
		DragonParent = CreateParent("Dragon");
		AnimalParent = CreateParent("Animal");
		NpcParent = CreateParent("Npc");
		MonsterParent = CreateParent("Monster");

		CreateCamera();
	}

	private void OnEnable()
	{
		TouchManager.AddListenerTouchEvent(this);
	}

	private void OnDisable()
	{
		TouchManager.RemoveListenerTouchEvent(this);
	}

	private Transform CreateParent(string name)
	{
		Transform trParent = new GameObject(name).transform;
		trParent.SetParent(transform, false);
		trParent.localPosition = Vector3.zero;
		return trParent;
	}

	/// <summary>
	/// The map camera: a Camera with MapCamera on it, kept inside the rectangle around the tiles.
	/// The object is filled while inactive so that MapCamera wakes with its map size set.
	/// </summary>
	private void CreateCamera()
	{
		GameObject goCamera = new GameObject("MapCamera");
		goCamera.SetActive(false);
		goCamera.tag = Define.TAG.MAP.CAMERA;
		goCamera.transform.SetParent(transform, false);
		goCamera.transform.localPosition = new Vector3(0f, 0f, CAMERA_DEPTH);

		baseCamera = goCamera.AddComponent<Camera>();
		baseCamera.orthographic = true;

		mapCamera = goCamera.AddComponent<MapCamera>();

		// Tile (X, Y) has its bottom corner at (0.82 (X - Y), 0.41 (X + Y)); the map spans from the
		// left corner of (0, MAX_Y) to the right corner of (MAX_X, 0) and up to the top of (MAX_X, MAX_Y).
		Vector3 origin = m_trTile.position;
		float minX = origin.x - (Define.MAP.MAX_Y + 1) * Define.MAP.TILE_WITDH_HALF;
		float maxX = origin.x + (Define.MAP.MAX_X + 1) * Define.MAP.TILE_WITDH_HALF;
		float minY = origin.y;
		float maxY = origin.y + (Define.MAP.MAX_X + Define.MAP.MAX_Y + 2) * Define.MAP.TILE_HEIGHT_HALF;
		mapCamera.MapSizeW = new Vector2(minX, maxX) * PIXEL_PER_UNIT;
		mapCamera.MapSizeH = new Vector2(minY, maxY) * PIXEL_PER_UNIT;

		goCamera.SetActive(true);
	}
	#endregion

	#region Init
	/// <summary>
	/// Empties the map before a user's data is fetched again: the selection, the edit state, the
	/// drawn buildings, lock areas, dragons, merchants and monsters, and every tile's state. Animals
	/// are reset by the caller (AnimalController.AllInitDataAnimals).
	/// </summary>
	public void Init()
	{
		SelectObject = null;
		SelectBuilding = null;
		ProductNo = 0;
		IsEditMode = false;
		m_bDragBuilding = false;

		DeactivateEditHelper(true);
		ltObjectCancleState.Clear();

		SingletoneObject<BuildingController>.Instance.Init();
		SingletoneObject<DragonController>.Instance.Init();
		SingletoneObject<NpcController>.Instance.Init();
		SingletoneObject<MonsterController>.Instance.Init();

		IsLoaded = false;
		for (int i = 0; i < m_ltTile.Count; i++)
		{
			m_ltTile[i].Clear();
		}
		m_ltBattleTile.Clear();
	}
	#endregion

	#region Draw
	/// <summary>
	/// Lays out the tiles from the user's map data (the roads, pavements and terrain the user has
	/// put down), then the lock areas of the layout with the user's extension state, and sends
	/// MAP_CREATE_COMPLETE.
	/// </summary>
	public void DrawMap(UserBase user)
	{
		if (null == m_arrTile)
		{
			CreateTiles();
		}

		IsLoaded = false;
		SelectObject = null;
		SelectBuilding = null;
		ltObjectCancleState.Clear();

		for (int i = 0; i < m_ltTile.Count; i++)
		{
			m_ltTile[i].Clear();
		}

		SetTileData(user.map);
		SetBattleArea();

		IsLoaded = true;

		m_ltBattleTile.Clear();
		for (int i = 0; i < m_ltTile.Count; i++)
		{
			CheckBattleTile(m_ltTile[i]);
		}

		DrawLockAreas(user.extendMapInfo);

		MessageManager.NotifyObservers(Define.MESSAGE.MAP_DRAW_COMPLETE);
	}

	/// <summary> BuildingController draws the user's buildings and sends MAP_DRAW_BUILDING_COMPLETE. </summary>
	public void DrawBuildings(UserBase user)
	{
		SingletoneObject<BuildingController>.Instance.DrawBuildings(user.buildings);
	}

	/// <summary>
	/// DragonController draws the user's dragons and sends MAP_DRAW_DRAGON_COMPLETE. Another user's
	/// dragons leave the player's own dragon list as it is.
	/// </summary>
	public void DrawDragons(UserBase user)
	{
		SingletoneObject<DragonController>.Instance.DrawDragons(user.dragons, user != UserManager.USER);
	}

	/// <summary> AnimalController draws the user's animals and sends MAP_DRAW_ANIMAL_COMPLETE. </summary>
	public void DrawAnimal(UserBase user)
	{
		SingletoneObject<AnimalController>.Instance.DrawAnimals(user.animals);
	}

	/// <summary> NpcController draws the user's merchants and sends MAP_DRAW_NPC_COMPLETE. </summary>
	public void DrawNpc(UserBase user)
	{
		SingletoneObject<NpcController>.Instance.DrawNpcs(user.merchants);
	}

	/// <summary>
	/// Makes the grid once: one MapTile a cell, each with its road/pavement sprite and the water base
	/// sprite under it.
	/// </summary>
	private void CreateTiles()
	{
		m_arrTile = new MapTile[Define.MAP.MAX_X + 1, Define.MAP.MAX_Y + 1];
		m_ltTile.Clear();

		for (int x = 0; x <= Define.MAP.MAX_X; x++)
		{
			for (int y = 0; y <= Define.MAP.MAX_Y; y++)
			{
				GameObject goTile = new GameObject(string.Format("Tile_{0}_{1}", x, y));
				goTile.transform.SetParent(m_trTile, false);

				SpriteRenderer spriteRenderer = CreateTileSprite(goTile.transform, "Sprite", Define.MAP.ORDER_PAVEMENT);
				SpriteRenderer spriteBottom = CreateTileSprite(goTile.transform, "Bottom", 0);

				MapTile tile = goTile.AddComponent<MapTile>();
				tile.spriteRenderer = spriteRenderer;
				tile.spriteBottom = spriteBottom;
				tile.SetPosition(x, y);

				m_arrTile[x, y] = tile;
				m_ltTile.Add(tile);
			}
		}
	}

	private SpriteRenderer CreateTileSprite(Transform trTile, string name, int sortingOrder)
	{
		GameObject goSprite = new GameObject(name);
		goSprite.transform.SetParent(trTile, false);

		SpriteRenderer spriteRenderer = goSprite.AddComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_TILE;
		spriteRenderer.sortingOrder = sortingOrder;
		spriteRenderer.enabled = false;
		return spriteRenderer;
	}

	/// <summary>
	/// The user's map data: Base64 of the changed tiles, TILE_DATA_SIZE bytes each in MapTile.Data
	/// order (X, Y, terrain, road, pavement). Empty data leaves the plain layout.
	/// </summary>
	private void SetTileData(string mapData)
	{
		if (string.IsNullOrEmpty(mapData))
			return;

		byte[] data = Convert.FromBase64String(mapData);
		List<MapTile> ltChanged = new List<MapTile>();

		for (int i = 0; i + TILE_DATA_SIZE <= data.Length; i += TILE_DATA_SIZE)
		{
			MapTile tile = GetTile(data[i], data[i + 1]);
			if (null == tile)
				continue;

			tile.SetTerrain((ETileTerrainType)data[i + 2], false);
			tile.SetRoad((ETileRoadType)data[i + 3], false);
			tile.SetPavement((ETilePavementType)data[i + 4], false);
			ltChanged.Add(tile);
		}

		// Road and pavement sprites join with their neighbours, so those are drawn once all are set.
		for (int i = 0; i < ltChanged.Count; i++)
		{
			if (0 < ltChanged[i].Road || 0 < ltChanged[i].Pavement)
			{
				ltChanged[i].Refresh();
			}
		}
	}

	/// <summary>
	/// The layout's battle-area tiles become BLOCK_BATTLE (a state the tile takes only while the map is
	/// not loaded, and keeps through a clear).
	/// </summary>
	private void SetBattleArea()
	{
		AssetBundle bundle = SingletoneObject<ResourceManager>.Instance.GetBundle(LOCK_DATA_BUNDLE);
		TextAsset textAsset = null != bundle ? bundle.LoadAsset<TextAsset>(BATTLE_DATA_PATH) : null;
		if (null == textAsset || string.IsNullOrEmpty(textAsset.text))
			return;

		List<string> ltTileKey = JsonHelper.Deserialize<List<string>>(textAsset.text);
		for (int i = 0; null != ltTileKey && i < ltTileKey.Count; i++)
		{
			string[] pos = ltTileKey[i].Split('_');
			MapTile tile = GetTile(int.Parse(pos[0], CultureInfo.InvariantCulture), int.Parse(pos[1], CultureInfo.InvariantCulture));
			if (null != tile)
			{
				tile.SetState(ETileState.BLOCK_BATTLE, false);
			}
		}
	}

	/// <summary>
	/// Every lock area of the layout, with the user's extension of it where the user has started one,
	/// goes to BuildingController, which places those not yet unlocked.
	/// </summary>
	private void DrawLockAreas(List<ExtendMapInfo> ltExtendMapInfo)
	{
		List<Vector2> ltLockAreaKey = LockAreaKeys;
		if (null == ltLockAreaKey)
			return;

		Dictionary<Vector2, ExtendMapInfo> dtLock = new Dictionary<Vector2, ExtendMapInfo>();
		for (int i = 0; i < ltLockAreaKey.Count; i++)
		{
			dtLock[ltLockAreaKey[i]] = new ExtendMapInfo((int)ltLockAreaKey[i].x, (int)ltLockAreaKey[i].y);
		}

		for (int i = 0; i < ltExtendMapInfo.Count; i++)
		{
			dtLock[ltExtendMapInfo[i].Key] = ltExtendMapInfo[i];
		}

		SingletoneObject<BuildingController>.Instance.DrawLockAreas(dtLock);
	}

	/// <summary> The lock-area positions of the layout; null while the map bundle holds none. </summary>
	private List<Vector2> LockAreaKeys
	{
		get
		{
			if (null != m_ltLockAreaKey)
				return m_ltLockAreaKey;

			AssetBundle bundle = SingletoneObject<ResourceManager>.Instance.GetBundle(LOCK_DATA_BUNDLE);
			TextAsset textAsset = null != bundle ? bundle.LoadAsset<TextAsset>(LOCK_DATA_PATH) : null;
			if (null == textAsset || string.IsNullOrEmpty(textAsset.text))
				return null;

			Dictionary<string, MapLockAreaInfo> dtLockAreaInfo = JsonHelper.Deserialize<Dictionary<string, MapLockAreaInfo>>(textAsset.text);
			if (null == dtLockAreaInfo)
				return null;

			m_ltLockAreaKey = new List<Vector2>();
			foreach (string key in dtLockAreaInfo.Keys)
			{
				string[] pos = key.Split('_');
				m_ltLockAreaKey.Add(new Vector2(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture)));
			}
			return m_ltLockAreaKey;
		}
	}
	#endregion

	#region Tile
	/// <summary> The tile at (nPosX, nPosY); null outside the map. </summary>
	public MapTile GetTile(int nPosX, int nPosY)
	{
		if (null == m_arrTile || nPosX < 0 || nPosY < 0 || nPosX > Define.MAP.MAX_X || nPosY > Define.MAP.MAX_Y)
			return null;

		return m_arrTile[nPosX, nPosY];
	}

	/// <summary> The tile at the tile coordinates vPos (x, y). </summary>
	public MapTile GetTile(Vector2 vPos)
	{
		return GetTile((int)vPos.x, (int)vPos.y);
	}

	/// <summary>
	/// The tile under a world position, the nearest edge tile when the position is off the map.
	/// Inside tile (X, Y) the position's diamond coordinates lie in [X, X + 1) and [Y, Y + 1).
	/// </summary>
	public MapTile GetTilePos(Vector3 vecPos)
	{
		if (null == m_arrTile)
			return null;

		Vector3 local = vecPos - m_trTile.position;
		float u = local.x / Define.MAP.TILE_WITDH_HALF;
		float v = local.y / Define.MAP.TILE_HEIGHT_HALF;

		int x = Mathf.Clamp(Mathf.FloorToInt((v + u) * 0.5f), 0, Define.MAP.MAX_X);
		int y = Mathf.Clamp(Mathf.FloorToInt((v - u) * 0.5f), 0, Define.MAP.MAX_Y);

		return m_arrTile[x, y];
	}

	/// <summary>
	/// The tiles of the nSizeX by nSizeY footprint from (nPosX, nPosY), x by x and y within x (the
	/// order MapObjectEditHelper pairs its tile sprites with); cells off the map are left out, so a
	/// footprint that leaves the map comes back short. ltResult, when given, is emptied and reused.
	/// </summary>
	public List<MapTile> GetTiles(int nPosX, int nPosY, int nSizeX, int nSizeY, List<MapTile> ltResult = null)
	{
		if (null == ltResult)
		{
			ltResult = new List<MapTile>();
		}
		ltResult.Clear();

		for (int x = nPosX; x < nPosX + nSizeX; x++)
		{
			for (int y = nPosY; y < nPosY + nSizeY; y++)
			{
				MapTile tile = GetTile(x, y);
				if (null != tile)
				{
					ltResult.Add(tile);
				}
			}
		}
		return ltResult;
	}

	/// <summary> The up to eight tiles around tile. </summary>
	public List<MapTile> GetNearTiles(MapTile tile)
	{
		List<MapTile> ltResult = new List<MapTile>();
		if (null == tile)
			return ltResult;

		for (int x = tile.X - 1; x <= tile.X + 1; x++)
		{
			for (int y = tile.Y - 1; y <= tile.Y + 1; y++)
			{
				if (x == tile.X && y == tile.Y)
					continue;

				MapTile near = GetTile(x, y);
				if (null != near)
				{
					ltResult.Add(near);
				}
			}
		}
		return ltResult;
	}

	/// <summary>
	/// The ring of tiles on the border of the rectangle from (nPosX, nPosY) to (nPosX + nSizeX,
	/// nPosY + nSizeY), both ends included: called one tile out from a building, it is the ring
	/// around it.
	/// </summary>
	public List<MapTile> GetEdgeTiles(int nPosX, int nPosY, int nSizeX, int nSizeY)
	{
		List<MapTile> ltResult = new List<MapTile>();

		for (int x = nPosX; x <= nPosX + nSizeX; x++)
		{
			for (int y = nPosY; y <= nPosY + nSizeY; y++)
			{
				if (x != nPosX && x != nPosX + nSizeX && y != nPosY && y != nPosY + nSizeY)
					continue;

				MapTile tile = GetTile(x, y);
				if (null != tile)
				{
					ltResult.Add(tile);
				}
			}
		}
		return ltResult;
	}

	/// <summary> Steps between two tiles along the grid (no diagonals). </summary>
	public int GetDistance(int nPosX1, int nPosY1, int nPosX2, int nPosY2)
	{
		return Mathf.Abs(nPosX1 - nPosX2) + Mathf.Abs(nPosY1 - nPosY2);
	}

	/// <summary>
	/// Whether mapBuilding may stand on tiles, its whole footprint. While the edit helper carries the
	/// building, the helper checks and colours the tiles; otherwise the same rules are read plainly.
	/// </summary>
	public bool IsConstructable(MapBuilding mapBuilding, List<MapTile> tiles)
	{
		if (null == mapBuilding || null == tiles || tiles.Count != mapBuilding.SizeX * mapBuilding.SizeY)
			return false;

		if (null != m_EditHelper && m_EditHelper.isActivate && m_EditHelper.editTarget == mapBuilding)
			return m_EditHelper.CheckValid(mapBuilding, tiles);

		for (int i = 0; i < tiles.Count; i++)
		{
			if (!IsConstructableTile(mapBuilding, tiles[i]))
				return false;
		}
		return true;
	}

	/// <summary> MapObjectEditHelper.CheckValid's rules for one tile, without the colours. </summary>
	private bool IsConstructableTile(MapBuilding mapBuilding, MapTile tile)
	{
		bool isWaterTile = tile.ETerrain == ETileTerrainType.WATER;

		switch (tile.EState)
		{
			case ETileState.DRAGON:
				return true;
			case ETileState.EMPTY:
				return mapBuilding.IsWater == isWaterTile;
			case ETileState.PAVEMENT:
				return tile.EPavement != ETilePavementType.E && !mapBuilding.IsWater;
			case ETileState.FULL:
			case ETileState.FULL_MOVABLE:
				if (tile.EPavement == ETilePavementType.E)
					return false;
				if (mapBuilding.IsWater)
				{
					if (!isWaterTile || tile.EPavement != ETilePavementType.EMPITY)
						return false;
				}
				else if (isWaterTile && tile.EPavement == ETilePavementType.EMPITY)
				{
					return false;
				}

				if (null != tile.TargetBuilding)
					return tile.TargetBuilding == mapBuilding;
				return tile.EditBuilding == mapBuilding;
			default:
				// Roads, lock areas and blocked tiles.
				return false;
		}
	}
	#endregion

	#region Battle
	/// <summary> The battle-area tiles no monster holds (where a new monster may appear). </summary>
	public List<MapTile> GetBattleTile()
	{
		return m_ltBattleTile;
	}

	/// <summary> Brings tile's place in GetBattleTile up to date after a monster took or left it. </summary>
	public void CheckBattleTile(MapTile tile)
	{
		if (null == tile)
			return;

		bool isFree = tile.EState == ETileState.BLOCK_BATTLE && null == tile.TargetBattleMoveObject;
		if (isFree)
		{
			if (!m_ltBattleTile.Contains(tile))
			{
				m_ltBattleTile.Add(tile);
			}
		}
		else
		{
			m_ltBattleTile.Remove(tile);
		}
	}
	#endregion

	#region Edit
	/// <summary> Lifts mapBuilding into the edit helper, which shows its footprint while it is moved. </summary>
	public void ActivateEditHelper(MapBuilding mapBuilding)
	{
		if (null == m_EditHelper)
		{
			m_EditHelper = MapObjectEditHelper.Create();
		}
		m_EditHelper.Activate(mapBuilding);
	}

	/// <summary> Puts the edited building down again; bHideTarget drops it at once, without the landing. </summary>
	public void DeactivateEditHelper(bool bHideTarget)
	{
		if (null == m_EditHelper)
			return;

		m_EditHelper.Deactivate(bHideTarget);
	}
	#endregion

	#region Touch
	/// <summary>
	/// The map object under a screen position: the front-most collider hit, otherwise what stands on
	/// the tile there (a walking object first, then the building).
	/// </summary>
	private MapObject PickMapObject(Vector3 screenPos)
	{
		Vector3 worldPos = baseCamera.ScreenToWorldPoint(screenPos);
		MapObject picked = null;

		Collider2D[] colliders = Physics2D.OverlapPointAll(worldPos);
		for (int i = 0; i < colliders.Length; i++)
		{
			MapObject mapObject = colliders[i].GetComponentInParent<MapObject>();
			if (null == mapObject || !mapObject.isActiveAndEnabled)
				continue;

			if (null == picked || mapObject.RenderOrder > picked.RenderOrder)
			{
				picked = mapObject;
			}
		}

		if (null != picked)
			return picked;

		MapTile tile = GetTilePos(worldPos);
		if (null == tile)
			return null;

		for (int i = 0; i < tile.TargetMoveObject.Count; i++)
		{
			if (null != tile.TargetMoveObject[i] && tile.TargetMoveObject[i].isActiveAndEnabled)
				return tile.TargetMoveObject[i];
		}

		if (null != tile.TargetBuilding && tile.TargetBuilding.isActiveAndEnabled)
			return tile.TargetBuilding;

		return null;
	}

	/// <summary> Taps reach the map only in the running game, and not through a dimmed screen. </summary>
	private bool IsMapTouchable
	{
		get
		{
			if (!IsLoaded || !TouchManager.IsGameStartState)
				return false;

			UIBehaviour openUI = SingletoneObject<UIManager>.Instance.OpenCurrUI;
			return null == openUI || !openUI.Attribute.UseDim;
		}
	}

	public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI)
	{
		m_bDragBuilding = false;

		if (isFirstTouchedUI || null == SelectBuilding || !SelectBuilding.IsEditing || null == SelectBuilding.StandardTile)
			return;

		// A finger put down on the building under edit carries it; the tile it grabbed stays under the finger.
		MapTile tile = GetTilePos(baseCamera.ScreenToWorldPoint(pos));
		if (null == tile || (PickMapObject(pos) != SelectBuilding && !SelectBuilding.Tiles.Contains(tile)))
			return;

		m_bDragBuilding = true;
		m_nDragOffsetX = tile.X - SelectBuilding.StandardTile.X;
		m_nDragOffsetY = tile.Y - SelectBuilding.StandardTile.Y;
		MapCamera.IsDragLock = true;
	}

	public void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI)
	{
	}

	public void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
	{
		if (m_bDragBuilding)
		{
			MapTile tile = GetTilePos(baseCamera.ScreenToWorldPoint(newPos));
			MapTile moveTile = GetTile(tile.X - m_nDragOffsetX, tile.Y - m_nDragOffsetY);
			if (null != moveTile && moveTile != SelectBuilding.StandardTile)
			{
				SelectBuilding.Move(moveTile);
			}
			return;
		}

		// A crop or the sickle dragged from a field's list works every field it passes over.
		if (TouchManager.CursorMode != ECursorMode.PLANT && TouchManager.CursorMode != ECursorMode.HARVEST)
			return;

		MapField mapField = PickMapObject(newPos) as MapField;
		if (null == mapField)
			return;

		if (TouchManager.CursorMode == ECursorMode.PLANT)
		{
			mapField.Plant(ProductNo);
		}
		else
		{
			mapField.Harvest();
		}
	}

	public void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI)
	{
		EndDragBuilding();
	}

	public void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI)
	{
		EndDragBuilding();
	}

	private void EndDragBuilding()
	{
		if (!m_bDragBuilding)
			return;

		m_bDragBuilding = false;
		MapCamera.IsDragLock = false;
	}

	public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI)
	{
	}

	/// <summary>
	/// A tap on the map selects what is there and shows its UI (the UI of the one selected before
	/// closes). In edit mode a tap on a building lifts it for moving, unless another is being moved.
	/// </summary>
	public void OnClicked(Vector3 pos, bool isFirstTouchedUI)
	{
		if (isFirstTouchedUI || !IsMapTouchable)
			return;

		MapObject mapObject = PickMapObject(pos);

		if (IsEditMode)
		{
			MapBuilding mapBuilding = mapObject as MapBuilding;
			if (null == mapBuilding || null == mapBuilding.CfgBuild || (null != SelectBuilding && SelectBuilding.IsEditing))
				return;

			SelectObject = mapBuilding;
			SelectBuilding = mapBuilding;
			mapBuilding.ActivateEdit();
			SingletoneObject<UIManager>.Instance.Show<UIEditBuilding>();
			return;
		}

		if (null != SelectObject && SelectObject != mapObject)
		{
			SelectObject.HideUI();
		}

		SelectObject = mapObject;
		if (null == mapObject)
			return;

		if (mapObject is MapBuilding)
		{
			SelectBuilding = (MapBuilding)mapObject;
		}
		mapObject.ShowUI();
	}

	public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI)
	{
	}
	#endregion
}
