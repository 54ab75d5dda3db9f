/*
 * Holds one cell of an isometric tile map. Saved byte fields are mirrored by enum fields for
 * state, terrain, road and pavement. The building setters and SetRoad, SetPavement and SetState
 * move the tile between states and keep the cached Data snapshot in step. Refresh then chooses
 * atlas sprites from bit masks built from the four grid neighbours and, for some cases, the (X+1,
 * Y+1) diagonal. The MapManager singleton supplies tile lookup, the selected building and
 * load/admin flags, and ResourceManager loads the sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTile : MonoBehaviour
{
    private const string TILE_ATLAS = "Tile/Tile";

    /// <summary>
    /// Format slots are the road enum name and a shape index chosen from the neighbour mask, for
    /// example Road-{type}-1 for a straight piece.
    /// </summary>
    private const string TILE_ROAD = "Road-{0}-{1}";
    private const string TILE_ROAD_WATER_BASE = "Road-Water_Base-{0}";
    private const string TILE_PAVEMENT = "Pavement-{0}-{1}";

    [SerializeField]
    private MapBuilding targetBuilding;
    [SerializeField]
    private MapBuilding editBuilding;

    [SerializeField]
    private MapLandscape targetLandscape;
    [SerializeField]
    private MapLandscape editLandscape;

    public MapLandscape TargetLandScape;
    public MapLandscape EdittLandScape;

    // BATTLE MODE
    [SerializeField]
    public MapMoveObject TargetBattleMoveObject;
    
    #region Saved Data

    [SerializeField]
    private byte _X;
    [SerializeField]
    private byte _Y;

    private Vector2 _Position;

    [SerializeField]
    private byte _State;
    [SerializeField]
    private byte _TerrainType;
    [SerializeField]
    public byte _RoadType;
    [SerializeField]
    private byte _PavementType;

    /// <summary>
    /// Per-neighbour road flags in NearTiles order, rewritten on each RefreshRoad and also read by
    /// the water base choice.
    /// </summary>
    public int[] _RoadData = new int[4];
    /// <summary>
    /// Each non-null entry receives the terrain byte together with its own index whenever
    /// SetTerrain runs.
    /// </summary>
    public MapTerrain[] _TerrainTiles = new MapTerrain[4];

    #endregion
    #region Properties

    private ETileState eState;
    private ETileTerrainType eTerrainType;
    private ETileRoadType eRoadType;
    private ETilePavementType ePavementType;

    private byte[] data;
    private List<MapTile> nearTiles;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteBottom;
    private List<Vector2> nearEdges;
    public MapTileOption Option = new MapTileOption();

    // Battle LockTarget to TileVector
    public Vector2 LockTarget = Vector2.zero;
    [SerializeField]
    public List<MapMoveObject> TargetMoveObject = new List<MapMoveObject>();

    /// <summary>
    /// Built lazily from the byte fields on first access. SetTerrain, SetRoad and SetPavement then
    /// write slots 2, 3 and 4 directly, while X, Y and SetPosition do not refresh slots 0 and 1.
    /// </summary>
    public byte[] Data { get { if (null == data) data = new byte[] { _X, _Y, _TerrainType, _RoadType, _PavementType }; return data; } }
    /// <summary>
    /// The cast keeps only the low byte, so assigning 300 stores 44.
    /// </summary>
    public int X { get { return _X; } set { _X = (byte)value; } }
    public int Y { get { return _Y; } set { _Y = (byte)value; } }

    public Vector2 Position { get { return _Position; } }
    /// <summary>
    /// Road beats pavement, and pavement beats terrain. A road tile costs 10 and a paved tile 12.
    /// Otherwise the cost depends on terrain, and any terrain not listed falls back to 10. Reading
    /// ETerrain here turns an unset terrain into GRASS, so such a tile costs 16.
    /// </summary>
    public int Cost
    {
        get
        {
            if (0 < (int)ERoad)
                return 10;

            if (0 < (int)EPavement)
                return 12;

            switch (ETerrain)
            {
                case ETileTerrainType.GRASS: return 16;
                case ETileTerrainType.SAND: return 20;
                case ETileTerrainType.SNOW: return 24;
                case ETileTerrainType.MUD: return 30;
            }

            return 10;
        }
    }

    public List<MapTile> NearTiles
    {
        get
        {
            if (null == nearTiles)
                nearTiles = new List<MapTile>();

            // Filled only while the list is empty. After four entries exist it is never rebuilt,
            // so it reflects the X and Y at first access.
            if (0 == nearTiles.Count)
            {
                int tileX, tileY;
                MapTile tile = null;

                for (int nIndex = 1; nIndex <= 4; ++nIndex)
                {
                    // nIndex 1 to 4 give offsets (0,+1), (0,-1), (-1,0) and (+1,0). Index 0 of the
                    // list is therefore (X, Y+1), index 1 is (X, Y-1), index 2 is (X-1, Y) and
                    // index 3 is (X+1, Y).
                    tileX = X + (nIndex > 2 ? (nIndex % 2 == 0 ? 1 : -1) : 0);
                    tileY = Y + (nIndex <= 2 ? (nIndex % 2 == 0 ? -1 : 1) : 0);
                   
                   // Cells outside 0..75 in X or 0..80 in Y still add a null entry, so the list
                   // always has four slots and positions stay aligned with the offsets above.
                   if (tileX < 0 || tileX > 75 || tileY < 0 || tileY > 80)
                    {
                        tile = null;
                    } else
                    {
                        tile = SingletoneObject<MapManager>.Instance.GetTile(tileX, tileY);
                    }
            
                    // Adds the neighbour or null, so callers must null-check each slot.
                    nearTiles.Add(tile);
                }
            }

            return nearTiles;
        }
    }
    public List<Vector2> NearEdges
    {
        get
        {
            if (null == nearEdges)
                nearEdges = new List<Vector2>();

            // Four diamond corners taken from the world position: top (y + 0.82), right (x + 0.82,
            // y + 0.41), bottom at the position itself, and left. They are cached like NearTiles,
            // so a later move is not reflected.
            if (0 == nearEdges.Count)
            {
                nearEdges.Add(new Vector2(transform.position.x, transform.position.y + 0.82f));
                nearEdges.Add(new Vector2(transform.position.x + 0.82f, transform.position.y + 0.41f));
                nearEdges.Add(new Vector2(transform.position.x, transform.position.y));
                nearEdges.Add(new Vector2(transform.position.x - 0.82f, transform.position.y + 0.41f));
            }

            return nearEdges;
        }
    }

    public byte State { get { return _State; } }
    /// <summary>
    /// Treats a stored 0 as unset and writes GRASS, stored as byte 1, back into both fields. Even a
    /// read can therefore change saved data.
    /// </summary>
    public byte Terrain { get { if (_TerrainType == 0) { eTerrainType = ETileTerrainType.GRASS; _TerrainType = 1; } return _TerrainType; } }
    public byte Road { get { return _RoadType; } }
    public byte Pavement { get { return _PavementType; } }

    #endregion

    #region Getter/Setter

    public ETileState EState { get { return eState; } }
    public ETileTerrainType ETerrain { get { if (_TerrainType == 0) { eTerrainType = ETileTerrainType.GRASS; _TerrainType = 1; } return eTerrainType; } }
    public ETileRoadType ERoad { get { return eRoadType; } }
    public ETilePavementType EPavement { get { return ePavementType; } }

    public MapBuilding TargetBuilding
    {
        get
        {
            return targetBuilding;
        }
        set
        {
            // ROAD, BLOCK and other states not listed ignore the assignment entirely and keep the
            // previous building.
            switch (EState)
            {
                case ETileState.FULL:
                case ETileState.EMPTY:
                case ETileState.PAVEMENT:
                case ETileState.FULL_MOVABLE:
                    {
                        // Removing a building falls back to PAVEMENT when the tile is paved and to
                        // EMPTY otherwise.
                        if (null == value)
                        {
                            if (ETilePavementType.CLEAR == EPavement)
                                SetState(ETileState.EMPTY);
                            else
                                SetState(ETileState.PAVEMENT);
                        }
                        else
                        {
                            // The building supplies per-cell settings for this X, Y. A movable
                            // option gives FULL_MOVABLE, and a missing or non-movable one gives
                            // FULL.
                            MapBuildingInTileOption option = value.GetTileOption(X, Y);

                            Option = option;

                            SetState(null != Option && option.IsMovable ? ETileState.FULL_MOVABLE : ETileState.FULL);
                        }

                        targetBuilding = value;
                    }
                    break;

                case ETileState.LOCK:
                    {
                        // A locked tile only accepts a building whose exact type is MapLockArea.
                        // Null is also ignored, so this setter cannot clear a lock.
                        if (null != value && value.GetType() == typeof(MapLockArea))
                        {
                            targetBuilding = value;
                        }
                    }
                    break;
            }
        }
    }

    public MapBuilding EditBuilding
    {
        get
        {
            return editBuilding;
        }
        set
        {
            // Once an edit building is set, only the manager's currently selected building may
            // replace or clear it.
            if (null != editBuilding && SingletoneObject<MapManager>.Instance.SelectBuilding != editBuilding)
                return;

            switch (EState)
            {
                case ETileState.EMPTY:
                case ETileState.PAVEMENT:
                    {
                        // State changes only when the tile has no placed building or its placed
                        // building is the selected one, but editBuilding is stored either way.
                        if (null == TargetBuilding || SingletoneObject<MapManager>.Instance.SelectBuilding == TargetBuilding)
                        {
                            if (null == value)
                            {
                                if (ETilePavementType.CLEAR == EPavement)
                                    SetState(ETileState.EMPTY);
                                else
                                    SetState(ETileState.PAVEMENT);
                            }
                            else
                            {
                                MapBuildingInTileOption option = value.GetTileOption(X, Y);

                                Option = option;

                                SetState(null != Option && option.IsMovable ? ETileState.FULL_MOVABLE : ETileState.FULL);
                            }
                        }

                        editBuilding = value;
                    }
                    break;
                case ETileState.FULL:
                case ETileState.FULL_MOVABLE:
                    {
                        // On an occupied tile an edit building can only free the cell. Assigning a
                        // new one records it without changing the state.
                        if (null == TargetBuilding || SingletoneObject<MapManager>.Instance.SelectBuilding == TargetBuilding)
                        {
                            if (null == value)
                            {
                                if (ETilePavementType.CLEAR == EPavement)
                                    SetState(ETileState.EMPTY);
                                else
                                    SetState(ETileState.PAVEMENT);
                            }
                        }

                        editBuilding = value;
                    }
                    break;
            }
        }
    }

    public bool IsMovable
    {
        get
        {
            bool result = false;

            // is Possible move state
            result = 0 <= (int)EState && (int)EState <= 4;

            // Pavement && E Terrain is not movable.
            if (result && EState == ETileState.PAVEMENT) result = ePavementType != ETilePavementType.E;
            
            // Is Water but Road
            if (result && ETerrain == ETileTerrainType.WATER) result = (EState == ETileState.ROAD) || ((EState == ETileState.PAVEMENT) && ePavementType != ETilePavementType.E);
            
            return result;
        }
    }
    public bool IsConstructable
    {
        get
        {
            // States above 4 and roads block building, as do E pavement and empty water below.
            // Every other case returns true.
            if (4 < (int)EState || ETileState.ROAD == EState)
                return false;

            if (ETileState.PAVEMENT == EState && ETilePavementType.E == EPavement)
                return false;

            if (ETileState.EMPTY == EState && ETileTerrainType.WATER == ETerrain)
                return false;

            return true;
        }
    }

    public bool IsMovalbeBattleTile
    {
        get
        {
            return EState == ETileState.BLOCK_BATTLE;
        }
    }

    
    #endregion
    #region Initializations

    public void Clear()
    {
        targetBuilding = null;
        editBuilding = null;      

        // States numbered 12 and above keep their state, road and pavement through a clear.
        // Buildings, battle targets and move objects are reset for every tile.
        if ((int)eState < 12)
        {
            eState = ETileState.EMPTY;
            _State = (byte)eState;

            eRoadType = ETileRoadType.CLEAR;
            _RoadType = (byte)eRoadType;

            ePavementType = ETilePavementType.CLEAR;
            _PavementType = (byte)ePavementType;

            // Data is rebuilt so its road and pavement slots match the reset values.
            data = new byte[] { _X, _Y, _TerrainType, _RoadType, _PavementType };
        }
        
        LockTarget = Vector2.zero;
        TargetBattleMoveObject = null;
        TargetMoveObject.Clear();
        Refresh();
    }
    public void Refresh()
    {
        // road
        if (0 < (int)ERoad)
        {
            RefreshRoad();
        }
        // pavement
        else if (0 < (int)EPavement)
        {
            RefreshPavement();
        }
        else {
            spriteRenderer.enabled = false;
            spriteBottom.enabled = false;
        }
    }

    private void RefreshRoad()
    {
        // Builds a 4-bit mask in NearTiles order: (X,Y+1), (X,Y-1), (X-1,Y), (X+1,Y). A bit is 1
        // when that neighbour exists and has a road.
        _RoadData[0] = (null == NearTiles[0] || NearTiles[0].Road == 0) ? 0 : 1;
        _RoadData[1] = (null == NearTiles[1] || NearTiles[1].Road == 0) ? 0 : 1;
        _RoadData[2] = (null == NearTiles[2] || NearTiles[2].Road == 0) ? 0 : 1;
        _RoadData[3] = (null == NearTiles[3] || NearTiles[3].Road == 0) ? 0 : 1;

        Sprite sprite = null;

        spriteRenderer.flipX = false;
        spriteRenderer.enabled = true;

        // Example: roads at (X-1,Y) and (X+1,Y) give "0011" and shape 1. All 16 masks have a case,
        // and mirrored pairs share one shape with flipX choosing the side.
        string nearTile = string.Format("{0}{1}{2}{3}", _RoadData[0], _RoadData[1], _RoadData[2], _RoadData[3]);
        switch (nearTile)
        {
            case "0000": // all empty
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 0));
                break;
            case "0011":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 1));
                break;
            case "1100":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 2));
                break;
            case "0101":
            case "1010":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 3));
                spriteRenderer.flipX = nearTile == "0101";
                break;
            case "0110":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 4));
                break;
            case "1001":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 5));
                break;
            case "1101":
            case "1011":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 6));
                spriteRenderer.flipX = nearTile == "1011";
                break;
            case "1110":
            case "0111":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 7));
                spriteRenderer.flipX = nearTile == "1110";
                break;
            case "1111":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 8));
                break;
            case "0010":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 9));
                break;
            case "0001":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 10));
                break;
            case "1000":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 11));
                break;
            case "0100":
                sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD, ERoad, 12));
                break;
        }
        spriteRenderer.sprite = sprite;

        if (ETerrain == ETileTerrainType.WATER)
        {
            spriteBottom.enabled = true;

            int iTileArrayMaxY = 80;
            // The bottom layer's order falls as X+Y grows, so cells further along draw behind.
            // Example: X=3, Y=4 gives (81 - 9) * 80 = 5760.
            spriteBottom.sortingOrder = (iTileArrayMaxY + 1 - (2 + X + Y)) * iTileArrayMaxY;

            int[] nearTileTemp = new int[5];

            MapTile diagonalTile = SingletoneObject<MapManager>.Instance.GetTile(X + 1, Y + 1);
            // The five digits mark the four neighbours plus the (X+1, Y+1) diagonal, each 1 when
            // it exists with the same terrain as this tile. Any pattern not listed uses base 7.
            nearTileTemp[0] = (null == NearTiles[0] || NearTiles[0].ETerrain != ETerrain) ? 0 : 1;
            nearTileTemp[1] = (null == NearTiles[1] || NearTiles[1].ETerrain != ETerrain) ? 0 : 1;
            nearTileTemp[2] = (null == NearTiles[2] || NearTiles[2].ETerrain != ETerrain) ? 0 : 1;
            nearTileTemp[3] = (null == NearTiles[3] || NearTiles[3].ETerrain != ETerrain) ? 0 : 1;
            nearTileTemp[4] = (null == diagonalTile || diagonalTile.ETerrain != ETerrain) ? 0 : 1; // bottom

            nearTile = string.Format("{0}{1}{2}{3}{4}", nearTileTemp[0], nearTileTemp[1], nearTileTemp[2], nearTileTemp[3], nearTileTemp[4]);
            switch (nearTile)
            {
                case "01000":
                case "01001":
                case "01010":
                case "01011":
                case "11000":
                case "11001":
                case "11010":
                case "11011":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 0));
                    break;
                case "00100":
                case "00101":
                case "00110":
                case "00111":
                case "10100":
                case "10101":
                case "10110":
                case "10111":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 1));
                    break;
                case "01100":
                case "01101":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 2));
                    break;
                case "01110":
                case "01111":
                    // Here the road flag of (X, Y-1) decides between base 1 and base 3.
                    if (_RoadData[1] == 1)
                    {
                        sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 1));
                    }
                    else {
                        sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 3));
                    }
                    
                    break;
                case "11100":
                case "11101":
                    // Here the road flag of (X-1, Y) decides between base 0 and base 4.
                    if (_RoadData[2] == 1) {
                        sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 0));
                    } else
                    {
                        sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 4));
                    }
                    
                    break;
                case "11110":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 5));
                    break;
                case "11111":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 6));
                    break;
                default:
                    // Road_Water_Base-7
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_ROAD_WATER_BASE, 7));
                    break;
            }
            spriteBottom.sprite = sprite;
        } else {
            spriteBottom.enabled = false;
        }
    }
    private void RefreshPavement()
    {
        Sprite sprite = null;

        // Only pavement E joins up with neighbours. Every other pavement type always uses shape 1.
        if (ePavementType == ETilePavementType.E)
        {
            int[] nearTileTemp = new int[3];
            // The diagonal (X+1, Y+1) is only looked up when both (X, Y+1) and (X+1, Y) exist. A
            // mask digit is 1 when that tile also has E pavement.
            MapTile diagonalTile = (null == NearTiles[0] || null == NearTiles[3]) ? null : SingletoneObject<MapManager>.Instance.GetTile(X + 1, Y + 1);
            nearTileTemp[0] = (null == NearTiles[0] || NearTiles[0].EPavement != ePavementType) ? 0 : 1;
            nearTileTemp[1] = (null == diagonalTile || diagonalTile.EPavement != ePavementType) ? 0 : 1;
            nearTileTemp[2] = (null == NearTiles[3] || NearTiles[3].EPavement != ePavementType) ? 0 : 1;

            // Digits are (X,Y+1), diagonal, (X+1,Y). For example, "101" gives shape 4, and "000"
            // and "010" both give shape 1.
            string nearTile = string.Format("{0}{1}{2}", nearTileTemp[0], nearTileTemp[1], nearTileTemp[2]);
            switch (nearTile)
            {
                case "000":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 1));
                    break;
                case "001":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 6));
                    break;
                case "010":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 1));
                    break;
                case "011":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 3));
                    break;
                case "100":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 2));
                    break;
                case "101":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 4));
                    break;
                case "110":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 5));
                    break;
                case "111":
                    sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 7));
                    break;
            }
        }
        else
        {
            sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, string.Format(TILE_PAVEMENT, EPavement, 1));
        }

        spriteRenderer.enabled = true;
        spriteBottom.enabled = false;
        spriteRenderer.sprite = sprite;
    }
    #endregion

    #region Setter
    public void SetPosition(int nPosX, int nPosY)
    {
        SetPosition(new Vector2(nPosX, nPosY));
    }
    public void SetPosition(Vector2 Position)
    {
        _Position = Position;
        // X and Y are truncated to bytes while _Position keeps the full vector. Data is not
        // refreshed here.
        _X = (byte)Position.x;
        _Y = (byte)Position.y;

        // Isometric projection: x = (X - Y) * 0.82 and y = (X + Y) * 0.41. For example, X=2, Y=1
        // gives (0.82, 1.23).
        transform.localPosition = new Vector2(X * 0.82f - Y * 0.82f, Y * 0.41f + X * 0.41f);
    }

    public void SetState(ETileState eState, bool updateResource = true)
    {
        // If the current or the requested state is 12 or higher, the change is applied only before
        // the map has loaded or in admin edit mode. Otherwise it is silently dropped.
        if (12 <= (int)EState || 12 <= (int)eState)
        {
            if (SingletoneObject<MapManager>.Instance.IsLoaded == false || SingletoneObject<MapManager>.Instance.IsEditModeForAdmin)
            {
                this.eState = eState;
                _State = (byte)eState;

                // Entering BLOCK_CLEAR with updateResource also resets the terrain to CLEAR.
                if (eState == ETileState.BLOCK_CLEAR && updateResource)
                {
                    SetTerrain(ETileTerrainType.CLEAR);
                }
            }
        } else {
            this.eState = eState;
            _State = (byte)eState;
        }
    }
    // type, updateResource
    public void SetTerrain(ETileTerrainType eType, bool updateResource = true)
    {
        eTerrainType = eType;
        _TerrainType = (byte)eType;
        // Reading Data first can create the array, which then already holds the new terrain byte.
        // The write keeps slot 2 current either way.
        Data[2] = _TerrainType;

        for (int idx = 0; idx < _TerrainTiles.Length; ++idx)
        {
            if (_TerrainTiles[idx] != null)
            {
                // Each terrain piece receives its slot index, so the four pieces can differ by
                // position.
                _TerrainTiles[idx].SetTerrain(_TerrainType, idx, updateResource);
            }
        }
    }
    public void SetRoad(ETileRoadType eType, bool updateResource = true)
    {
        // Repeating the same road type does nothing, so no refresh runs.
        if (eRoadType == eType)
            return;

        // Because && binds before ||, this rejects a tile whose state is neither 0 nor ROAD, and
        // any tile that has pavement.
        if ((int)EState != 0 && EState != ETileState.ROAD || (int)EPavement != 0)
            return;

        eRoadType = eType;
        _RoadType = (byte)eType;
        Data[3] = _RoadType;

        if ((int)ERoad == 0)
            SetState(ETileState.EMPTY);
        else
            SetState(ETileState.ROAD);

        if (updateResource)
        {
            // Neighbours refresh first because their road masks include this tile. A missing
            // neighbour slot is skipped.
            for (int index = 0; index < NearTiles.Count; ++index)
            {
                if (null != NearTiles[index])
                    NearTiles[index].Refresh();
            }

            Refresh();
        }
    }
    public void SetPavement(ETilePavementType eType, bool updateResource = true)
    {
        if (ePavementType == eType)
            return;

        // Pavement is refused on states 11 and above and on tiles that have a road.
        if ((int)EState >= 11 || (int)ERoad != 0)
            return;

        if ((int)eType == 0)
        {
            // Removing pavement restores the building's FULL or FULL_MOVABLE state, or EMPTY when
            // the tile has no building.
            if (null != TargetBuilding)
            {
                MapBuildingInTileOption option = TargetBuilding.GetTileOption(X, Y);
                if (null == option || option.IsMovable == false)
                {
                    SetState(ETileState.FULL);
                } else
                {
                    SetState(ETileState.FULL_MOVABLE);
                }
            }
            else
                SetState(ETileState.EMPTY);
        }
        else
        {
            if (null != TargetBuilding)
            {
                // E pavement cannot go under a building. The return comes before any field
                // changes, so the tile is left as it was.
                if (eType == ETilePavementType.E)
                {
                    // Impossible to build Building Diamond
                    return ;
                }

                MapBuildingInTileOption option = TargetBuilding.GetTileOption(X, Y);
                if (null == option || option.IsMovable == false)
                {
                    SetState(ETileState.FULL);
                } else
                {
                    SetState(ETileState.FULL_MOVABLE);
                }
            }
            else
                SetState(ETileState.PAVEMENT);
        }

        // The old type is kept so the refresh below can tell whether E is entering or leaving.
        ETilePavementType eOldType = ePavementType;
        ePavementType = eType;
        _PavementType = (byte)eType;
        Data[4] = _PavementType;

        if (updateResource)
        {
            // Without E on either side only this tile's sprite can change, so it alone is redrawn.
            if (eType != ETilePavementType.E && eOldType != ETilePavementType.E)
            {
                Refresh();
            }
            else
            {
                // The E masks of (X,Y-1), (X-1,Y) and (X-1,Y-1) read this tile as their (X,Y+1),
                // (X+1,Y) and diagonal, so those three are redrawn too. The diagonal is fetched
                // only when both side neighbours exist.
                if (null != NearTiles[1])
                    NearTiles[1].Refresh();
                if (null != NearTiles[2])
                    NearTiles[2].Refresh();
                if (null != NearTiles[1] && null != NearTiles[2])
                    SingletoneObject<MapManager>.Instance.GetTile(X - 1, Y - 1).Refresh();
                Refresh();
            }
        }
    }

    public void ShowState(bool bShow = true)
    {
        if (bShow)
        {
            if (null == spriteRenderer.sprite)
                spriteRenderer.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(TILE_ATLAS, "Tile_Default");

            // The overlay sits near the top of the sorting range so it draws over the rest of the
            // map.
            spriteRenderer.sortingOrder = 32763;

            // FULL_MOVABLE and any state not listed keep the tint they already had.
            switch(EState)
            {
                case ETileState.EMPTY:
                    spriteRenderer.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                    break;
                case ETileState.FULL:
                case ETileState.BLOCK:
                case ETileState.BLOCK_CLEAR:
                case ETileState.ROAD:
                case ETileState.PAVEMENT:
                    spriteRenderer.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                    break;
                case ETileState.BLOCK_BATTLE:
                    spriteRenderer.color = Color.gray;
                    break;
                case ETileState.LOCK:
                    spriteRenderer.color = Color.yellow;
                    break;
            }

            spriteRenderer.enabled = true;
        }
        else
        {
            switch (EState)
            {
                // Roads and pavement go back to their normal order and white tint so their own
                // sprite stays visible. Every other state hides the renderer.
                case ETileState.ROAD:
                case ETileState.PAVEMENT:
                    spriteRenderer.sortingOrder = 2;
                    spriteRenderer.color = Color.white;
                    break;
                default:
                    spriteRenderer.enabled = false;
                    break;
            }
        }
    }

    #endregion
}
