/*
 * Places and runs one building on the tile map. It binds a BuildingInfo record and a CfgBuild
 * config row, derives footprint size, rotation and position from them, and picks a sprite, a Spine
 * animation and a construction dust effect from the build state. SetBuilding is the entry point,
 * while Move and Rotation reposition the object and clear the cached outline and neighbour-tile
 * lists, which the NearEdges, OutLines, InnerOuterTiles and NearOuterTiles getters rebuild on
 * demand. Editing runs ActivateEdit, then any Move/Rotation calls, then DeactivateEdit and
 * EditComplete, using the OldPosX/OldPosY/OldRotate snapshot to free or restore tiles. Buying,
 * storing, selling and finishing construction change local state and send the matching Operation
 * call without waiting for a reply. A new purchase is registered under a negative apiKey until
 * OnWebResponse delivers the real bIdx.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityCustomDebug;
using uTools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Map building.
/// </summary>
public class MapBuilding : MapObject 
{
    #region Variables

    /// <summary>
    /// Building API 서버와 로직 결과 비교용 Key
    /// </summary>
    protected long apiKey;

	/// <summary>
	/// 가장 가까운 Outer Tile Find시 체크용
	/// </summary>
	private List<MapTile> innerOuterTiles = new List<MapTile>();

	/// <summary>
	/// Find outerTile
	/// </summary>
	private List<MapTile> nearOuterTiles = new List<MapTile>();

	/// <summary>
	/// 건물별 노드~엣지 연장선(충돌처리시 사용)
	/// </summary>
	private List<Vector2> nearEdges;

	/// <summary>
	/// 건물별 엣지 아웃라인(충돌처리시 사용)
	/// </summary>
	private List<Vector2> outLines;

	/// <summary>
	/// 건물 종류 정보 (기초 건물, 1레벨 건물 등 등급별)
	/// </summary>
	private int buildingGrade = 0;

	/// <summary>
	/// Building information.
	/// </summary>
	protected BuildingInfo buildingInfo;

    /// <summary>
	/// 건물 스프라이트 관리자
    /// </summary>
    public SpriteRenderer spriteBuilding;

    /// <summary>
    /// 건물 추가 리소스 스프라이트 관리자
    /// </summary>
    public SpriteRenderer spriteAdditional;

    /// <summary>
    /// 건물 추가 리소스 스파인 애니메이션
    /// </summary>
    public SkeletonAnimation skeletonAdditional;

    /// <summary>
    /// 건물 선택시 TweenTransform
    /// </summary>
    public uTweenHSV tweenHSV;

    /// <summary>
    /// 건물 설치 체크 용 Option 오브젝트
    /// </summary>
    [HideInInspector]
    public MapTile entranceTile;

    /// <summary>
    /// 공장 파츠
    /// </summary>
    [HideInInspector]
    public MapBuildingParts[] parts;

    /// <summary>
    /// 건물 설치 체크 용 Option 오브젝트
    /// </summary>
    [HideInInspector]
    public MapBuildingInTileOption[] tileOptions;

    /// <summary>
    /// 건물 팝업 트윈
    /// </summary>
    [HideInInspector]
    public uTweenScale tweenScale;

    /// <summary>
    /// 건축시 이펙트
    /// </summary>
    [HideInInspector]
    public Effect effConstruction;

    // 건물 설계도 -----------------------------------------------------------------------------------------------

    /// <summary>
    /// 건물 설계도 셋팅
    /// </summary>
    /// <value>The building info.</value>
    public BuildingInfo BuildingInfo 
    {
        get { return this.buildingInfo; }
        set { this.buildingInfo = value; }
    }

    /// <summary>
    /// 건물 고유번호 
    /// tProducts의 pNo과 동일 
    /// </summary>
    /// <value>The building no.</value>
    public int BuildingNo { get { return this.BuildingInfo.bNo; } }

    /// <summary>
    /// Config 건물 설계도 
    /// </summary>
    /// <value>The building setting.</value>
    public CfgBuild CfgBuild { get; private set; }

    /// <summary>
    /// 건물 종류 정보 (기초 건물, 1레벨 건물 등 등급별)
    /// </summary>
    /// <value>The index of the building.</value>
    public int BuildingGrade
    {
        get { return this.buildingGrade; }
        set
        {
            // Resources are reloaded only when the grade actually changes, so OnUpdate can assign
            // the same grade every frame without rebuilding the sprite or the effect each time.
            if (this.buildingGrade != value)
            {
                this.buildingGrade = value;

                //건설 전 빌딩 사라짐
                //건설 중 건설 중 아이콘으로 바꾸기
                //완성 후 완성 형태로 이미지 변경
                this.SetResource();
            }
        }
    }
    
    /// <summary>
	/// 건물 설계도 특정 타일위치에서의 옵션 오브젝트를 리턴.
    /// </summary>
    /// <returns>The tile option.</returns>
    /// <param name="X">X.</param>
    /// <param name="Y">Y.</param>
    public MapBuildingInTileOption GetTileOption(int X, int Y)
    {
        // Returns null when the prefab has no tile options at all, and also when no option matches
        // the requested cell.
        if (this.tileOptions == null || this.tileOptions.Length == 0)
        {
            return null;
        }

        // Converts map coordinates into an offset from the footprint origin. For example, with
        // StandardTile at (10,5), a query for (11,5) becomes offset (1,0).
        X -= this.StandardTile.X;
        Y -= this.StandardTile.Y;

        MapBuildingInTileOption option = null;

        // Option positions are authored for the unrotated layout, so a rotated building compares
        // with x and y swapped. In the rotated case, offset (1,0) matches an option whose Position
        // is (0,1).
        if (this.Rotate)
        {
			option = System.Array.Find(this.tileOptions, delegate (MapBuildingInTileOption item) {
				return item.Position.y == X && item.Position.x == Y;
			});
        }
        else
        {
			option = System.Array.Find(this.tileOptions, delegate (MapBuildingInTileOption item) {
				return item.Position.x == X && item.Position.y == Y;
			});
        }

        return option;
    }

    // 건물 상태 -----------------------------------------------------------------------------------------------

    /// <summary>
    /// 편집중 여부
    /// </summary>
    /// <returns><c>true</c>, if editing was ised, <c>false</c> otherwise.</returns>
    private bool isEditing = false;
    /// <summary>
    /// 편집중 여부
    /// </summary>
    /// <value>The is editing.</value>
    public bool IsEditing
    {
        get { return this.isEditing; }
    }

    /// <summary>
    /// 건물 주변 빈 공간이 있는지 체크. true : 2칸이상 비어 있는 곳이 있다 ->통과해도 된다, fasle : 비어 있는 곳이 없다 -> 통과할 수 없다
    /// </summary>
    public bool IsNotBlockedAround
    {
        get
        {
            // Returns true as soon as one tile in NearOuterTiles is movable. That list only keeps
            // movable tiles when they are added, so this rechecks tiles whose state may have
            // changed since then.
            return NearOuterTiles.FindIndex(tile => tile.IsMovable) >= 0;
        }
    }

    /// <summary>
    /// 건물별 노드~엣지 연장선(충돌처리시 사용)
    /// </summary>
    public List<Vector2> NearEdges
    {
        get
        {
            if (nearEdges == null)
            {
                nearEdges = new List<Vector2>();
            }
            // Cached until the X or Y setter, Rotation or Init clears it.
            if (nearEdges.Count == 0)
            {
                // Builds four corner points in world space from the StandardTile position, using
                // 0.82 per tile horizontally and 0.41 vertically. For SizeX=2, SizeY=1 at origin
                // (0,0), the points are (0.82,1.23), (1.64,0.82), (0,0) and (-0.82,0.41).
                nearEdges.Add(new Vector2(StandardTile.transform.position.x + (SizeX - SizeY) * 0.82f, StandardTile.transform.position.y + (SizeX + SizeY) * 0.41f));
                nearEdges.Add(new Vector2(StandardTile.transform.position.x + 0.82f * SizeX, StandardTile.transform.position.y + 0.41f * SizeX));
                nearEdges.Add(new Vector2(StandardTile.transform.position.x, StandardTile.transform.position.y));
                nearEdges.Add(new Vector2(StandardTile.transform.position.x - 0.82f * SizeY, StandardTile.transform.position.y + 0.41f * SizeY));
            }
            return nearEdges;
        }
    }

    /// <summary>
    /// 건물별 엣지 아웃라인(충돌처리시 사용)
    /// </summary>
    public List<Vector2> OutLines
    {
        get
        {
            if (outLines == null)
            {
                outLines = new List<Vector2>();
            }
            if (outLines.Count == 0)
            {
                // Each entry is the vector from one corner to the next, and the last one closes
                // the loop back to corner 0. Index i of OutLines therefore starts at NearEdges[i],
                // which ShortestDistancePointFindForOutLine relies on. With the 2x1 example, the
                // first vector is (0.82,-0.41).
                outLines.Add(NearEdges[1] - NearEdges[0]);
                outLines.Add(NearEdges[2] - NearEdges[1]);
                outLines.Add(NearEdges[3] - NearEdges[2]);
                outLines.Add(NearEdges[0] - NearEdges[3]);
            }
            return outLines;
        }
    }

    /// <summary>
    /// 건물 주변 OuterTile여부 Find할때 Innertile하의 OuterTile만 사용(가장 가까운 Outer Tile Find시 체크용)
    /// </summary>
    public List<MapTile> InnerOuterTiles
    {
        get
        {
            if (innerOuterTiles == null)
                innerOuterTiles = new List<MapTile>();

            // Collects only the border cells of the footprint (first or last row or column). A 3x3
            // building yields 8 of its 9 tiles, and a 3x2 building yields all 6. The list is
            // rebuilt only after one of the cache-clearing setters empties it.
            if (innerOuterTiles.Count == 0)
            {
                // The loops read X, Y and the sizes as they are now, so the cache must be cleared
                // whenever position or rotation changes, which the X/Y setters, Rotation and Init
                // do.
                for (int i = X; i < X + this.SizeX; i++)
                {
                    for (int j = Y; j < Y + this.SizeY; j++)
                    {
                        if (i == X || i == X + this.SizeX - 1 || j == Y || j == Y + this.SizeY - 1)
                        {
                            // GetTile's result is added unchecked, so a footprint reaching past
                            // the map could put whatever GetTile returns there into the list.
                            innerOuterTiles.Add(MapManager.Instance.GetTile(i, j));
                        }
                    }
                }
            }
            return innerOuterTiles;
        }
    }

    /// <summary>
    /// 건물 주변 OuterTile여부 Find
    /// </summary>
    public List<MapTile> NearOuterTiles
    {
        get
        {
            if (nearOuterTiles == null)
                nearOuterTiles = new List<MapTile>();

            MapTile currentTile = null;
            MapTile nearTile = null;

            // Unlike the other caches, this list is not emptied on each read. Every read only
            // appends movable neighbours of the border tiles that are not yet present. Tiles that
            // later become blocked stay in the list until the X/Y setters, Rotation or Init clear
            // it.
            for (int i = 0; i < InnerOuterTiles.Count; i++)
            {
                currentTile = InnerOuterTiles[i];
                for (int j = 0; j < currentTile.NearTiles.Count; j++)
                {
                    nearTile = currentTile.NearTiles[j];
                    // The Contains check keeps each neighbour once, even when it touches two
                    // border tiles, for example at a corner.
                    if (!nearOuterTiles.Contains(nearTile) && nearTile.IsMovable)
                    {
                        nearOuterTiles.Add(nearTile);
                    }
                }
            }

            return nearOuterTiles;
        }
    }

    /// <summary>
    /// 건물 근처 4방향 중 랜덤하게 비어있는 OuterTile 하나 Find
    /// </summary>
    public MapTile RandomNearOuterTile { get { return (NearOuterTiles[Random.Range(0, NearOuterTiles.Count)]); } }

    /// <summary>
    /// 건물 설치 체크 용 Option 오브젝트
    /// </summary>
    public MapTile EntranceTile
    {
        get
        {
            // Without config there is no size or door, so no entrance can be computed.
            if (this.CfgBuild == null)
            {
                return null;
            }

            List<MapTile> tiles = null;
            List<int> doorEntrys = new List<int>();
            // The configured door side (1–4) is tried first, followed by the remaining sides in
            // ascending order. For example, door=3 gives [3,1,2,4], and door=0 gives [1,2,3,4].
            if (this.CfgBuild.door > 0)
            {
                doorEntrys.Add(this.CfgBuild.door);
            }

            for (int i = 1; i <= 4; i++)
            {
                if (doorEntrys.Contains(i))
                {
                    continue;
                }

                doorEntrys.Add(i);
            }

            int checkRangeMax = 0;
            for (int k = 0; k < doorEntrys.Count; k++)
            {
                // Each side number picks a one-tile-wide strip just outside the footprint.
                // Rotation remaps which physical edge a number refers to, so sides 1 and 2 swap
                // between the X-1 column and the Y-1 row, and sides 3 and 4 swap between the
                // X+SizeX column and the Y+SizeY row.
                switch (doorEntrys[k])
                {
                    case 1:
                        if (this.Rotate)
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y - 1, this.SizeX, 1);
                            checkRangeMax = this.SizeX;
                        }
                        else
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X - 1, this.StandardTile.Y, 1, this.SizeY);
                            checkRangeMax = this.SizeY;
                        }

                        break;
                    case 2:
                        if (this.Rotate)
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X - 1, this.StandardTile.Y, 1, this.SizeY);
                            // Here checkRangeMax comes from SizeX, while the strip holds SizeY
                            // tiles. The checkNum < tiles.Count test below keeps the index in
                            // range when SizeX is larger, and the extra tiles go unchecked when
                            // SizeY is larger.
                            checkRangeMax = this.SizeX;
                        }
                        else
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y - 1, this.SizeX, 1);
                            checkRangeMax = this.SizeY;
                        }

                        break;
                    case 3:
                        if (this.Rotate)
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X + this.SizeX, this.StandardTile.Y, 1, this.SizeY);
                            checkRangeMax = this.SizeY;
                        }
                        else
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y + this.SizeY, this.SizeX, 1);
                            checkRangeMax = this.SizeX;
                        }

                        break;
                    case 4:
                        if (this.Rotate)
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y + this.SizeY, this.SizeX, 1);
                            checkRangeMax = this.SizeX;
                        }
                        else
                        {
                            tiles = MapManager.Instance.GetTiles(this.StandardTile.X + this.SizeX, this.StandardTile.Y, 1, this.SizeY);
                            checkRangeMax = this.SizeY;
                        }

                        break;
                }

                // An empty strip moves on to the next side without touching entranceTile.
                if (tiles.Count == 0)
                {
                    continue;
                }

                int checkNum = 0;
                for (int i = 0; i < checkRangeMax; i++)
                {
                    // Checks start at the middle of the side and alternate outward: for
                    // checkRangeMax = 4 the order is 2, 1, 3, 0. The checkNum < tiles.Count test
                    // covers sides with fewer tiles than checkRangeMax.
                    checkNum = checkRangeMax / 2 + Mathf.CeilToInt(i / 2f) * (i % 2 == 0 ? 1 : -1);
                    if (checkNum < tiles.Count && tiles[checkNum].IsMovable)
                    {
                        this.entranceTile = tiles[checkNum];
                        break;
                    }
                }

                tiles.Clear();

                // The search ends once entranceTile is non-null. Because the field keeps its value
                // between reads, a tile left from an earlier read also ends the loop after the
                // first side unless Init or DeactivateEdit has reset it to null.
                if (null != this.entranceTile)
                {
                    break;
                }
            }

            return this.entranceTile;
        }
    }

    /// <summary>
    /// 건물 출구 방향 고정 설치 체크 용 Option 오브젝트
    /// CfgBuild에서 door 값 셋팅 해야 사용 가능
    /// </summary>
    public MapTile PixedEntranceTile
    {
        get
        {
            // Unlike EntranceTile, only the configured door side is considered, nothing is cached,
            // and the result is null when no tile on that side is movable.
            if (this.CfgBuild == null || this.CfgBuild.door == 0)
            {
                return null;
            }

            MapTile resultTile = null;
            List<MapTile> tiles = null;
            int doorEntry = this.CfgBuild.door;

            int checkRangeMax = 0;
            switch (doorEntry)
            {
                case 1:
                    if (this.Rotate)
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y - 1, this.SizeX, 1);
                        checkRangeMax = this.SizeX;
                    }
                    else
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X - 1, this.StandardTile.Y, 1, this.SizeY);
                        checkRangeMax = this.SizeY;
                    }

                    break;
                case 2:
                    if (this.Rotate)
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X - 1, this.StandardTile.Y, 1, this.SizeY);
                        checkRangeMax = this.SizeX;
                    }
                    else
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y - 1, this.SizeX, 1);
                        checkRangeMax = this.SizeY;
                    }

                    break;
                case 3:
                    if (this.Rotate)
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X + this.SizeX, this.StandardTile.Y, 1, this.SizeY);
                        checkRangeMax = this.SizeY;
                    }
                    else
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y + this.SizeY, this.SizeX, 1);
                        checkRangeMax = this.SizeX;
                    }

                    break;
                case 4:
                    if (this.Rotate)
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X, this.StandardTile.Y + this.SizeY, this.SizeX, 1);
                        checkRangeMax = this.SizeX;
                    }
                    else
                    {
                        tiles = MapManager.Instance.GetTiles(this.StandardTile.X + this.SizeX, this.StandardTile.Y, 1, this.SizeY);
                        checkRangeMax = this.SizeY;
                    }

                    break;
            }

            // Door values outside 1–4 match no case and leave tiles null, so the config's door
            // must be 0 (returned early above) or 1–4.
            if (tiles.Count > 0)
            {
                int checkNum = 0;
                for (int i = 0; i < checkRangeMax; i++)
                {
                    // The middle-out order is the same as in EntranceTile. For checkRangeMax = 3,
                    // i = 0, 1, 2 gives checkNum = 1, 0, 2.
                    checkNum = checkRangeMax / 2 + Mathf.CeilToInt(i / 2f) * (i % 2 == 0 ? 1 : -1);
                    if (checkNum < tiles.Count && tiles[checkNum].IsMovable)
                    {
                        resultTile = tiles[checkNum];
                        break;
                    }
                }
            }

            return resultTile;
        }
    }

    // Map 정보 -------------------------------------------------------------------------------

    /// <summary>
    /// 건물 x축 배치 좌표
    /// </summary>
    /// <value>The x.</value>
    public override int X
    {
        get
        {
            // Reads 0 before SetBuilding or after Init, so size and tile math on an unbound
            // building lands at the map origin.
            if (BuildingInfo == null)
            {
                return 0;
            }

            return BuildingInfo.px;
        }
        set
        {
            // Any position change makes all four geometry caches stale. They are cleared here so
            // the next read rebuilds them from the new coordinates.
            if (nearEdges != null)
                nearEdges.Clear();
            if (outLines != null)
                outLines.Clear();
            if (innerOuterTiles != null)
                innerOuterTiles.Clear();
            if (nearOuterTiles != null)
                nearOuterTiles.Clear();

            // Writes straight into BuildingInfo, which therefore must be set before X is assigned.
            BuildingInfo.px = value;
        }
    }

    /// <summary>
    /// 건물 y축 배치 좌표
    /// </summary>
    /// <value>The y.</value>
    public override int Y
    {
        get
        {
            if (BuildingInfo == null)
            {
                return 0;
            }

            return BuildingInfo.py;
        }
        set
        {
            if (nearEdges != null)
                nearEdges.Clear();
            if (outLines != null)
                outLines.Clear();
            if (innerOuterTiles != null)
                innerOuterTiles.Clear();
            if (nearOuterTiles != null)
                nearOuterTiles.Clear();

            BuildingInfo.py = value;
        }
    }

    /// <summary>
    /// 건물 x축 크기
    /// </summary>
    public override int SizeX
    {
        get
        {
            if (CfgBuild == null)
            {
                return 0;
            }

            // Rotation swaps the axes. For example, a config of size_x=3, size_y=2 reports
            // SizeX=2, SizeY=3 when rtt is 1.
            return Rotate ? CfgBuild.size_y : CfgBuild.size_x;
        }
    }

    /// <summary>
    /// 건물 y축 크기
    /// </summary>
    public override int SizeY
    {
        get
        {
            if (CfgBuild == null)
            {
                return 0;
            }

            return Rotate ? CfgBuild.size_x : CfgBuild.size_y;
        }
    }

    /// <summary>
    /// 회전 여부
    /// </summary>
    public override bool Rotate
    {
        get
        {
            if (this.BuildingInfo == null)
            {
                return false;
            }

            // Only rtt == 1 counts as rotated, and any other stored value reads as unrotated.
            return this.BuildingInfo.rtt == 1;
        }
        set
        {
            this.BuildingInfo.rtt = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Map 정렬 레이어 ID
    /// </summary>
    /// <value>The name of the sorting layer.</value>
    public override string SortingLayerName
    {
        get
        {
            return base.SortingLayerName;
        }

        set
        {
            base.SortingLayerName = value;

            SpriteRenderer spriteBuilding = this.spriteBuilding;

            string targetLayerName = value;
            // A single chained assignment moves the main and additional Spine meshes and both
            // sprites to the same layer. All four renderers must exist, which OnAwake arranges
            // before it first sets this property.
            this.skeletonAdditional.meshRenderer.sortingLayerName = this.skeletonAnimation.meshRenderer.sortingLayerName = this.spriteAdditional.sortingLayerName = spriteBuilding.sortingLayerName = targetLayerName;

            // Factory parts and the construction effect follow the building's layer so they do not
            // end up drawn on a different layer.
            if (this.parts != null && this.parts.Length > 0)
            {
                for (int i = 0; i < this.parts.Length; i++)
                {
                    this.parts[i].SetSortingLayer(value);
                }
            }
            if (null != this.effConstruction)
            {
                this.effConstruction.SetSortingLayer(value);
            }
        }
    }

    /// <summary>
    /// Map 정렬 순서
    /// </summary>
    /// <value>The render order.</value>
    public override int RenderOrder
    {
        get
        {
            return this.spriteBuilding.sortingOrder;
        }

        set
        {
            // The building sprite and the main skeleton share one order, while the parts recompute
            // theirs from it through UpdateOrder.
            this.spriteBuilding.sortingOrder = this.skeletonAnimation.meshRenderer.sortingOrder = value;

            if (this.parts != null && this.parts.Length > 0)
            {
                for (int i = 0; i < this.parts.Length; i++)
                {
                    this.parts[i].UpdateOrder();
                }
            }
            if (null != this.effConstruction)
            {
                // The dust effect is placed two orders above the building so it draws over the
                // sprite. With RenderOrder 10, the effect uses 11... more precisely, it gets order
                // 12.
                this.effConstruction.SetOrderInLayer(value + 2);
            }
        }
    }

    /// <summary>
    /// 건물 추가 리소스 Sorting 순서 - 공장 파츠가 캐릭터보다 앞쪽에 그려지도록 추가함
    /// </summary>
    /// <value>The additinal render order.</value>
    public virtual int AdditinalRenderOrder
    {
        get
        {
            return this.spriteAdditional.sortingOrder;
        }

        set
        {
            // The additional sprite and the additional skeleton always move together, independent
            // of RenderOrder.
            this.spriteAdditional.sortingOrder = this.skeletonAdditional.meshRenderer.sortingOrder = value;
        }
    }

    /// <summary>
    /// 이동이 가능한 지형인지 여부
    /// </summary>
    public override bool IsMove
    {
        get
        {
            if (CfgBuild == null)
            {
                return false;
            }

            return CfgBuild.is_move == 1;
        }
    }

    /// <summary>
    /// 물 위에 설치 가능한 건물인지 여부
    /// </summary>
    public override bool IsWater
    {
        get
        {
            if (CfgBuild == null)
            {
                return false;
            }

            return CfgBuild.is_water == 1;
        }
    }

    // Unity 객체 기본 함수 오버라이딩 ------------------------------------------------------------------

    protected override void OnDisable()
    {
        base.OnDisable();

        // Only the reference is dropped here; the effect itself is not stopped. SetResource will
        // spawn a fresh effect the next time the building is under construction.
        this.effConstruction = null;
    }

    // Custom 로직 함수 ---------------------------------------------------------------------------------

    /// <summary>
    /// 객체 초기화
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        if (null == this.spriteBuilding)
        {
            // The fallbacks depend on the prefab hierarchy: the building sprite at trResource
            // child 0's child 1, and the additional sprite and skeleton anywhere under trResource
            // child 1, including inactive objects.
            this.spriteBuilding = this.trResource.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>();
        }

        this.spriteBuilding.bounds.SetMinMax(Vector3.zero, Vector3.one);
        if (null == this.boxCollider)
        {
            this.boxCollider = this.spriteBuilding.GetComponent<BoxCollider2D>();
        }
        
        if (null == this.spriteAdditional)
        {
            this.spriteAdditional = this.trResource.GetChild(1).GetComponentInChildren<SpriteRenderer>(true);
        }
        if (null == this.skeletonAdditional)
        {
            this.skeletonAdditional = this.trResource.GetChild(1).GetComponentInChildren<SkeletonAnimation>(true);
        }

        // Set after every renderer reference has been resolved, because the SortingLayerName
        // setter writes to all of them.
        this.SortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;

        if (null == this.tweenScale)
        {
            this.tweenScale = this.trResource.GetComponent<uTweenScale>();
        }
        if (null == this.tweenHSV)
        {
            this.tweenHSV = this.trResource.GetComponent<uTweenHSV>();
        }

        if (null != tweenHSV)
        {
            // The tween pulses brightness between 0.9 and 1.4 back and forth and starts disabled.
            // ActivateSelectEffect turns it on for fields.
            tweenHSV.loopStyle = LoopStyle.PingPong;
            tweenHSV.fromBrightness = 0.9f;
            tweenHSV.toBrightness = 1.4f;
            tweenHSV.includeChilds = true;
            tweenHSV.enabled = false;
        }
    }

    /// <summary>
    /// 주기적 상태 체크
    /// </summary>
    public override void OnUpdate()
    {
        // Buildings with no build time never go through construction, so their grade is never
        // tracked. BuildingInfo is also checked because Init clears it.
        if (CfgBuild == null || CfgBuild.b_time == 0 || BuildingInfo == null)
        {
            return;
        }

        // The grade is recomputed from rt and et only while it is below 3. Once it reaches 3, the
        // per-frame check stops.
        if (this.BuildingGrade < 3)
        {
            this.BuildingGrade = GameHelper.GetGrade(this.BuildingInfo.rt, this.BuildingInfo.et);
        }
    }
    
    public virtual void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
    {
        // The object is activated first so coroutines and effects started further down can run on
        // it.
        this.gameObject.SetActive(true);

        this.UIBehaviour = null;

        this.BuildingInfo = buildingInfo;

        // An explicit cfgBuild wins. Otherwise the config is looked up by BuildingNo, which reads
        // bNo from the BuildingInfo that was just assigned.
        this.CfgBuild = cfgBuild ?? global::CfgBuild.Get(BuildingNo);

        // Without config, sizes read 0 and later steps dereference CfgBuild, so setup stops here
        // and leaves the object active but unpositioned.
        if (this.CfgBuild == null)
        {
            HDebug.SLogError("CfgBuild 값이 null이다.");
            return;
        }

        this.CheckIconCondition();

        // X and Y come from BuildingInfo.px/py, so the standard tile is the saved placement.
        this.StandardTile = MapManager.Instance.GetTile(X, Y); //건물 설치 시작 기준 타일
        this.Rotate = BuildingInfo.rtt == 1; //건물 회전 여부
        // Move runs before Rotation, and Rotation then recomputes the final position using the
        // rotated sizes and resets the mirror scale.
        this.Move(this.StandardTile);
        this.Rotation(this.Rotate);

        //건설 단계
        this.SetResource();

        //그리는 순서
        this.RefreshRenderOrder();

        // The progress UI is shown only for a building that is known to the server (bIdx > 0) and
        // whose end time is still in the future.
        if (this.BuildingInfo.bIdx > 0 && this.BuildingInfo.et > 0 && this.BuildingInfo.et > WebManager.ServerTime)
        {
            MapUIProgressInfo mapUIProgress = UIManager.Instance.ShowMapUI<MapUIProgressInfo>(this, false, false);

            if (mapUIProgress != null)
            {
                mapUIProgress.SetImmediateEvent(ImmediatelyConstruction);
            }
        }

        // 친구 마을에서 건물에 클로버나 이펙트 Toggle.
        if (UserManager.IsVisitingFriendVillage)
        {
            if (buildingInfo.bNo == 1003 || buildingInfo.bNo == 1004) // 상점, 농장 제외 
                return;

            // A clover is considered only when CheckFriendClover reports a positive value for the
            // visited user.
            if (UserManager.USER.CheckFriendClover(UserManager.OTHER_USER.uNo) > 0)
            {
                // Random.Range with int arguments excludes 101, so the roll is 0–100 and 30 of the
                // 101 values (71–100) pass.
                if ((Random.Range(0, 101) > 70))
                {
                    // The controller flag is cleared before the coroutine starts, so the other
                    // buildings set up afterwards find it false and start no clover of their own.
                    if (SingletoneObject<BuildingController>.Instance.SetBuildingClover)
                    {
                        SingletoneObject<BuildingController>.Instance.SetBuildingClover = false;
                        StartCoroutine(coMapUIClover());
                    }
                }
            }
        }
    }

    IEnumerator coMapUIClover()
    {
        // Waits one second before showing the clover UI on this building.
        yield return new WaitForSeconds(1f);
        UIManager.Instance.ShowMapUI<MapUIClover>(this, false, true);
    }

    /// <summary>
    /// 객체 리셋
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Clearing BuildingInfo makes X, Y and Rotate read their defaults (0, 0 and false), and
        // clearing CfgBuild makes SizeX and SizeY read 0 until SetBuilding runs again.
        this.BuildingInfo = null;
        this.CfgBuild = null;
        this.skeletonAnimation.skeletonDataAsset = null;

        this.entranceTile = null;

        this.isEditing = false;

        // Geometry caches are emptied rather than discarded, so a reused object rebuilds them for
        // its next placement.
        if (nearEdges != null)
            nearEdges.Clear();
        if (outLines != null)
            outLines.Clear();
        if (innerOuterTiles != null)
            innerOuterTiles.Clear();
        if (nearOuterTiles != null)
            nearOuterTiles.Clear();

        // Runs after CfgBuild is nulled, so its field check fails and the HSV tween is not reset
        // here.
        this.DeactivateSelectEffect();
    }

    /// <summary>
    /// 리소스 셋팅
    /// </summary>
    public override void SetResource()
    {
        // Three display states follow from et. A future et means under construction; a past et
        // that is still non-zero means finished but not yet collected; et = 0 means complete.
        if (this.BuildingInfo.et > WebManager.ServerTime)
        {
            //건물 스킨이 애니메이션이다 해도 스아인을 표시 하지 않는다.
            this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild);
            this.spriteBuilding.enabled = true;

            UIHelper.SetActive(this.skeletonAnimation, false);

            // A dust effect is created only once per construction. The size picks the variant:
            // SizeX 2 with SizeY 1 gives 2_1, SizeX 2 otherwise gives 2_2, SizeY 2 gives 3_2, and
            // anything else, such as 1x1 or 3x3, gives 3_3.
            if (null == this.effConstruction)
            {
                if (this.SizeX == 2)
                {
                    if (this.SizeY == 1)
                    {
                        this.effConstruction = SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Building_Dust_2_1);
                    }
                    else
                    {
                        this.effConstruction = SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Building_Dust_2_2);
                    }
                }
                else
                {
                    if (this.SizeY == 2)
                    {
                        this.effConstruction = SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Building_Dust_3_2);
                    }
                    else
                    {
                        this.effConstruction = SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Building_Dust_3_3);
                    }
                }
            }
        }
        else
        {
            // In the finished-but-uncollected state the static sprite stays, and no animation
            // plays until CompletedConstruction sets et to 0.
            if (this.BuildingInfo.et > 0)
            {
                //건물 스킨이 애니메이션이다 해도 스아인을 표시 하지 않는다.
                this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild);
                this.spriteBuilding.enabled = true;
                UIHelper.SetActive(this.skeletonAnimation, false);
            }
            else
            {
                // Complete buildings use Spine when the config has a skeleton asset; otherwise
                // they fall back to the static sprite.
                SkeletonDataAsset skeletonDataAsset = GameHelper.GetBuidlingSkeletonDataAsset(this.CfgBuild);
                if (null != skeletonDataAsset)
                {
                    this.skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
                    this.skeletonAnimation.Initialize(true);
                    this.skeletonAnimation.SetSkin(BuildingController.Instance.BuildingDefaultSkin);
                    this.PlayAnimation("idle");
                }
                else
                {
                    this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild);
                    this.spriteBuilding.enabled = true;
                    UIHelper.SetActive(this.skeletonAnimation, false);
                }
            }

            // Leaving construction stops the dust effect and forgets it, so a later construction
            // can create a new one.
            if (null != this.effConstruction)
            {
                this.effConstruction.Stop();
                this.effConstruction = null;
            }
        }

        // The base call runs last so it sees the sprite and skeleton state chosen above.
        base.SetResource();
    }

    /// <summary>
    /// 콜라이더 셋팅
    /// </summary>
    public override void SetCollider()
    {
        base.SetCollider();

        // The box is sized from the sprite's pixel rect scaled by 0.01 and raised by half its
        // height, so its bottom edge sits at the object's origin. A 200x150 sprite gives size (2,
        // 1.5) and offset (0, 0.75).
        this.boxCollider.size = new Vector2(this.spriteBuilding.sprite.rect.width, this.spriteBuilding.sprite.rect.height) * 0.01f;
        this.boxCollider.offset = new Vector2(0f, this.boxCollider.size.y * 0.5f);
    }

    /// <summary>
    /// 스파인 Sprite 형식이여서 다른 객체와는 다르게 SpriteRenderer 혹은 스파인 중 하나만 선택 하여 출력.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    public virtual void PlayAnimation(string animationName, bool loop = true)
    {
        // Loading the sprite first makes sure the fallback branch has something to show when the
        // animation is missing.
        if(null == this.spriteBuilding.sprite)
        {
            this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild);
        }

        bool hasAnimation = this.skeletonAnimation.CheckAnimation(animationName);
        // Exactly one of the two is visible: the skeleton when it has the named animation,
        // otherwise the sprite.
        if (null != this.skeletonAnimation && hasAnimation)
        {
            this.spriteBuilding.enabled = false;
            this.skeletonAnimation.PlayAnimation(animationName, loop);
            UIHelper.SetActive(this.skeletonAnimation, true);
        }
        else
        {
            this.spriteBuilding.enabled = true;
            UIHelper.SetActive(this.skeletonAnimation, false);
        }
    }

    /// <summary>
    /// 건물 자신만의 UI표시후 있기 때문에 상속 받은 자식이 각건물에 맞춰 다르게 동작.
    /// </summary>
    public override void ShowUI()
    {
        // Input is ignored during a tutorial unless this building has been unlocked for it, and
        // also in edit mode further down.
        if (TutorialManager.IsPlaying && !isTutorialUnlock) return;

        // 친구마을 방문시 업그레이드건물은 조작없음.
        if (UserManager.IsVisitingFriendVillage)
        {
            // 친구가 아니면 행동 불가.
			if (UserManager.Instance.GetFindFriendInfoObject(UserManager.USER.friends.friends, UserManager.OTHER_USER.uNo) == null)
				return;

            // 노란느낌표가 떠 있지 않으면 행동 불가.
			if (UserManager.OTHER_USER.help == null || UserManager.OTHER_USER.help.Count <= 0)
				return;

			// In a friend's village, interaction requires that the visitor is in the friend list,
			// that the owner's help list has an entry of type 2, and that the building is an
			// airport. Every other case returns without showing UI.
			if (UserManager.OTHER_USER.help.FindIndex((d) => d.type == 2) == -1)
				return;

			// 비행장이 아니면 행동 불가.
			if (this.CfgBuild.BuildingType != EBuildingType.AIRPORT)
				return;
        }

        if (MapManager.Instance.IsEditMode)
        {
            return;
        }

        // The squash animation plays on every accepted tap, whichever UI follows.
        this.PopBuilding();

        System.Type uiType = null;
        // Any non-zero et means construction is involved, so the build flow takes over and the
        // building-type UI is never reached.
        if (this.BuildingInfo.et > 0)
        {
            if (this.BuildingInfo.et <= WebManager.ServerTime)
            {
                if (this.CfgBuild.IsPublic)
                {
                    // Up to three open rewards are collected with positive counts. Two rewards
                    // with the same item number would make Dictionary.Add throw.
                    Dictionary<int, int> obtainObjects = new Dictionary<int, int>();

                    if (this.CfgBuild.open_item1_cnt > 0)
                    {
                        obtainObjects.Add(this.CfgBuild.open_item1_no, this.CfgBuild.open_item1_cnt);
                    }
                    if (this.CfgBuild.open_item2_cnt > 0)
                    {
                        obtainObjects.Add(this.CfgBuild.open_item2_no, this.CfgBuild.open_item2_cnt);
                    }
                    if (this.CfgBuild.open_item3_cnt > 0)
                    {
                        obtainObjects.Add(this.CfgBuild.open_item3_no, this.CfgBuild.open_item3_cnt);
                    }

                    // Completion is deferred to the dialog's callback, so CompletedConstruction
                    // runs only when the player confirms.
                    UIUpgrade.Show(this.CfgBuild.LocalizeName, "BTN_COMPLETE", obtainObjects, CompletedConstruction);
                    this.DeactivateSelectEffect();
                }
                else
                {
                    this.CompletedConstruction();
                }
            }
            else
            {
                if (TutorialManager.IsPlaying)
                {
                    SingletoneObject<TutorialManager>.Instance.EndSequence();
                }

                // For a building still under construction, a tap ends the current tutorial step
                // and reopens the progress UI with the instant-finish handler.
                UIManager.Instance.ShowMapUI<MapUIProgressInfo>(this, true, false).SetImmediateEvent(ImmediatelyConstruction);
            }
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.FIELD)
        {
            uiType = typeof(UIField);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.MINE)
        {
            uiType = typeof(UIMine);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.FARM)
        {
            uiType = typeof(UIFarm);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.FACTORY)
        {
            uiType = typeof(UIFactory);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.COLLECTION)
        {
            uiType = typeof(UICollection);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.STORAGE)
        {
            uiType = typeof(UIStorage);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.SUMMON)
        {
            uiType = typeof(UIDragonSummon);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.DRAGON_HALL)
        {
            uiType = typeof(UIDragonHall);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.DELIVERY)
        {
            uiType = typeof(UIDelivery);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.LUCKY_SHOP)
        {
            // All open UI is hidden before the lucky shop opens.
            UIManager.Instance.HideAll();
            uiType = typeof(UILuckyShop);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.AIRPORT)
        {
            // The airport branch casts to MapDock, so any config with the AIRPORT type must be
            // backed by a MapDock component, or the cast throws.
            MapDock mapdock = (MapDock)this;

            if (mapdock.isStayUI)
            {
                mapdock.ShowToastMsg();
                return;
            }

            // When airport help applies, the Airfield operation is sent for the visited user (or
            // null for the player's own village), and no dock UI opens.
            if (mapdock.GetAirportHelp())
            {
                UIManager.Instance.isClickShowUI = true;
                Operation.Airfield(UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER.uNo : (int?)null);
                return;
            }

            uiType = typeof(UIDock);
            MapManager.Instance.mapCamera.ForceMove(this);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.BANK)
        {
            // Bank and unmatched types show a map-anchored UI instead, and uiType stays null,
            // which skips the level check below.
            UIManager.Instance.ShowMapUI<MapUIBank>(this, true, false);
        }
        else if (this.CfgBuild.BuildingType == EBuildingType.MARKET)
        {
            uiType = typeof(UIMarket);
        }
        else if(this.CfgBuild.BuildingType == EBuildingType.ANIMAL_CENTER)
        {
            uiType = typeof(UIAnimalCenter);
        }
        else
        {
            UIManager.Instance.ShowMapUI<MapUIBuilding>(this, true, false);
        }

        //건물 자체 UI를 표시함
        if (uiType != null)
        {
            // The level gate applies only to full-screen building UIs. Below the open level, a
            // locked sound and a toast are shown and nothing opens.
            if (this.CfgBuild.open_lv > UserManager.USER.lv)
            {
                SoundManager.Play("TAP_LOCKED");
                UIManager.Instance.ShowToastMessage(Localize.GetValueFormat("MSG_REQUIRE_LEVEL", this.CfgBuild.open_lv), true);
                return;
            }

            this.UIBehaviour = UIManager.Instance.Show(UIManager.Instance.GetUIDefaultAttribute(uiType));
            // The tap highlight is used only when the opened UI does not dim the screen.
            if (!this.UIBehaviour.Attribute.UseDim)
            {
                this.ActivateSelectEffect();
            }

            if (null != this.UIBehaviour)
            {
                // ChangeType with the concrete UI type and a cast to the common base give SetData
                // this building as its data.
                UIObjectBehaviour obj = (UIObjectBehaviour)System.Convert.ChangeType(this.UIBehaviour, uiType);
                obj.SetData(this);
                obj.PlayUIShowSound();
            }
        }
        else if(null != this.MapUIBehaviour)
        {
            // For map UIs, such as bank or progress, the highlight is turned on when one is
            // attached.
            this.ActivateSelectEffect();
        }

        base.ShowUI();
    }

    public override void HideUI()
    {
        base.HideUI();

        // Hiding the UI always ends the tap highlight.
        this.DeactivateSelectEffect();
    }

    public override void PlayEffectSound()
    {
        base.PlayEffectSound();

        // Plays no extra sound when no UI of either kind was opened for this tap.
        if(null == this.UIBehaviour && null == this.MapUIBehaviour)
        {
            return;
        }

        // Sound choice, in order: a managed map UI uses the construction, bank or generic tap
        // sound; a non-dimming UI on a non-field uses the generic tap; a field uses the field
        // sound.
        if (null != this.MapUIBehaviour && this.MapUIBehaviour.Attribute.IsManaged)
        {
            if (this.BuildingInfo.et > 0 && this.BuildingInfo.et > WebManager.ServerTime)
            {
                SoundManager.Play(ESoundEffect.BUILD_ING);
            }
			else if (this.CfgBuild.BuildingType == EBuildingType.BANK)
				SoundManager.Play(ESoundEffect.BANK_TAP);
            else
            {
                SoundManager.Play(ESoundEffect.TAP_BUILDING);
            }
        }
        else if (null != this.UIBehaviour && this.UIBehaviour.Attribute != null && !this.UIBehaviour.Attribute.UseDim && this.CfgBuild.BuildingType != EBuildingType.FIELD)
        {
            // Field buildings are excluded here so they reach the field-specific sound in the last
            // branch.
            SoundManager.Play(ESoundEffect.TAP_BUILDING);
        }
        else if (this.CfgBuild != null && this.CfgBuild.BuildingType == EBuildingType.FIELD)
        {
            //밭
            SoundManager.Play(ESoundEffect.FIELD_TAP);
        }
    }

    /// <summary>
    /// 위치 이동.
    /// </summary>
    /// <param name="moveTile">Move tile.</param>
    public override void Move(MapTile moveTile)    
    {
        // A null tile leaves position and cached state unchanged.
        if (null == moveTile)
        {
            return;
        }

        // The placement check runs before StandardTile, X and Y change, so it can still clear edit
        // marks from the old footprint's Tiles.
        this.IsConstructable(moveTile.X, moveTile.Y);

        this.transform.position = moveTile.transform.position;

        // In edit mode the building is lifted by TAKE_OFF_POS, except fences, which stay on the
        // ground.
        if (MapManager.Instance.IsEditMode && !this.CfgBuild.IsFence)
        {
            this.transform.position += Define.MAP.TAKE_OFF_POS;
        }

        // Non-square footprints are shifted sideways by 0.41 per tile of size difference. A 3x2
        // footprint moves +0.41, and a 2x3 footprint moves -0.41.
        if (this.SizeX != this.SizeY)
        {
            this.transform.position += new Vector3((this.SizeX - this.SizeY) * 0.41f, 0f, 0f);
        }

        // Assigning X and Y goes through the setters, which clear the geometry caches for the new
        // position.
        this.StandardTile = moveTile;
        this.X = moveTile.X;
        this.Y = moveTile.Y;
    }

    /// <summary>
    /// 회전
    /// </summary>
    /// <param name="bRotate">If set to <c>true</c> b rotate.</param>
    public override void Rotation(bool? bRotate = null)
    {
        // Without an argument the current rotation is toggled; with one, that state is applied,
        // which SetBuilding and edit cancels use to restore a saved rotation.
        this.Rotate = bRotate.HasValue ? bRotate.Value : !this.Rotate;

        // The footprint axes swap, so all cached outlines and neighbour tiles are cleared before
        // anything reads them.
        if (nearEdges != null)
            nearEdges.Clear();
        if (outLines != null)
            outLines.Clear();
        if (innerOuterTiles != null)
            innerOuterTiles.Clear();
        if (nearOuterTiles != null)
            nearOuterTiles.Clear();

        // The placement check reruns with the swapped sizes at the current position.
        if (this.BuildingInfo != null)
        {
            this.IsConstructable(this.X, this.Y);
        }

        this.StandardTile = this.StandardTile;

        // Config type 24 switches to a second sprite named from no_re with a "_0" suffix when
        // rotated, instead of being mirrored.
        if (this.CfgBuild != null && this.CfgBuild.type == 24)
        {
            this.trResource.localScale = new Vector3(1f, 1f, 1f);
            if (this.Rotate)
            {
                this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild, string.Format("{0}_0", this.CfgBuild.no_re));
            }
            else
            {
                this.spriteBuilding.sprite = GameHelper.GetBuildingSprite(this.BuildingInfo, this.CfgBuild);
            }
        }
        else
        {
            // Every other type shows rotation by mirroring on x with a scale of -1.
            this.trResource.localScale = new Vector3(this.Rotate ? -1 : 1, 1f, 1f);
        }

        // The position is rebuilt from the tile with the same edit-mode lift as Move, but the
        // sideways shift here is a fixed ±0.4 by sign, not scaled by the size difference.
        this.transform.position = this.StandardTile.transform.position;
        if (MapManager.Instance.IsEditMode && this.CfgBuild != null && !this.CfgBuild.IsFence)
        {
            this.transform.position += Define.MAP.TAKE_OFF_POS;
        }

        if (this.SizeX < this.SizeY)
        {
            this.transform.position += new Vector3(-0.4f, 0f, 0f);
        }
        else if (this.SizeX > this.SizeY)
        {
            this.transform.position += new Vector3(0.4f, 0f, 0f);
        }
    }

    /// <summary>
    /// 건물이 존재할 수 있는 구역인지 체크.
    /// </summary>
    /// <param name="X">X.</param>
    /// <param name="Y">Y.</param>
    public void IsConstructable(int newPosX, int newPosY)
    {
        // Despite the name, nothing is returned. The result is stored in IsEditable, and the
        // target tiles are marked as a side effect.
        List<MapTile> targetTiles = MapManager.Instance.GetTiles(newPosX, newPosY, SizeX, SizeY);
        this.IsEditable = MapManager.Instance.IsConstructable(this, targetTiles);

        // While editing, and for new or stored buildings, marks go on EditBuilding. The marks on
        // the current Tiles are cleared first so only the new footprint stays marked.
        if (MapManager.Instance.IsEditMode || MapManager.Instance.IsEditModeForAdmin || BuildingInfo.bIdx == 0 || BuildingInfo.store == 1)
        {
            foreach (MapTile p in this.Tiles)
            {
                p.EditBuilding = null;
            }
            foreach (MapTile t in targetTiles)
            {
				t.EditBuilding = this;
            }
        }
        else
        {
            // Outside editing, for a placed building, the target tiles are claimed through
            // TargetBuilding instead.
            foreach (MapTile t in targetTiles)
            {
                t.TargetBuilding = this;                
            }
        }
    }

    /// <summary>
    /// 건물 터치
    /// </summary>
    public void PopBuilding()
    {
        // Squashes y from 0.85 back to 1 while keeping the current x scale, so a mirrored building
        // (x = -1) stays mirrored during the pop.
        if (null != this.tweenScale)
        {
            this.tweenScale.from = new Vector3(this.trResource.localScale.x, 0.85f, 1f);
            this.tweenScale.to = new Vector3(this.trResource.localScale.x, 1f, 1f);
            this.tweenScale.enabled = true;
        }
    }

    /// <summary>
    /// 판매
    /// </summary>
    public virtual void Sell()
    {
        // The tiles freed are those at OldPosX/OldPosY, the position recorded by ActivateEdit, so
        // selling assumes an edit session has started.
        List<MapTile> tiles = MapManager.Instance.GetTiles(this.OldPosX, this.OldPosY, this.SizeX, this.SizeY);
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!MapManager.Instance.MovableTiles.Contains(tiles[i]))
            {
                MapManager.Instance.MovableTiles.Add(tiles[i]);
            }
            if (!MapManager.Instance.ConstructableTiles.Contains(tiles[i]))
            {
                MapManager.Instance.ConstructableTiles.Add(tiles[i]);
            }

            tiles[i].TargetBuilding = null;
        }

        // Edit marks are cleared from the current Tiles, which may differ from the old footprint
        // if the building was dragged.
        for (int j = 0; j < this.Tiles.Count; j++)
        {
            this.Tiles[j].EditBuilding = null;
        }

        // The coin credit, removal from the controller and the user list, and the sell request all
        // happen locally without waiting for a server reply.
        SingletoneObject<UserManager>.Instance.IncreaseCoin(this.CfgBuild.sell_price, UIHelper.GetUIPosition(this));
        BuildingController.Instance.RemoveMapBuilding(this.BuildingInfo.bIdx);
        UserManager.USER.buildings.Remove(this.BuildingInfo);

        Operation.BuildingSell(this.BuildingInfo.bIdx);

        MapManager.Instance.DeactivateEditHelper(true);

        SoundManager.Play(ESoundEffect.BUILD_SELL);
    }

    /// <summary>
    /// 재고에 보관
    /// </summary>
    public virtual void Save()
    {
        // Tile release is the same as in Sell, but the building stays in the user's building list
        // and is flagged store = 1 instead.
        List<MapTile> tiles = MapManager.Instance.GetTiles(this.OldPosX, this.OldPosY, this.SizeX, this.SizeY);
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!MapManager.Instance.MovableTiles.Contains(tiles[i]))
            {
                MapManager.Instance.MovableTiles.Add(tiles[i]);
            }
            if (!MapManager.Instance.ConstructableTiles.Contains(tiles[i]))
            {
                MapManager.Instance.ConstructableTiles.Add(tiles[i]);
            }

            tiles[i].TargetBuilding = null;
        }

        for (int j = 0; j < this.Tiles.Count; j++)
        {
            this.Tiles[j].EditBuilding = null;
        }

        // store = 1 is what EditComplete and DeactivateEdit later check to treat the building as
        // coming out of storage.
        this.BuildingInfo.store = 1;
        SingletoneObject<BuildingController>.Instance.RemoveMapBuilding(this.BuildingInfo.bIdx);
        SingletoneObject<UserManager>.Instance.AddShop(UIHelper.GetUIPosition(this), BuildingNo, 0, false, null);

        Operation.BuildingStore(this.BuildingInfo.bIdx);

        MapManager.Instance.DeactivateEditHelper(true);
    }

	/// <summary>
	/// Innertile에서 유저가 이동할 수 있는 가장 가까운 Outertile 리턴
	/// </summary>
	/// <param name="startTile"></param>
    public List<MapTile> GetNearestOuterTiles(MapTile startTile)
    {
        // Works on a copy so the cached NearOuterTiles list is not reordered or filtered. Tiles
        // that became blocked after being cached are removed here.
        List<MapTile> p = new List<MapTile>(NearOuterTiles);
        p.RemoveAll(delegate (MapTile t) { return !t.IsMovable; });
        // Sorted by ascending distance from startTile. The comparer never returns 0, so tiles at
        // equal distance keep no defined order.
        p.Sort(delegate (MapTile x, MapTile y) { return Vector3.Distance(x.transform.position, startTile.transform.position) < Vector3.Distance(y.transform.position, startTile.transform.position) ? -1 : 1; });
        return p;
    }

    //초록색 점과 가장 가까운 곳으로 보정
    public Vector2 ShortestDistancePointFindForOutLine(Vector2 vecDotPos)
    {
        // Projects the point onto the infinite line through each outline edge and returns the
        // closest projection. Projections are not clamped to the edge segment, and the point comes
        // back unchanged if none is within 100 units.
        float shortDis = 100f;
        Vector2 vecShortDis = vecDotPos;
        for (int i = 0; i < OutLines.Count; i++)
        {
            // The projection starts at NearEdges[i] because OutLines[i] was built from that
            // corner, so the two lists must stay index-aligned.
            var vecResult = NearEdges[i] + Vector2.Dot(OutLines[i].normalized, (vecDotPos - NearEdges[i])) * OutLines[i].normalized;
            var tempDis = Vector2.Distance(vecDotPos, vecResult);
            if (tempDis < shortDis)
            {
                shortDis = tempDis;
                vecShortDis = vecResult;
            }
        }

        return vecShortDis;
    }

    //초록색 점과 가장 가까운 곳으로 보정(파라미터 조절 가능)
    public Vector2 ShortestDistancePointFindForOutLine(Vector2 vecDotPos, List<Vector2> listOutlines, List<Vector2> listTargetEdges)
    {
        float shortDis = 100f;
        Vector2 vecShortDis = vecDotPos;
        for (int i = 0; i < listOutlines.Count; i++)
        {
            // Takes the absolute value of the dot product, so the result always lies on the edge's
            // forward direction from its start point. For example, a point 1 unit behind the start
            // maps to 1 unit ahead of it.
            var vecResult = Mathf.Abs(Vector2.Dot(listOutlines[i].normalized, (vecDotPos - listTargetEdges[i]))) * listOutlines[i].normalized;
            var vecResult2 = listTargetEdges[i] + vecResult;
            var tempDis = Vector2.Distance(vecDotPos, vecResult2);
            if (tempDis < shortDis)
            {
                shortDis = tempDis;
                vecShortDis = vecResult2;
            }
        }

        return vecShortDis;
    }
    #endregion 

    #region 건설 로직

    /// <summary>
    /// 건설 시작.
    /// </summary>
    public virtual void StartConstruction()
    {
        // bIdx == 0 means the server has not yet assigned an index, which selects the purchase
        // path below.
        bool isNewBuilding = BuildingInfo.bIdx == 0;
        BuildingInfo.rt = WebManager.ServerTime;
        // With zero build time the building completes at once. et is set to 0 first, so
        // CompletedConstruction sends no BuildingComplete request.
        if (CfgBuild.b_time == 0)
        {
            BuildingInfo.et = 0;
            CompletedConstruction();
        }
        else
        {
            BuildingInfo.et = BuildingInfo.rt + CfgBuild.b_time;
        }

        if (isNewBuilding)
        {
            bool enoughMoney = false;
            // The funds check covers only cash and coin, and any other money type leaves
            // enoughMoney false.
            switch (this.CfgBuild.MoneyType)
            {
                case EMoneyType.Cash: enoughMoney = UserManager.USER.cash >= this.CfgBuild.b_price; break;
                case EMoneyType.Coin: enoughMoney = UserManager.USER.coin >= this.CfgBuild.b_price; break;
            }

            if (enoughMoney)
            {
                apiKey = Operation.BuildingBuy(BuildingInfo);

                switch (this.CfgBuild.MoneyType)
                {
                    case EMoneyType.Cash: SingletoneObject<UserManager>.Instance.DecreaseCash(this.CfgBuild.b_price); break;
                    case EMoneyType.Coin: SingletoneObject<UserManager>.Instance.DecreaseCoin(this.CfgBuild.b_price); break;
                }
            }
            else
            {
                // Short on coins, the purchase is sent as a cash-assisted buy with no local
                // deduction. Short on cash, no request is sent and apiKey keeps its previous
                // value.
                switch (this.CfgBuild.MoneyType)
                {
                    case EMoneyType.Coin:
                        apiKey = Operation.BuildingBuyUseCash(BuildingInfo);
                        break;
                    case EMoneyType.Cash:
                        break;
                }
            }

            if (this.BuildingInfo.et > 0 && this.BuildingInfo.et > WebManager.ServerTime)
            {
                SoundManager.Play(ESoundEffect.BUILD_START);
                UIManager.Instance.ShowMapUI<MapUIProgressInfo>(this, false, false).SetImmediateEvent(ImmediatelyConstruction);
            }

            // Until the server answers, the building is registered under the negated apiKey as a
            // temporary index. ResBuildingBuy later swaps it for the real bIdx.
            BuildingController.Instance.AddMapBuilding(apiKey * -1, this);
            WebManager.AddListenerWebResponse(this);
        }
        else
        {
            // An existing building (bIdx > 0) is rebuilt through a separate request, with no local
            // money check or deduction.
            apiKey = Operation.BuildingRebuilding(BuildingInfo);
        }

        SetResource();
    }

    /// <summary>
    /// 즉시 건설 처리용.
    /// </summary>
    public virtual void ImmediatelyConstruction()
    {
        // The cost is derived from the remaining time. A cost of 0, for instance when nothing
        // remains, ends the call with no change.
        int requireCash = GameHelper.CashPerSecond(GameHelper.GetRemainTime(BuildingInfo.et));

        if (requireCash == 0)
        {
            return;
        }

        // Cash is deducted locally first. The request carries the amount that was spent; when cash
        // is short, the lack-of-cash UI shows how much more is needed.
        if (SingletoneObject<UserManager>.Instance.DecreaseCash(requireCash))
        {
            // Setting et to the server time moves the building into the finished-but-uncollected
            // state, so a later tap runs the completion flow.
            BuildingInfo.et = WebManager.ServerTime;
            SetResource();
			
			Operation.BuildingImmediatelyComplete(BuildingInfo.bIdx, requireCash);
        }
        else
        {
            SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(requireCash));
        }
    }

    /// <summary>
    /// 완성.
    /// </summary>
    public virtual void CompletedConstruction()
    {
        // Decoration and no_re 1500 get the put-down sound instead of fireworks.
        if (this.CfgBuild.BuildingType != EBuildingType.DECORATION && this.CfgBuild.no_re != 1500)
        {
            SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Eff_Firework_1);
            SingletoneObject<EffectManager>.Instance.PlayEffect(this.trResource, EEffect.Eff_Firework_2);
            SoundManager.Play(ESoundEffect.BUILD_COMPLETE);
        }
        else
        {
            SoundManager.Play(ESoundEffect.EDIT_PUT_DOWN);
        }

        if (this.CfgBuild.b_exp > 0)
        {
            SingletoneObject<UserManager>.Instance.IncreaseExp(this.CfgBuild.b_exp, UIHelper.GetUIPosition(this));
        }

        if (this.CfgBuild.reputation > 0)
            SingletoneObject<UserManager>.Instance.IncreaseReputation(this.CfgBuild.reputation, UIHelper.GetUIPosition(this));

        // Only a timed construction reports completion to the server. Zeroing et afterwards makes
        // SetResource switch to the complete display.
        if (this.BuildingInfo.et > 0)
        {
            Operation.BuildingComplete(this.BuildingInfo.bIdx);
            this.BuildingInfo.et = 0;
        }

        if (TutorialManager.IsPlaying)
        {
            SingletoneObject<TutorialManager>.Instance.EndSequence();
            this.isTutorialUnlock = false;
        }

        SetResource();
        this.DeactivateSelectEffect();

        // Once complete, the building is removed from the controller's update list.
        BuildingController.Instance.RemoveUpdateMapBuilding(this);
    }
    #endregion

    #region Edit - 건물 이동, 회전

    /// <summary>
    /// 선택 되었을때 연출용 Effect
    /// </summary>
    public virtual void ActivateSelectEffect()
    {
        //탭 반짝임.
        if (this.CfgBuild != null && this.CfgBuild.BuildingType == EBuildingType.FIELD)
        {
            // Only fields get the tap shimmer, and other building types do nothing here.
            this.tweenHSV.enabled = true;
        }
    }

    /// <summary>
    /// 선택 되었을때 연출용 Effect
    /// </summary>
    public virtual void DeactivateSelectEffect()
    {
        //탭 반짝임.
        if (this.CfgBuild != null && this.CfgBuild.BuildingType == EBuildingType.FIELD)
        {
            if (null != this.tweenHSV && this.tweenHSV.enabled)
            {
                // The colour is reset to neutral before disabling, so the field does not stay
                // frozen at a mid-pulse brightness.
                this.tweenHSV.SetHSV(0f, 1f, 1f, 1f);
                this.tweenHSV.enabled = false;
            }
        }
    }

    /// <summary>
    /// 건물 편집 모드 활성화
    /// </summary>
    public virtual void ActivateEdit()
    {
        // This snapshot is what DeactivateEdit restores on cancel, and what Sell, Save and
        // DeactivateEdit use to free the old footprint.
        this.OldPosX = this.X;
        this.OldPosY = this.Y;
        this.OldRotate = this.Rotate;
        
        MapManager.Instance.ActivateEditHelper(this);

        // The current footprint is marked as being edited by this building.
        foreach (MapTile p in this.Tiles)
        {
            p.EditBuilding = this;
        }

        this.isEditing = true;


        // Types 20 through 23 play no sound. New or stored buildings play the take-out sound, and
        // all others play the pick-up sound.
        if (this.BuildingInfo.bIdx == 0 || this.BuildingInfo.store == 1)
        {
            SoundManager.Play(ESoundEffect.BUILD_TAKE_OUT);
        }
        else
        if ((int)this.CfgBuild.BuildingType >= 20 && (int)this.CfgBuild.BuildingType <= 23)
        {
            //네스트에서는 소리 없음
        }
        else
        {
            SoundManager.Play(ESoundEffect.EDIT_PUT_UP);
        }
    }

    /// <summary>
    /// 건물 편집 모드 비활성화
    /// </summary>
    public virtual void DeactivateEdit(bool bEditCancel = false)
    {
        // On cancel, the admin editor and placed buildings snap back to the saved position and
        // rotation.
        if (bEditCancel)
        {
            if (MapManager.Instance.IsEditModeForAdmin)
            {
                MapTile moveTile = MapManager.Instance.GetTile(this.OldPosX, this.OldPosY);
                this.Move(moveTile);
                this.Rotation(this.OldRotate);
            }
            else
            {
                // A new or stored building has no saved spot on the map, so cancelling clears its
                // marks and hides the object.
                if (this.BuildingInfo.bIdx == 0 || this.BuildingInfo.store == 1)
                {
                    foreach (MapTile p in this.Tiles)
                    {
                        p.EditBuilding = null;
                    }

                    MapManager.Instance.DeactivateEditHelper(true);
                    this.gameObject.SetActive(false);

                    // This early return skips the reset at the end, so isEditing and entranceTile
                    // keep their values and no put-down sound plays.
                    return;
                }
                else
                {
                    MapTile moveTile = MapManager.Instance.GetTile(this.OldPosX, this.OldPosY);
                    this.Move(moveTile);
                    this.Rotation(this.OldRotate);
                }
            }
        }
        else
        {
            if (this.IsEditable)
            {
                // Only a building already placed (bIdx > 0, not stored) has an old footprint to
                // give back. Its tiles become movable and constructable again, and their claim is
                // released only if it still points to this building.
                if (this.BuildingInfo.bIdx > 0 && this.BuildingInfo.store == 0)
                {
                    List<MapTile> oldTiles = MapManager.Instance.GetTiles(this.OldPosX, this.OldPosY, SizeX, SizeY);
                    for (int i = 0; i < oldTiles.Count; i++)
                    {
                        if (!MapManager.Instance.MovableTiles.Contains(oldTiles[i]))
                        {
                            MapManager.Instance.MovableTiles.Add(oldTiles[i]);
                        }
                        if (!MapManager.Instance.ConstructableTiles.Contains(oldTiles[i]))
                        {
                            MapManager.Instance.ConstructableTiles.Add(oldTiles[i]);
                        }

                        if (oldTiles[i].TargetBuilding == this)
                        {
                            oldTiles[i].TargetBuilding = null;
                        }
                    }
                }

                // The new footprint is then removed from the movable and constructable lists and
                // claimed by this building.
                for (int j = 0; j < this.Tiles.Count; j++)
                {
                    if (MapManager.Instance.MovableTiles.Contains(this.Tiles[j]))
                    {
                        MapManager.Instance.MovableTiles.Remove(this.Tiles[j]);
                    }
                    if (MapManager.Instance.ConstructableTiles.Contains(this.Tiles[j]))
                    {
                        MapManager.Instance.ConstructableTiles.Remove(this.Tiles[j]);
                    }

                    this.Tiles[j].TargetBuilding = this;
                }
            }
            else
            {
                // Confirming an invalid spot reverts to the saved position and rotation, as a
                // cancel would.
                MapTile moveTile = MapManager.Instance.GetTile(this.OldPosX, this.OldPosY);
                this.Move(moveTile);
                this.Rotation(this.OldRotate);
            }
        }

        // entranceTile is cleared so the next EntranceTile read searches all sides from the new
        // placement.
        this.isEditing = false;
        this.entranceTile = null;

        MapManager.Instance.DeactivateEditHelper(false);

        if (this.BuildingInfo.bIdx == 0 || this.BuildingInfo.store == 1)
        {
			//신규 건설, 재고 보관중에는 음 X
        }
        else
        if ((int)this.CfgBuild.BuildingType >= 20 && (int)this.CfgBuild.BuildingType <= 23)
        {
            //네스트에서는 소리 없음
        }
        else
        {
            SoundManager.Play(ESoundEffect.EDIT_PUT_DOWN);
        }
    }

    /// <summary>
    /// 물건 편집을 끝냄.
    /// </summary>
    public virtual void EditComplete()
    {
        // Exactly one server action is sent: construction for a new building, a store-out for a
        // stored one, or a move/rotate request when position or rotation changed. An unchanged
        // placed building sends nothing.
        if (this.BuildingInfo.bIdx == 0)
        {
            this.StartConstruction();
        }
        else if (this.BuildingInfo.store == 1)
        {
            this.BuildingInfo.store = 0;
            BuildingController.Instance.AddMapBuilding(this.BuildingInfo.bIdx, this);
            Operation.BuildingStoreOut(this.BuildingInfo);
        }
        else if (this.OldPosX != this.X || this.OldPosY != this.Y || this.OldRotate != this.Rotate)
        {
            Operation.BuildingMoveAndRotate(this.BuildingInfo);
        }

        // Edit marks are cleared after the server action, whichever branch ran.
        foreach (MapTile p in this.Tiles)
        {
            p.EditBuilding = null;
        }

        // Only buildings with a configured door are tracked in the controller's not-blocked list,
        // which is updated from IsNotBlockedAround.
        if (this.CfgBuild.door > 0)
        {
            if (IsNotBlockedAround)
            {
                SingletoneObject<BuildingController>.Instance.BuildingsNotBlockedAround.Add(this);
            }
            else
            {
                SingletoneObject<BuildingController>.Instance.BuildingsNotBlockedAround.Remove(this);
            }
        }
    }
    #endregion

    #region UI에 표시되는 Item 관리

    /// <summary>
    /// 건물에 보관된 아이템이 필요한 UI표시할때 마다 UI에 표시 하는 함수
    /// </summary>
    /// <param name="iNo">I no.</param>
    public virtual void AddMapUIItem(int iNo)
    {
		// The item-list UI is shown (or fetched) for this building, and the item is appended with
		// a value of 0.
		MapUIItemList mapUIItemList = UIManager.Instance.ShowMapUI<MapUIItemList>(this, false, false);

		if (mapUIItemList != null)
		{
			mapUIItemList.AddItem(iNo, 0);
			// The button background and every item image are reset to opaque white.
			Image itemAddBtnBg = mapUIItemList.btItem.GetComponent<Image>();

			if (itemAddBtnBg != null)
				itemAddBtnBg.color = new Color(1f, 1f, 1f, 1f);

			foreach (var item in mapUIItemList.imgItems)
			{
				if (item != null)
                    item.color = new Color(1f, 1f, 1f, 1f);
			}
		}
    }

    /// <summary>
    /// Removes the map UIItem.
    /// </summary>
    /// <param name="product">Product.</param>
    public virtual void RemoveMapUIItem(Product product)
    {
        // Forwards the product's pNo as the item number.
        this.RemoveMapUIItem(product.pNo);
    }

    /// <summary>
    /// 건물에 보관된 아이템이 필요한 UI표시할때 마다 UI에 표시 하는 함수
    /// </summary>
    /// <param name="iNo">I no.</param>
    public virtual void RemoveMapUIItem(int iNo)
    {
        // GetMapUI only looks up an existing item list and does not open one, so nothing happens
        // when none is shown.
        MapUIItemList mapUIItemList = this.GetMapUI<MapUIItemList>();

        if (null != mapUIItemList)
        {
            mapUIItemList.RemoveItem(iNo);
        }
    }

    #endregion

    /// <summary>
    /// 건물에 속박되어 있지 않은 유저 찾기(건물 설치하려면 사람들 나가야함)
    /// </summary>
    public virtual void CheckFindConfinedObjectInBuilding()
    {
        int x, y;
        for (x = X; x < X + SizeX; x++)
        {
            for (y = Y; y < Y + SizeY; y++)
            {
				MapTile tile = MapManager.Instance.GetTile(x, y);
                int iNum = tile.TargetMoveObject.Count;
                // Each tile's move objects are copied into a list before the callbacks run, so
                // changes the callbacks make to the tile's list do not affect this loop.
                List<MapMoveObject> lUser = new List<MapMoveObject>();
                lUser = tile.TargetMoveObject.ToList();

                // Null entries in the copy are skipped.
                for (int i = 0; i < iNum; i++)
                {
                    if (null != lUser[i]) lUser[i].ObjectInBuildingTile();
                }
            }
        }
    }

    /// <summary>
    /// 건물에 속박되어 있은 유저 찾기(건물 멀어지면 유저 생김)
    /// </summary>
    public virtual void CheckFindLiberatedObjectInBuilding()
    {
        //건물위치 바뀔때마다 네스트영역 속박되어있는 몬스터 일단 빼둠
        for (int x = X; x < X + SizeX; x++)
        {
            for (int y = Y; y < Y + SizeY; y++)
            {
                // Tiles outside the map are skipped. Unlike the confined check above, this loop
                // walks the tile's live list.
                MapTile tile = MapManager.Instance.GetTile(x, y);

                if (tile == null)
                    continue;

                for (int i = 0; i < tile.TargetMoveObject.Count; i++)
                {
                    if (null != tile.TargetMoveObject[i]) tile.TargetMoveObject[i].ObjectOutBuildingTile();
                }


            }
        }
    }
    
    /// <summary>
    /// 건물 API 응답 처리
    /// </summary>
    public override void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        base.OnWebResponse(_apiKey, api);

        // Responses whose key differs from the pending purchase are ignored. apiKey is 0 when
        // nothing is pending.
        if (apiKey != _apiKey)
        {
            return;
        }

        if (api.OpCode != EOpCode.Building)
        {
            return;
        }

        // Both building sub keys 2 and 3 resolve through the same purchase handler.
        switch (api.SubKey)
        {
            case 2:
            case 3:
                this.ResBuildingBuy(api.Data);
                break;
        }
    }

    /// <summary>
    /// 건물 생성 응답.
    /// </summary>
    /// <param name="data">Data.</param>
    private void ResBuildingBuy(Dictionary<string, object> data)
    {
        // The server's index replaces the temporary 0, so later Sell, Save and edit calls use the
        // real bIdx.
        BuildingInfo.bIdx = System.Convert.ToInt64(data["bIdx"]);

        int rt = System.Convert.ToInt32(data["rt"]);
        // The local start time is moved to the server's rt, and et is shifted by the same
        // difference so the build duration is kept. For example, local rt 1000 with et 1060 and
        // server rt 1003 gives et 1063.
        int time = rt - BuildingInfo.rt;
        BuildingInfo.rt = rt;

        if (CfgBuild.b_time > 0)
        {
            BuildingInfo.et += time;

        }

        // The controller entry is moved from the negated apiKey to the real index.
        BuildingController.Instance.ChangeBuildingIndex(apiKey * -1, BuildingInfo.bIdx);

        // The key is cleared so repeated responses no longer match this building.
        apiKey = 0;

        UserManager.USER.buildings.Add(BuildingInfo);

        // The building is added to the user's list only now, and stops listening for responses.
        WebManager.RemoveListenerWebResponse(this);
    }
}
