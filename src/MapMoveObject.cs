/*
 * Moves a map object over the tile grid. It keeps a facing direction, shown by mirroring the Spine
 * skeleton's starting scale, plus a destination tile or building, a forward path, a return path
 * and a speed derived from a ratio. ForceMove and RefreshStandardTile place the object and keep it
 * registered in its current tile's TargetMoveObject list, and setting StandardTile here also
 * refreshes the render order from that tile. When the object stands on a building's tile,
 * ObjectInBuildingTile pushes it just past the building's outline and may start a repeating shake
 * registered with MapManager, which ObjectOutBuildingTile stops. Helper searches pick free
 * neighbouring tiles or build a short wander path, and a SnakeObjects chain lets each later object
 * trail the one before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 이동 가능한 오브젝트 설정
/// </summary>
public class MapMoveObject : MapObject
{
    // 타일 이동 거리
    protected const float TILE_CHANGE_DISTANCE = 0.5f;
	// 타일 중앙값 체크
    protected const float TILE_CENTER_DISTANCE = 0.05f;
	// 기본 스피드
    protected const float DEFAULT_SPEED = 0.13f;
	// 오브젝트간 기본 거리
	protected const float MINIMUM_DISTANCE_BETWEEN_OBJECTS = 1f;
	// Detail z-order 기본값
    protected const int DETAIL_Z_ORDER_VALUE = 100;

    /// <summary>
    /// True while ObjectShakingState has left the skeleton mirrored; each call flips it together
    /// with the scale.
    /// </summary>
    private bool m_bShakingState = false;

    // 기본 씬스케일
    protected Vector3 m_vecStartSpineObjectScale;

    #region Variables
    [SerializeField]
    private EDirection m_eDirection;

    /// <summary>
    /// A new value stores the previous one in OldDirection and sets the skeleton's local scale.
    /// BOTTOM keeps the starting scale and LEFT mirrors x, while TOP and RIGHT depend on
    /// m_bUseBackAnimationState: with it true, TOP keeps the start scale and RIGHT mirrors, and
    /// with it false the two swap.
    /// </summary>
    public EDirection Direction
    {
        get
        {
            return m_eDirection;
        }
        set
        {
            // Returning early on an unchanged value keeps OldDirection holding the last real
            // change instead of the current direction.
            if (Direction == value)
            {
                return;
            }

            // OldDirection must be read from Direction before m_eDirection is overwritten, or both
            // would hold the new value.
            OldDirection = Direction;
            m_eDirection = value;

            // With a start scale of (1, 1, 1) and m_bUseBackAnimationState true, TOP gives (1, 1,
            // 1) and RIGHT gives (-1, 1, 1); only x is ever negated here.
            switch (Direction)
            {
                case EDirection.TOP:

                    if (m_bUseBackAnimationState)
                        skeletonAnimation.transform.localScale = this.m_vecStartSpineObjectScale;
                    else
                        skeletonAnimation.transform.localScale = new Vector3(m_vecStartSpineObjectScale.x * -1f, m_vecStartSpineObjectScale.y, m_vecStartSpineObjectScale.z);
                    break;

                case EDirection.RIGHT:

                    if (m_bUseBackAnimationState)
                        skeletonAnimation.transform.localScale = new Vector3(m_vecStartSpineObjectScale.x * -1f, m_vecStartSpineObjectScale.y, m_vecStartSpineObjectScale.z);
                    else
                        skeletonAnimation.transform.localScale = this.m_vecStartSpineObjectScale;
                    break;

                case EDirection.BOTTOM:

                    skeletonAnimation.transform.localScale = this.m_vecStartSpineObjectScale;
                    break;

                case EDirection.LEFT:
                    skeletonAnimation.transform.localScale = new Vector3(m_vecStartSpineObjectScale.x * -1f, m_vecStartSpineObjectScale.y, m_vecStartSpineObjectScale.z);
                    break;
            }
        }
    }

    [SerializeField]
    private EDirection m_eOldDirection;

    /// <summary>
    /// Written by the Direction setter just before each real change, and also settable from
    /// outside.
    /// </summary>
    public EDirection OldDirection
    {
        get
        {
            return m_eOldDirection;
        }
        set
        {
            m_eOldDirection = value;
        }
    }

    [HeaderAttribute("[Destination]")]
    [SerializeField]
    protected MapTile destinationTile;

    [SerializeField]
    private MapBuilding m_oldDestinationBuilding;

    protected MapBuilding OldDestinationBuilding
    {
        get { return m_oldDestinationBuilding; }
        set { m_oldDestinationBuilding = value; }
    }

    private MapBuilding m_destinationBuilding;

    /// <summary>
    /// As with Direction, a real change first moves the old building into OldDestinationBuilding,
    /// so ClearDestination leaves the last target there; assigning the same building again changes
    /// nothing.
    /// </summary>
    protected MapBuilding destinationBuilding
    {
        get
        {
            return m_destinationBuilding;
        }
        set
        {
            if(destinationBuilding == value)
            {
                return;
            }

            OldDestinationBuilding = destinationBuilding;
            m_destinationBuilding = value;
        }
    }

    protected bool m_bDestinationArrivalState;

    /// <summary>
    /// True when either a destination tile or a destination building is set; SetReturnPath sets
    /// only one of the two.
    /// </summary>
    public bool IsDestination
    {
        get { return null != destinationTile || null != destinationBuilding; }
    }

    [HeaderAttribute("[Move]")]
    [SerializeField]
    private MapTile m_moveTile;
    [SerializeField]
    private Vector3 m_movePoint;

    // 다음 이동 위치
    public MapTile MoveTile
    {
        get { return m_moveTile; }
        set { m_moveTile = value; }
    }

    // 다음 이동 위치
    public Vector3 MovePoint
    {
        get { return m_movePoint; }
        set { m_movePoint = value; }
    }

    /// <summary>
    /// Init drops every subscriber of both events, and SetReturnPath appends the return-path
    /// subscribers to movePathEvent before nulling moveReturnPathEvent.
    /// </summary>
    public System.Action movePathEvent;
    public System.Action moveReturnPathEvent;

    protected List<MapBuilding> ignoreMapBuidlings = new List<MapBuilding>();
    protected List<MapTile> movePath = new List<MapTile>();
    protected List<MapTile> moveReturnPath = new List<MapTile>();
    protected List<Vector3> movePointPath = new List<Vector3>();

    /// <summary>
    /// OnAwake sets saunterInitCount with the integer Random.Range, whose upper bound is exclusive,
    /// so it lies from 5 to 9.
    /// </summary>
    protected int saunterInitCount;
    protected int saunterCount;
    protected int pathFindFailCount;

    // 애니메이션 백에어 사용 여부
    protected bool m_bUseBackAnimationState = true;
    #endregion

    // 스피드
    [SerializeField]
    protected float moveSpeed;

    // 기본 스피드
    [SerializeField]
    protected float initSpeedRatio;

    // 현재 스피트
    [SerializeField]
    protected float speedRatio;

    /// <summary>
    /// The getter returns the ratio, not the move speed; the setter stores the ratio and sets
    /// moveSpeed to DEFAULT_SPEED times it, so a ratio of 1.5 gives 0.13 × 1.5 = 0.195.
    /// </summary>
    public float Speed
    {
        get { return this.speedRatio; }
        set
        {
            // The first value set while initSpeedRatio is still zero is kept as the initial ratio;
            // later sets leave it alone, and InitSpeed zeroes it to force a new capture.
            if(this.initSpeedRatio == 0f)
            {
                this.initSpeedRatio = Convert.ToSingle(value);
            }
                
            this.speedRatio = Convert.ToSingle(value);
            this.moveSpeed = DEFAULT_SPEED * Convert.ToSingle(value);
        }
    }

    // 이동 가능 건물
    public MapPublicBuilding publicBuilding = null;

    // 사용 가능 건물
    protected bool usablePublicBuilding = false;

    /// <summary>
    /// Index 0 leads; the three SnakeObject methods treat element i as following element i - 1, so
    /// the order of AddSnakeObject calls defines the chain.
    /// </summary>
    public List<MapObject> SnakeObjects = new List<MapObject>(); 

    public bool IsInUsePublicBuilding {
        get;
        set;
    }

    /// <summary>
    /// ObjectInBuildingTile and ObjectOutBuildingTile start and stop the shake only while this is
    /// false.
    /// </summary>
    public virtual bool IsActionLoopState
    {
        get;
        set;
    }

    protected bool isRareEgg = false;

    public Transform trSelectDragonEffect;

    /// <summary>
    /// 배틀 타일로 길찾기할때 예외 해줄 건물을 찾아 따라 가주는 함수
    /// </summary>
    /// <param name="listNonTargetBuildingTile"></param>
    /// <param name="TargetStandardTile"></param>
    /// <param name="listTargetOutlines"></param>
    /// <param name="listTargetEdges"></param>
    private void GetNonTargetBuildingOutLines(List<MapTile> listNonTargetBuildingTile, MapTile TargetStandardTile, ref List<Vector2> listTargetOutlines, ref List<Vector2> listTargetEdges)
    {
        // For each non-null tile, it takes the quadrant of that tile relative to
        // TargetStandardTile and appends the matching entry of the building's OutLines and
        // NearEdges to both lists: 0 for x ≥ 0 and y ≥ 0, 1 for x ≥ 0 and y ≤ 0, 2 for x ≤ 0 and y
        // ≤ 0, 3 for x ≤ 0 and y ≥ 0. A zero component takes the first matching branch, so an
        // offset of (0, -1) gives index 1. A null reference tile falls back to StandardTile.
        if (null == TargetStandardTile)
        {
            TargetStandardTile = StandardTile;
        }

        // The building always comes from this object's own StandardTile, whichever tile is the
        // reference point, so that tile must have a TargetBuilding.
        MapBuilding targetBuilding = StandardTile.TargetBuilding;

        for (int i = 0; i < listNonTargetBuildingTile.Count; i++)
        {
            if (listNonTargetBuildingTile[i] == null)
            {
                continue;
            }

            // Assigning the Vector3 difference to a Vector2 drops z, so only the map-plane offset
            // decides the quadrant.
            Vector2 vecDir = listNonTargetBuildingTile[i].transform.position - TargetStandardTile.transform.position;

            if (vecDir.x >= 0 && vecDir.y >= 0)
            {

                listTargetOutlines.Add(targetBuilding.OutLines[0]);
                listTargetEdges.Add(targetBuilding.NearEdges[0]);
            }
            else if (vecDir.x >= 0 && vecDir.y <= 0)
            {
                listTargetOutlines.Add(targetBuilding.OutLines[1]);
                listTargetEdges.Add(targetBuilding.NearEdges[1]);

            }
            else if (vecDir.x <= 0 && vecDir.y <= 0)
            {

                listTargetOutlines.Add(targetBuilding.OutLines[2]);
                listTargetEdges.Add(targetBuilding.NearEdges[2]);

            }
            else if (vecDir.x <= 0 && vecDir.y >= 0)
            {
                listTargetOutlines.Add(targetBuilding.OutLines[3]);
                listTargetEdges.Add(targetBuilding.NearEdges[3]);
            }
        }
    }


    #region Battle

    // 배틀 무브 용으로 바꼇을때 야간 보는 애니가 있을 경우
    public string SpecialAnimationName
    { get; set; }
    #endregion

    /// <summary>
    /// X and Y follow StandardTile's grid coordinates, read 0 when there is no tile, and ignore
    /// assignment.
    /// </summary>
    public override int X
    {
        get
        {
            return (null != StandardTile) ? StandardTile.X : 0;
        }

        set
        {
        }
    }

    public override int Y
    {
        get
        {
            return (null != StandardTile) ? StandardTile.Y : 0;
        }

        set
        {
        }
    }

    /// <summary>
    /// After the base assignment, a non-null tile immediately recomputes the render order, so
    /// setting StandardTile is enough to keep sorting current.
    /// </summary>
    public override MapTile StandardTile
    {
        get
        {
            return base.StandardTile;
        }

        set
        {
            base.StandardTile = value;

			if (null != value)
			{
				RefreshRenderOrder();
			}
        }
    }

    /// <summary>
    /// The order lives on the skeleton's mesh renderer, so it sorts only that renderer.
    /// </summary>
    public override int RenderOrder
    {
        get
        {
            return skeletonAnimation.meshRenderer.sortingOrder;
        }
        set
        {
            skeletonAnimation.meshRenderer.sortingOrder = value;
        }
    }

    /// <summary>
    /// Resets the resource scale, removes all path-event subscribers and clears the destination
    /// tile and building; the path lists themselves are left as they are.
    /// </summary>
    public override void Init()
    {
        base.Init();
        
        trResource.localScale = Vector3.one;

        movePathEvent = null;
        moveReturnPathEvent = null;

        ClearDestination();
    }

    /// <summary>
    /// Off a building, the base order is raised by 80 minus the object's vertical distance from its
    /// tile's centre in hundredths, rounded by Convert.ToInt32; standing 0.41 above the tile adds
    /// 80 - 41 = 39. On a building tile, the object sorts one above the building, and the skeleton
    /// and collider are pushed back in local z by 0.1 per step of difference between the building's
    /// and the tile's X + Y. For example, a building at (10, 10) and a tile at (12, 11) give |20 -
    /// 23| × 0.1 = 0.3.
    /// </summary>
    public override void RefreshRenderOrder()
    {
        float diffY = 0f;

        if (null == StandardTile.TargetBuilding)
        {
            base.RefreshRenderOrder();

            diffY = Mathf.Abs(this.transform.position.y - StandardTile.transform.position.y);

            int zOrderValue = 80;
			RenderOrder += (zOrderValue - Convert.ToInt32(diffY * 100));
        }
        else
        {
            RenderOrder = StandardTile.TargetBuilding.RenderOrder + 1;

			// 튜토리얼 파일 닫으면 오브젝트 삭제되어 null 에러발생
			if (null == StandardTile.TargetBuilding || null == StandardTile.TargetBuilding.BuildingInfo)
				return;

            diffY = Mathf.Abs((StandardTile.TargetBuilding.X + StandardTile.TargetBuilding.Y) - (StandardTile.X + StandardTile.Y)) * 0.1f;

            skeletonAnimation.transform.localPosition = new Vector3(skeletonAnimation.transform.localPosition.x, skeletonAnimation.transform.localPosition.y, diffY);
            boxCollider.transform.localPosition = new Vector3(boxCollider.transform.localPosition.x, boxCollider.transform.localPosition.y, diffY);
        }
    }

    // 길 찾기 유효한가
    public bool IsInvaildPath
    {
        get
        {
            // True means the path cannot be used. That is the case when there is no standing tile,
            // the tile is blocked, the path is empty, or any tile on the path is not movable. Only
            // a fully movable, non-empty path yields false.
            if(null == StandardTile || false == StandardTile.IsMovable || movePath.Count == 0)
            {
                return true;
            }

            for (int nIndex = 0; nIndex < movePath.Count; nIndex++)
            {
                if (false == movePath[nIndex].IsMovable)
                {
                    return true;
                } 
            }

            return false;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // This starting scale is the base that Direction and ObjectShakingState mirror, so it must
        // be captured before either runs.
        m_vecStartSpineObjectScale = skeletonAnimation.transform.localScale;

        if (null == boxCollider)
        {
            // Passing true lets the search include inactive children.
            boxCollider = gameObject.GetComponentInChildren<BoxCollider2D>(true);
        }

        saunterInitCount = UnityEngine.Random.Range(5, 10);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnObjectEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnObjectDisable();
    }

    protected virtual void OnObjectEnable()
    {
    }
    
	/// <summary>
	/// Stops every coroutine started by this component whenever it is disabled.
	/// </summary>
	protected virtual void OnObjectDisable()
    {
        base.StopAllCoroutines();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Each call flips between the mirrored and the starting scale. ObjectInBuildingTile runs it by
    /// name through InvokeRepeating every 0.2 seconds, so the method name must match that string.
    /// Direction is not updated, so the scale can disagree with it until the next direction change.
    /// </summary>
    public virtual void ObjectShakingState()
    {
		if(false == m_bShakingState)
        {
            m_bShakingState = true;
            skeletonAnimation.transform.localScale = new Vector3(m_vecStartSpineObjectScale.x * -1f, m_vecStartSpineObjectScale.y, m_vecStartSpineObjectScale.z);
        }
		else
        {
            m_bShakingState = false;
            skeletonAnimation.transform.localScale = m_vecStartSpineObjectScale;
        }
	}

    // 사용 건물 타일에 들어왔을 때
    public virtual void ObjectInBuildingTile()
    {
        // Assumes StandardTile belongs to a building. With a free neighbour tile, the object moves
        // just past the outline on the sides facing those neighbours. With none, it goes through
        // the building's nearest outer tile, or, if the building has no outer tiles, straight to
        // the nearest outline point.
        MapBuilding targetBuilding = StandardTile.TargetBuilding;

        List<MapTile> listNearTile = new List<MapTile>();
        List<MapTile> listNearTiletemp = new List<MapTile>();

        listNearTiletemp = StandardTile.NearTiles;

        for (int i = 0; i < listNearTiletemp.Count; i++)
        {
            if (listNearTiletemp[i].IsMovable)
            {
                listNearTile.Add(listNearTiletemp[i]);
            }
        }

        // 주변에 빈타일 없는 경우 건물 주변 Edge글 찾는다
        if (listNearTile.Count == 0)
        {

            List<MapTile> listBuildingEdge = targetBuilding.NearOuterTiles;

            // With no outer tiles, the object is pushed directly to the closest point on the
            // building's outline.
            if (listBuildingEdge.Count == 0 || listBuildingEdge == null)
            {
                Vector2 ShortestPoint = targetBuilding.ShortestDistancePointFindForOutLine(transform.position);

                Vector2 dir = new Vector2(ShortestPoint.x - transform.position.x, ShortestPoint.y - transform.position.y);

                Vector2 FinalDir = dir.normalized;

                // Stepping 0.01 further along the direction of travel lands the object just beyond
                // the outline point rather than on it; a point at (2, 1) reached from (2, 0)
                // becomes (2, 1.01).
                ShortestPoint += FinalDir * 0.01f;


                ForceMove(new Vector3(ShortestPoint.x , ShortestPoint.y  , transform.position.z), true);

                // If the push still leaves the object on a building tile, it starts shaking every
                // 0.2 seconds and registers in MapManager's ltObjectCancleState;
                // ObjectOutBuildingTile undoes both.
                if (false == IsActionLoopState && null != StandardTile.TargetBuilding)
                {
                    InvokeRepeating("ObjectShakingState", 0f, 0.2f);
                    SingletoneObject<MapManager>.Instance.ltObjectCancleState.Add(this);
                }
            }
            else
            {
                // Finds the outer tile whose standing point is nearest the object; that point is
                // the tile centre raised by 0.41, as ForceMove(MapTile) uses. Because the search
                // starts at 100, index 0 is kept if every distance is 100 or more.
                float fMinDistance = 100f;
                int nMinDistanceIndex = 0;
                for (int i = 0; i < listBuildingEdge.Count; i++)
                {
                    Vector3 targetEagePoint = new Vector3(listBuildingEdge[i].transform.position.x, listBuildingEdge[i].transform.position.y + 0.41f, transform.position.z);
                    float CompareDistance = Vector2.Distance(targetEagePoint, transform.position);

                    if (CompareDistance < fMinDistance)
                    {
                        fMinDistance = CompareDistance;
                        nMinDistanceIndex = i;
                    }
                }

                listNearTiletemp.Clear();

                listNearTiletemp = listBuildingEdge[nMinDistanceIndex].NearTiles.ToList<MapTile>();
                listNearTile.Clear();
                for (int i = 0; i < listNearTiletemp.Count; i++)
                {
                    if (listNearTiletemp[i].IsMovable)
                    {
                        listNearTile.Add(listNearTiletemp[i]);
                    }
                }

                List<Vector2> listTargetOutlines = new List<Vector2>();
                List<Vector2> listTargetEdges = new List<Vector2>();
                GetNonTargetBuildingOutLines(listNearTile, listBuildingEdge[nMinDistanceIndex], ref listTargetOutlines, ref listTargetEdges);

                // Without any outline sides, the method ends here, before the object has been
                // moved at all.
                if (null == listTargetOutlines || listTargetOutlines.Count == 0)
                    return;
                
                // The object is placed on the chosen outer tile first, so the nearest outline
                // point below is measured from there.
                ForceMove(new Vector3(listBuildingEdge[nMinDistanceIndex].transform.position.x, listBuildingEdge[nMinDistanceIndex].transform.position.y + 0.41f, transform.position.z), true);

                Vector2 ShortestPoint = targetBuilding.ShortestDistancePointFindForOutLine(transform.position, listTargetOutlines, listTargetEdges);

                Vector2 dir = new Vector2(ShortestPoint.x - transform.position.x, ShortestPoint.y - transform.position.y);

                Vector2 FinalDir = dir.normalized;

                ShortestPoint += FinalDir * 0.01f;


                ForceMove(new Vector3(ShortestPoint.x, ShortestPoint.y, transform.position.z), true);

            }
        }
        // 주변에 빈타일 있는 경우
        else
        {
            // Only the outline sides facing free neighbours are searched, so the object leaves
            // toward open ground.
            List<Vector2> listTargetOutlines = new List<Vector2>();
            List<Vector2> listTargetEdges = new List<Vector2>();
            GetNonTargetBuildingOutLines(listNearTile, StandardTile, ref listTargetOutlines, ref listTargetEdges);

            if (null == listTargetOutlines || listTargetOutlines.Count == 0)
                return;

            Vector2 ShortestPoint = targetBuilding.ShortestDistancePointFindForOutLine(transform.position, listTargetOutlines, listTargetEdges);

            Vector2 dir = new Vector2(ShortestPoint.x - transform.position.x, ShortestPoint.y - transform.position.y);

            Vector2 FinalDir = dir.normalized;

            ShortestPoint += FinalDir * 0.01f;

            ForceMove(new Vector3(ShortestPoint.x, ShortestPoint.y, transform.position.z), true);
		}
    }

    // 사용 건물 타일에 나갔을 때
    public virtual void ObjectOutBuildingTile()
    {
        // Stopping is gated on the same IsActionLoopState check that starting uses; List.Remove
        // just returns false when the object was never added.
        if (false == IsActionLoopState)
        {
            CancelInvoke("ObjectShakingState");

            SingletoneObject<MapManager>.Instance.ltObjectCancleState.Remove(this);
        }
    }

    public override void SetCollider()
    {
        base.SetCollider();

        // The collider is the mesh bounds scaled by 1.2 and shifted up by half its height, so its
        // bottom edge sits at the object's origin; bounds of 2 × 3 give a size of 2.4 × 3.6 and an
        // offset y of 1.8.
        boxCollider.size = new Vector2(skeletonAnimation.meshRenderer.bounds.size.x, skeletonAnimation.meshRenderer.bounds.size.y) * 1.2f;
        boxCollider.offset = new Vector2(0, boxCollider.size.y * 0.5f);
    }

    protected bool IsMovableNearTile()
    {
        // True as soon as one non-null neighbour is movable; a tile with no neighbours gives
        // false.
        for (int nIndex = 0; nIndex < StandardTile.NearTiles.Count; nIndex++)
        {
            if (null != StandardTile.NearTiles[nIndex] && StandardTile.NearTiles[nIndex].IsMovable)
            {
                return true;
            }
        }

        return false;
    }

    public void ObjectDirection()
    {
        // The four checks are independent, so a later one overrides an earlier one and the X
        // comparisons win over the Y ones. A step from (3, 3) to (4, 4) first sets TOP, then ends
        // as RIGHT with walk_b. Equal tiles change nothing.
        if (StandardTile.Y < MoveTile.Y)
        {
            skeletonAnimation.PlayAnimation("walk_b", true);
            Direction = EDirection.TOP;
        }

        if (StandardTile.Y > MoveTile.Y)
        {
            skeletonAnimation.PlayAnimation("walk_f", true);
            Direction = EDirection.BOTTOM;
        }

        if (StandardTile.X > MoveTile.X)
        {
            skeletonAnimation.PlayAnimation("walk_f", true);
            Direction = EDirection.LEFT;
        }

        if (StandardTile.X < MoveTile.X)
        {
            skeletonAnimation.PlayAnimation("walk_b", true);
            Direction = EDirection.RIGHT;
        }
    }

    public void ObjectDirection(Vector3 FirstPos, Vector3 SecondPos, Transform vecTargetPos = null)
    {
        // Faces along the vector from FirstPos to SecondPos.
        ObjectDirection(SecondPos - FirstPos, vecTargetPos);
    }

    public void ObjectDirection(Vector2 vecPos, Transform trTargetPos = null)
    {
        // Diagonals map by quadrant: (-, +) TOP, (+, +) RIGHT, (+, -) BOTTOM, (-, -) LEFT. A zero
        // vector changes nothing.
        if (vecPos.x < 0f && vecPos.y > 0)
        {
            Direction = EDirection.TOP;
        }
        else if (vecPos.x > 0f && vecPos.y > 0)
        {
            Direction = EDirection.RIGHT;
        }
        else if (vecPos.x > 0f && vecPos.y < 0)
        {
            Direction = EDirection.BOTTOM;
        }
        else if (vecPos.x < 0f && vecPos.y < 0)
        {
            Direction = EDirection.LEFT;
        }
        else if(vecPos.x == 0f && vecPos.y != 0)
        {
            // On an axis, a given target transform decides instead, using the vector from this
            // object's local position to the target's world position. That call passes no
            // transform, so the recursion goes one level at most. Without a target, +y faces RIGHT
            // and -y faces LEFT.
            if(null != trTargetPos)
            {
                ObjectDirection(trTargetPos.position - transform.localPosition);
            }
            else if (vecPos.y > 0)
            {
                Direction = EDirection.RIGHT;
            }
            else
            {
                Direction = EDirection.LEFT;
            }
            
        }
        else if (vecPos.y == 0f && vecPos.x != 0)
        {
            // Likewise for the x axis without a target: +x faces BOTTOM and -x faces LEFT.
            if (null != trTargetPos)
            {
                ObjectDirection(trTargetPos.position - transform.localPosition);
            }
            else if (vecPos.x > 0f)
            {
                Direction = EDirection.BOTTOM;
            }
            else
            {
                Direction = EDirection.LEFT;
            }
        }
    }

    protected void RefreshStandardTile(Vector3 mapTilePos)
    {
        RefreshStandardTile(SingletoneObject<MapManager>.Instance.GetTilePos(mapTilePos));
    }

    /// <summary>
    /// Moves this object's entry from the old tile's TargetMoveObject to the new one, so both tiles
    /// must be non-null. When the new tile has no building, the object's own local z is reset to 0.
    /// </summary>
    protected void RefreshStandardTile(MapTile mapTile)
    {
        if (StandardTile != mapTile)
        {
            StandardTile.TargetMoveObject.Remove(this);
            StandardTile = mapTile;
            StandardTile.TargetMoveObject.Add(this);

            if (null == StandardTile.TargetBuilding)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
            }
        }
    }

    protected virtual void ObjectMoveTile()
    {
    }

    // 이동 중인 상황에서 마우스 클릭 등에 의해 이동 중인 위치가 유동적으로 변할때 
    protected virtual void ObjectMovePoint()
    {
    }

    // 돌아갈 곳 
    protected virtual void SetReturnPath()
    {
        // The last return tile becomes the destination, so the return path must not be empty. A
        // FULL_MOVABLE end tile means the target is that tile's building, and the destination tile
        // is cleared. movePath then becomes a new list of the return tiles, return listeners join
        // movePathEvent, and the return path is emptied.
        this.destinationTile = moveReturnPath[moveReturnPath.Count - 1];

        if (this.destinationTile.EState == ETileState.FULL_MOVABLE)
        {
            destinationBuilding = this.destinationTile.TargetBuilding;

            this.destinationTile = null;
        }

        movePath = new List<MapTile>(moveReturnPath);
        movePathEvent += moveReturnPathEvent;
        moveReturnPathEvent = null;

        moveReturnPath.Clear();
    }

    // 전투 몬스터 속도 초기화
    protected void InitSpeed(float fMin = 1.0f, float fMax = 2.0f)
    {
        // Zeroing initSpeedRatio lets the Speed setter record the new random value as the initial
        // ratio. The float Random.Range includes both ends, so the defaults give a move speed from
        // 0.13 to 0.26.
        this.initSpeedRatio = 0;
        this.Speed = UnityEngine.Random.Range(fMin, fMax);
    }

    public MapTile CheckUseNearMovalbeTile()
    {
        // Candidates are neighbours that are movable or movable battle tiles and hold no
        // TargetBattleMoveObject. One is picked at random, or null is returned when none qualify.
        List<MapTile> listTempCollection = new List<MapTile>();

        foreach (var item in StandardTile.NearTiles)
        {
            if (false == item.IsMovable && false == item.IsMovalbeBattleTile)
            {
                continue;
            }

            if (null != item.TargetBattleMoveObject)
            {
                continue;
            }

            listTempCollection.Add(item);
        }

        if (listTempCollection.Count == 0)
            return null;

        return listTempCollection[UnityEngine.Random.Range(0, listTempCollection.Count)];
    }

    public int CheckUseNearMovalbeTileInBattle()
    {
        // Counts the same neighbours that CheckUseNearMovalbeTile chooses from.
        int nTempCollection = 0;

        foreach (var item in StandardTile.NearTiles)
        {
            if (false == item.IsMovable && false == item.IsMovalbeBattleTile)
            {
                continue;
            }

            if (null != item.TargetBattleMoveObject)
            {
                continue;
            }

            nTempCollection++;
        }

        return nTempCollection;
    }

    private bool CheckRemoveNearTile( MapTile mapTile, MapTile TempTile)
    {
        // True means the tile is dropped: it is null, it is the reference tile itself, or it is
        // not movable.
        if (null == mapTile)
        {
            return true;
        }

        if (mapTile == TempTile || false == mapTile.IsMovable)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Builds a wander path of up to iCount tiles, not counting the starting tile. Each step takes
    /// the movable neighbours of the current tile, scores each by how many movable neighbours it
    /// has besides the current tile, and keeps those with the top score; neighbours scoring 3, 3
    /// and 1 leave the first two. These are tried in the order given by CommonHelper.RandomShuffle.
    /// The first one not yet in the path is added, and the walk continues from the last tile tried.
    /// A step with no candidates ends the path early.
    /// </summary>
    protected List<MapTile> MakePathMoveTile( int iCount)
    {
        MapTile TempStandardTile = StandardTile;

        List<MapTile> listResult = new List<MapTile>();
        List<int> listCountCollection = new List<int>();

        List<MapTile> TempListCollection = null;
        List<MapTile> SecondTempListCollection = null;

        for (int i = 0; i < iCount; i++)
        {

            TempListCollection = TempStandardTile.NearTiles.ToList<MapTile>();

            if (null == TempListCollection || TempListCollection.Count == 0)
            {
                return listResult;
            }

            TempListCollection.RemoveAll(item => CheckRemoveNearTile(item, TempStandardTile));

            listCountCollection.Clear();

            for (int j = 0; j < TempListCollection.Count; j++)
            {
                SecondTempListCollection = TempListCollection[j].NearTiles.ToList<MapTile>();

                if (null == SecondTempListCollection || SecondTempListCollection.Count == 0)
                {
                    return listResult;
                }

                SecondTempListCollection.RemoveAll(item => CheckRemoveNearTile(item, TempStandardTile));

                listCountCollection.Add(SecondTempListCollection.Count);
            }

            int iMax = 0;
            // iMax starts at 0, which no count can be below, so it ends as the largest count.
            listCountCollection.ForEach(item =>
            {
                if (item > iMax)
                {
                    iMax = item;
                }
            });

            List<int> listMaxIndexCollection = new List<int>();

            for (int j = 0; j < listCountCollection.Count; j++)
            {
                if (listCountCollection[j] == iMax)
                {
                    listMaxIndexCollection.Add(j);
                }
            }

            if (null == listMaxIndexCollection || listMaxIndexCollection.Count == 0)
            {
                return listResult;
            }

            List<int> listRandom = CommonHelper.RandomShuffle(0, listMaxIndexCollection.Count);

            for (int j = 0; j < listRandom.Count; j++)
            {
                TempStandardTile = TempListCollection[listMaxIndexCollection[listRandom[j]]];

                if (null == TempStandardTile)
                {
                    return listResult;
                }

                if (null == listResult.Find(item => item == TempStandardTile))
                {
                    listResult.Add(TempStandardTile);
                    break;
                }
            }
        }

        return listResult;
    }

    // 주변 타일 중 이동 가능한 타일 찾기
    public MapTile MoveNearTile(MapTile mapTile, int iFindcount = 5)
    {
        // Returns the first movable tile from MapManager.GetNearTiles. Failing that, it hops to a
        // random neighbour and searches again, up to iFindcount further hops (five by default),
        // before falling back to MapManager.PeekRandomMovableTile.
        MapTile result = null;
        List<MapTile> nearTiles = SingletoneObject<MapManager>.Instance.GetNearTiles(mapTile);

        for (int i = 0; i < nearTiles.Count; i++)
        {
            if (nearTiles[i].IsMovable)
            {
                result = nearTiles[i];
                break;
            }
        }

        if (null == result)
        {
            result = nearTiles[UnityEngine.Random.Range(0, nearTiles.Count)];

            if (null != result)
            {
                if(iFindcount > 0)
                {
                    result = MoveNearTile(result, --iFindcount);
                }
                else
                {
                    result = SingletoneObject<MapManager>.Instance.PeekRandomMovableTile;
                }
            }
            else
            {
                result = SingletoneObject<MapManager>.Instance.PeekRandomMovableTile;
            }
        }

        return result;
    }

    public MapTile MoveNearTile(MapBuilding mapBuilding)
    {
        MapTile result = null;
        List<MapTile> edgeTiles = null;

        if (null != mapBuilding)
        {
            // Edge tiles are requested with the building's origin moved back one tile in X and Y
            // and its size grown by one, and the first movable one wins.
            edgeTiles = SingletoneObject<MapManager>.Instance.GetEdgeTiles(mapBuilding.X - 1, mapBuilding.Y - 1, mapBuilding.SizeX + 1, mapBuilding.SizeY + 1);

            for (int i = 0; i < edgeTiles.Count; i++)
            {
                if (edgeTiles[i].IsMovable)
                {
                    result = edgeTiles[i];
                    break;
                }
            }
        }

        // Failing that, a random edge tile seeds the neighbour search above; with no building, the
        // result is MapManager.PeekRandomMovableTile.
        if (null == result)
        {
            if(null != edgeTiles)
                result = edgeTiles[UnityEngine.Random.Range(0, edgeTiles.Count)];

            if (null != result)
            {
                result = MoveNearTile(result);
            }
            else
            {
               result = SingletoneObject<MapManager>.Instance.PeekRandomMovableTile;

            }
        }

        return result;
    }

    public void ForceMove(MapObject CurObject, bool bMoveTilePos = true)
    {
        // Moves onto the other object's standing tile through the MapTile overload.
        MapTile eMapTile = CurObject.StandardTile;

        ForceMove(eMapTile, bMoveTilePos);

    }
    
    public void ForceMove(Vector3 vecPos, bool bMoveTilePos = true)
    {

        // The position is used as given, z included, and the tile under it comes from
        // MapManager.GetTilePos; setting StandardTile refreshes the render order when that tile is
        // non-null.
        this.transform.position = vecPos;

        if (null != StandardTile)
        {
            StandardTile.TargetMoveObject.Remove(this);
        }

        if (null != SingletoneObject<MapManager>.Instance)
        {
            StandardTile = SingletoneObject<MapManager>.Instance.GetTilePos(vecPos);
        }

        // With bMoveTilePos false, the object leaves its old tile's TargetMoveObject but joins no
        // other tile's list.
        if (true == bMoveTilePos)
            StandardTile.TargetMoveObject.Add(this);
    }


    public void ForceMove(MapTile TilePos, bool bMoveTilePos = true)
    {

        // Stands at the tile centre raised by 0.41 and keeps the current z; ObjectInBuildingTile
        // measures against the same standing point.
        transform.position = new Vector3(TilePos.transform.position.x, TilePos.transform.position.y + 0.41f, transform.position.z);

        if (null != StandardTile)
        {
            StandardTile.TargetMoveObject.Remove(this);
        }

        StandardTile = TilePos;

        if (true == bMoveTilePos)
            StandardTile.TargetMoveObject.Add(this);

        RefreshRenderOrder();
    }

    protected virtual void ClearDestination()
    {
        // Clearing destinationBuilding through its property leaves the previous building in
        // OldDestinationBuilding.
        destinationTile = null;
        destinationBuilding = null;
    }

    protected void ClearMovePath()
    {
        if (null != movePath && 0 < movePath.Count)
        {
            movePath.Clear();
        }
    }

    protected void ClearMoveReturnPath()
    {
        if (null != moveReturnPath && 0 < moveReturnPath.Count)
        {
            moveReturnPath.Clear();
        }
    }

    protected void ClearAllData()
    {
        // Clears the destination first, then the forward and return paths; the path lists are
        // emptied rather than replaced.
        ClearDestination();
        ClearMovePath();
        ClearMoveReturnPath();
    }

    public void AddSnakeObject(MapObject newObject)
    {
        SnakeObjects.Add(newObject);
    }

    public void ClearSnakeObject()
    {
        SnakeObjects.Clear();
    }

    /// <summary>
    /// Each follower moves toward the one before it and turns toward that one's rotation. Its
    /// target y is replaced by the leader's y, so the whole chain moves toward the leader's height.
    /// </summary>
    public void SnakeObjectMove()
    {
        var gap = 0f;
        Transform prev, curr;
        var speed = this.Speed;
        for (int i = 1; i < SnakeObjects.Count; i++)
        {
            prev = SnakeObjects[i - 1].transform;
            curr = SnakeObjects[i].transform;

            gap = Vector3.Distance(prev.position, curr.position);

            var prevPos = prev.position;
            prevPos.y = SnakeObjects[0].transform.position.y;

            // The step is deltaTime × gap / MINIMUM_DISTANCE_BETWEEN_OBJECTS × Speed, capped at
            // 0.5, so distant followers close in faster; 0.016 s, a gap of 2 and a speed of 1.5
            // give t = 0.048.
            var t = Time.deltaTime * gap / MINIMUM_DISTANCE_BETWEEN_OBJECTS * speed;
            if (t > 0.5f) t = 0.5f;
            curr.position = Vector3.Slerp(curr.position, prevPos, t);
            curr.rotation = Quaternion.Slerp(curr.rotation, prev.rotation, t);

        }

    }

    /// <summary>
    /// Gives each follower a local z from its tile X and its own local y, using this object's SizeX
    /// and SizeY. It then nudges the value by 1% depending on whether the follower sits lower than
    /// the one before it.
    /// </summary>
    public void SnakeObjectRenderOrder()
    {
        MapObject prev = null;
        MapObject curr = null;

        for (int i = 1; i < SnakeObjects.Count; i++)
        {
            prev = SnakeObjects[i - 1];
            curr = SnakeObjects[i];

            var __detailzOrder = 80;
            var _maxXorYsize = (SizeX > SizeY ? SizeX : SizeY);
            var _base = _maxXorYsize * __detailzOrder;
            // z = -0.001 × (80 × 80 - ((X + SizeX - 1) × 80 + (y + SizeY - 1) × 80) + max(SizeX,
            // SizeY) × 80). With sizes of 1, X 10 and y 2, that is -0.001 × (6400 - 960 + 80) =
            // -5.52.
            var vecTransform = (__detailzOrder * __detailzOrder - (((((curr.StandardTile.X) + (SizeX - 1))) * __detailzOrder) + (((curr.transform.localPosition.y) + (SizeY - 1))) * __detailzOrder) + _base) * (-0.001f);

            // Continuing that example, a follower lower than the one before it gets -5.52 - 0.0552
            // = -5.5752, and otherwise -5.4648.
            if(curr.transform.localPosition.y < prev.transform.localPosition.y)
            {
                vecTransform = vecTransform + (vecTransform * 0.01f);
            }
            else
            {
                vecTransform = vecTransform - (vecTransform * 0.01f);
            }
          
            curr.transform.localPosition = new Vector3(curr.transform.localPosition.x, curr.transform.localPosition.y, vecTransform);
        }
    }

    /// <summary>
    /// Runs front to back, so each follower reads a tile already copied in this pass, and the whole
    /// chain ends on the leader's standing tile.
    /// </summary>
    public void SnakeObjectChagneStandardTile()
    {
        MapObject curr = null;
        MapObject prev = null;

        for (int i = 1; i < SnakeObjects.Count; i++)
        {
            curr = SnakeObjects[i];
            prev = SnakeObjects[i - 1];

            curr.StandardTile = prev.StandardTile;
        }
    }
}
