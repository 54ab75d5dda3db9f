/*
 * Drives the on-map editing overlay for one building being bought or moved: a grid of footprint
 * tiles tinted as buildable or not, a matching grid of ground shadows, and a position tween that
 * lifts the building off its tile and later sets it down. Create builds one hidden instance under
 * MapManager. Activate takes a MapBuilding, lays out SizeX*SizeY tile and shadow sprites,
 * validates them with CheckValid, reparents the building under targetParent and tweens it up.
 * CheckValid can be called again with a new tile list to recolor the footprint and set the
 * building's IsEditable flag. While active, LateUpdate pulls the building back down whenever it
 * sits above its lifted point, and Deactivate either drops it at once or tweens it down, returns
 * it to MapManager's BuildingParent and hides the helper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityCustomDebug;
using uTools;

public class MapObjectEditHelper : MonoBehaviour
{
    /// <summary>
    /// Prefab loaded in Awake and instantiated for both footprint tiles and shadows, so tile and
    /// shadow children share one layout.
    /// </summary>
    GameObject goPrefab;
    /// <summary>
    /// Holds the building while it is being edited; Deactivate's finish handler only restores the
    /// building when this transform has any child.
    /// </summary>
    public Transform targetParent;
    /// <summary>
    /// Parent of the footprint tile instances; its children are reused by index, so child i is the
    /// i-th cell in x-major, y-minor order.
    /// </summary>
    public Transform tileParent;
    /// <summary>
    /// Parent of the shadow instances; it always stays at ground level, even when tileParent is
    /// lifted.
    /// </summary>
    public Transform shadowParent;
    public uTweenHSV tweenHSV;
    /// <summary>
    /// Lifts and lowers the building; its from, to and duration are rewritten on every Activate and
    /// Deactivate, and its finished handlers are cleared before new ones are added.
    /// </summary>
    public uTweenPosition tweenPosition;
    public MapBuilding editTarget;
    public MapLandscape editTarget2;

    /// <summary>
    /// Guards Activate and Deactivate against running twice and gates SetPosition and LateUpdate.
    /// </summary>
    public bool isActivate = false;

    /// <summary>
    /// One renderer per footprint cell, in the same order as ShowTile created them; CheckValid
    /// pairs this list index-for-index with its tile list.
    /// </summary>
    List<SpriteRenderer> ltTileSprite = new List<SpriteRenderer>();
    List<GameObject> ltShadow = new List<GameObject>();

    /// <summary>
    /// Clones the helper from its prefab resource, names it, puts it under the MapManager transform
    /// and returns it hidden, ready for Activate.
    /// </summary>
    public static MapObjectEditHelper Create()
    {
        GameObject prefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/Map/Prefabs/EditHelper");
        MapObjectEditHelper EditHelper = prefab.GetComponent<MapObjectEditHelper>();
        EditHelper = Instantiate(EditHelper);
        EditHelper.name = "MapObjectEditHelper";
        EditHelper.transform.SetParent(SingletoneObject<MapManager>.Instance.transform);
        UIHelper.SetActive(EditHelper,false);

        return EditHelper;
    }
    /// <summary>
    /// Loads the tile prefab before ShowTile or ShowShadow can instantiate it.
    /// </summary>
    private void Awake()
    {
        goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/Map/Prefabs/EditTile");
    }
    /// <summary>
    /// Runs after movement each frame and pulls the building back down whenever it sits above its
    /// lifted point, keeping tileParent and the building together.
    /// </summary>
    private void LateUpdate()
    {
        // Fences are left alone, since they are never lifted.
        if (!isActivate || (editTarget != null && editTarget.CfgBuild != null && editTarget.CfgBuild.IsFence == true))
        {
            return;
        }

        // Losing the target while active switches the helper off instead of leaving a stale
        // overlay.
        if (editTarget == null)
        {
            isActivate = false;
            gameObject.SetActive(isActivate);

            return;
        }
            

        if (editTarget.BuildingInfo == null)
        {
            UnityCustomDebug.HDebug.SLogError("editTarget.BuildingInfo 가 null이다.");
            return;
        }

        MapTile StandardTile = editTarget.StandardTile;

        if (StandardTile == null)
        {
            UnityCustomDebug.HDebug.SLogError("editTarget.StandardTile 가 null이다.");
            return;
        }

        // bIdx 0 or store 1 selects the buying case, whose lifted point uses BUY_BUILDING_POS;
        // every other building uses TAKE_OFF_POS below.
        if (editTarget.BuildingInfo.bIdx == 0 || editTarget.BuildingInfo.store == 1)
        {//구매중..
            if (StandardTile.transform.position.y + Define.MAP.BUY_BUILDING_POS.y < editTarget.transform.position.y)
            {
                // Reflects the target about the lifted point: with the lifted point at (0,1,0) and
                // the target at (0,1.3,0), vecOffset is (0,0.3,0), so tileParent and the target
                // move to (0,0.7,0).
                Vector3 vecOffset = editTarget.transform.position - (StandardTile.transform.position + Define.MAP.BUY_BUILDING_POS);

                if (tileParent != null)
                {
                    tileParent.position = StandardTile.transform.position + Define.MAP.BUY_BUILDING_POS - vecOffset;
                    editTarget.transform.position = tileParent.position;
                }
                else
                    UnityCustomDebug.HDebug.SLogError("tileParent 가 null이다.");

                // Footprints that are not square shift the sprite 0.4 along x, left when SizeY is
                // larger and right when SizeX is larger; square footprints get no shift. The same
                // nudge is repeated wherever the building is snapped to a tile.
                if (editTarget.SizeX < editTarget.SizeY)
                    editTarget.transform.position += new Vector3(-0.4f, 0f, 0f);
                else if (editTarget.SizeX > editTarget.SizeY)
                    editTarget.transform.position += new Vector3(0.4f, 0f, 0f);
            }
        }
        else
        {//일반 설치중
            // Same reflection as the buying case, measured from TAKE_OFF_POS instead of
            // BUY_BUILDING_POS.
            Vector3 pos = StandardTile.transform.position + Define.MAP.TAKE_OFF_POS;

            if (pos.y < editTarget.transform.position.y)
            {
                Vector3 vecOffset = editTarget.transform.position - (StandardTile.transform.position + Define.MAP.TAKE_OFF_POS);

                if (tileParent != null)
                {
                    tileParent.position = StandardTile.transform.position + Define.MAP.TAKE_OFF_POS - vecOffset;
                    editTarget.transform.position = tileParent.position;
                }
                else
                    UnityCustomDebug.HDebug.SLogError("tileParent 가 null이다.");

                if (editTarget.SizeX < editTarget.SizeY)
                    editTarget.transform.position += new Vector3(-0.4f, 0f, 0f);
                else if (editTarget.SizeX > editTarget.SizeY)
                    editTarget.transform.position += new Vector3(0.4f, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Builds nSizeX*nSizeY footprint sprites, reusing existing children first and instantiating
    /// only the shortfall, and refills ltTileSprite in x-major order. A 2x3 footprint gives 6
    /// sprites; children left over from a larger earlier footprint stay hidden.
    /// </summary>
    void ShowTile(int nSizeX, int nSizeY)
    {
        ltTileSprite.Clear();

        // Hides every child first, so only the cells of the current footprint end up visible.
        for (int i = 0; i < tileParent.childCount; ++i)
        {
            tileParent.GetChild(i).gameObject.SetActive(false);
        }
        
        GameObject prefab = null;
        SpriteRenderer render = null;



        int nCounter = 0;

        for (int x = 0; x < nSizeX; ++x)
        {
            for (int y = 0; y < nSizeY; ++y)
            {
                // Reused children may have an inactive sprite object, so the search includes
                // inactive children and then re-enables it.
                if (nCounter < tileParent.childCount)
                {
                    tileParent.GetChild(nCounter).gameObject.SetActive(true);
                    render = tileParent.GetChild(nCounter).GetComponentInChildren<SpriteRenderer>(true);
                    UIHelper.SetActive(render, true);

                }
                else
                {
                    prefab = GameObject.Instantiate(goPrefab);
                    prefab.transform.SetParent(tileParent);

                    render = prefab.GetComponentInChildren<SpriteRenderer>();
                }

                // Isometric layout: each x step moves (+0.82, +0.41) and each y step (-0.82,
                // +0.41); cell (1,1) lands at (0, 0.82).
                render.transform.localPosition = new Vector2((x * 0.41f * 2f) - (y * 0.41f * 2f), (y * 0.41f) + (x * 0.41f));
                render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                // Every tile starts at 32763; CheckValid raises all of them to 32767 when any cell
                // fails.
                render.sortingOrder = 32763; //전부 맞춰준다.
                ltTileSprite.Add(render);

                nCounter++;
            }
        }
    }

    /// <summary> 그림자</summary>
    void ShowShadow(int nSizeX, int nSizeY)
    {
        // Lays out one shadow per footprint cell with the same isometric spacing as the tiles,
        // reusing shadowParent children before instantiating more.
        ltShadow.Clear();

        for (int i = 0; i < shadowParent.childCount; ++i)
        {
            shadowParent.GetChild(i).gameObject.SetActive(false);
        }

        // Fences get no shadows; all children stay hidden, so SetPosition skips shadow children
        // for them.
        if (editTarget.CfgBuild != null && editTarget.CfgBuild.IsFence == true)
        {
            return;
        }


        int nCounter = 0;

        GameObject prefab = null;
        SpriteRenderer render = null;
        for (int x = 0; x < nSizeX; ++x)
        {
            for (int y = 0; y < nSizeY; ++y)
            {
                // Only new instances get the shadow sprite, color and order; reused children keep
                // the settings from when they were created.
                if (nCounter < shadowParent.childCount)
                {
                    prefab = shadowParent.GetChild(nCounter).gameObject;
                    prefab.SetActive(true);
                }
                else
                {
                    prefab = GameObject.Instantiate(goPrefab);
                    prefab.transform.SetParent(shadowParent);
                    render = prefab.GetComponentInChildren<SpriteRenderer>();
                    render.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("Tile/Tile", "Tile_Shadow");
                    render.color = Define.COLOR.TILE_SHADOW;
                    render.sortingOrder = 32761;
                }

                prefab.transform.localPosition = new Vector2((x * 0.41f * 2f) - (y * 0.41f * 2f), (y * 0.41f) + (x * 0.41f)); ;
                ltShadow.Add(prefab);

                nCounter++;
            }
        }
    }

    /// <summary>
    /// Re-lays the tile and shadow children for editTarget's size and moves the footprint onto
    /// tile, lifted by TAKE_OFF_POS when bTakeOff is set and the building is not a fence. It
    /// indexes children directly, so ShowTile (and ShowShadow for non-fences) must already have
    /// made at least SizeX*SizeY of them.
    /// </summary>
    void SetPosition(MapTile tile, bool bTakeOff = false)
    {
        if (!isActivate)
            return;

        int nCounter = 0;
        for (int x = 0; x < editTarget.SizeX; ++x)
        {
            for (int y = 0; y < editTarget.SizeY; ++y)
            {
                Vector2 vecTile = new Vector2((x * 0.41f * 2f) - (y * 0.41f * 2f), (y * 0.41f) + (x * 0.41f));
                tileParent.GetChild(nCounter).localPosition = vecTile;
                if(editTarget.CfgBuild.IsFence == false)
                    shadowParent.GetChild(nCounter).localPosition = vecTile;
                nCounter++;
            }
        }
        tileParent.position = tile.transform.position;
        if(bTakeOff && editTarget.CfgBuild.IsFence == false)
            tileParent.position += Define.MAP.TAKE_OFF_POS;
        // Shadows stay on the ground tile even when the footprint is lifted.
        shadowParent.position = tile.transform.position;
    }

    /// <summary>
    /// Starts editing mapBuilding: builds the overlay, validates it unlifted, places the building
    /// on its standard tile, raises its render order and starts the lift tween. A second call while
    /// active does nothing.
    /// </summary>
    public void Activate(MapBuilding mapBuilding)
    {
        if (isActivate)
            return;

        isActivate = true;
        editTarget = mapBuilding;

        gameObject.SetActive(true);
        // The tween is stopped and its old finished handlers are dropped before being
        // reconfigured, so no handler from an earlier edit fires.
        tweenPosition.enabled = false;
        tweenPosition.ClearFinishedEvent();

        // ShowTile must come before CheckValid, which rejects a tile list whose length differs
        // from ltTileSprite; isActivate is already true, so CheckValid's SetPosition call goes
        // ahead.
        ShowTile(mapBuilding.SizeX, mapBuilding.SizeY);
        ShowShadow(mapBuilding.SizeX, mapBuilding.SizeY);
        CheckValid(mapBuilding, editTarget.Tiles, false);


        tileParent.position = editTarget.StandardTile.transform.position;
        editTarget.transform.position = editTarget.StandardTile.transform.position;

        if (editTarget.SizeX < editTarget.SizeY)
            editTarget.transform.position += new Vector3(-0.4f, 0f, 0f);
        else if (editTarget.SizeX > editTarget.SizeY)
            editTarget.transform.position += new Vector3(0.4f, 0f, 0f);



        // 32764 and 32765 put the building just above unhighlighted tiles at 32763.
        editTarget.transform.SetParent(targetParent);
        editTarget.SortingLayerName = Define.MAP.SORTING_LAYER_BTWEEN_OBJECT_MAPUI;
        editTarget.RenderOrder = 32764;                 // Btween Object And MapUI
        editTarget.AdditinalRenderOrder = 32765;        // Btween Object And MapUI



        // Buying offsets the tween object by BUY_BUILDING_POS and lifts from there to TAKE_OFF_POS
        // over 0.5 s; the offset is undone only by the hide path of Deactivate, which sets the
        // local position back to zero.
        if (editTarget.BuildingInfo.bIdx == 0 || editTarget.BuildingInfo.store == 1)
        {
            tweenPosition.transform.localPosition += Define.MAP.BUY_BUILDING_POS;
            if (editTarget.CfgBuild.IsFence == true)
            {
                // Fences get a zero move over 0.01 s, so the finish handler runs almost at once
                // with no lift.
                tweenPosition.from = Vector3.zero;
                tweenPosition.to = Vector3.zero;
                tweenPosition.duration = 0.01f;
            }
            else
            {
                tweenPosition.from = Define.MAP.BUY_BUILDING_POS;
                tweenPosition.to = Define.MAP.TAKE_OFF_POS;
                tweenPosition.duration = 0.5f;
            }
        }
        else
        {
            tweenPosition.from = Vector3.zero;
            if (editTarget.CfgBuild.IsFence == true)
            {
                tweenPosition.to = Vector3.zero;
                tweenPosition.duration = 0.01f;
            }
            else
            {
                tweenPosition.to = Define.MAP.TAKE_OFF_POS;
                tweenPosition.duration = 0.25f;
            }
        }



        // When the lift ends, footprint and building snap to the standard tile plus the final
        // offset, then the building and the map's waiting objects are rechecked.
        tweenPosition.AddFinishedEvent(delegate {
            tileParent.position = editTarget.StandardTile.transform.position + tweenPosition.to;
            editTarget.transform.position = tileParent.position;

            if (editTarget.SizeX < editTarget.SizeY)
                editTarget.transform.position += new Vector3(-0.4f, 0f, 0f);
            else if (editTarget.SizeX > editTarget.SizeY)
                editTarget.transform.position += new Vector3(0.4f, 0f, 0f);

            editTarget.CheckFindLiberatedObjectInBuilding();
            CheckFindObjecMoveState();
        });
        tweenPosition.enabled = true;
    }

    /// <summary>
    /// Ends editing. With bHideTarget the building is returned to BuildingParent and the helper
    /// hides at once; otherwise the building tweens down and its finish handler returns it to the
    /// map.
    /// </summary>
    public void Deactivate(bool bHideTarget = false)
    {
        if (tweenPosition == null)
        {
            UnityCustomDebug.HDebug.SLogError("tweenPosition 값이 null이다.");
            return;
        }

        if (tweenHSV == null)
        {
            UnityCustomDebug.HDebug.SLogError("tweenHSV 값이 null이다.");
            return;
        }


        // Set before the active check, so even an inactive helper leaves the tween at 0.5 s.
        tweenPosition.duration = 0.5f;

        if (!isActivate)
            return;
        isActivate = false;

        tweenPosition.enabled = false;
        tweenPosition.ClearFinishedEvent();

        tweenHSV.enabled = false;
        tweenHSV.ResetMaterial();

        // Immediate path: no tween runs, and the tween object's local offset from a buying
        // Activate is reset to zero here.
        if (bHideTarget)
        {
            if (editTarget == null)
            {
                UnityCustomDebug.HDebug.SLogError("editTarget 값이 null이다.");
            }
            else
            {
                editTarget.transform.SetParent(SingletoneObject<MapManager>.Instance.BuildingParent);
                editTarget = null;
            }

            tweenPosition.duration = 0.5f;
            tweenPosition.transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
        }
        else
        {
            // A missing target or config falls back to the normal 0.25 s drop from TAKE_OFF_POS.
            if(editTarget == null)
            {
                UnityCustomDebug.HDebug.SLogError("editTarget 값이 null이다.");

                tweenPosition.from = Define.MAP.TAKE_OFF_POS;
                tweenPosition.duration = 0.25f;
            }
            else if(editTarget.CfgBuild == null)
            {
                UnityCustomDebug.HDebug.SLogError("editTarget.CfgBuild 값이 null이다.");

                tweenPosition.from = Define.MAP.TAKE_OFF_POS;
                tweenPosition.duration = 0.25f;
            }
            else if (editTarget.CfgBuild.IsFence == true)
            {
                tweenPosition.from = Vector3.zero;
                tweenPosition.duration = 0.01f;
            }
            else
            {
                tweenPosition.from = Define.MAP.TAKE_OFF_POS;
                tweenPosition.duration = 0.25f;
            }


            // All drops end at zero offset, back on the ground.
            tweenPosition.to = Vector3.zero;
            tweenPosition.AddFinishedEvent(delegate {

                // editTarget may have been cleared since the tween started, in which case the
                // handler only hides the helper.
                if (null != editTarget)
                {
                    if (targetParent.childCount > 0)
                    {
                        editTarget.transform.SetParent(SingletoneObject<MapManager>.Instance.BuildingParent);

                        MapTile StandardTile = editTarget.StandardTile;

                        if (StandardTile == null)
                        {
                            UnityCustomDebug.HDebug.SLogError("editTarget.StandardTile 값이 null이다.");
                            return;
                        }

                        if (tileParent != null)
                        {
                            tileParent.position = StandardTile.transform.position;
                            editTarget.transform.position = tileParent.position;
                        }
                        else
                            UnityCustomDebug.HDebug.SLogError("tileParent 값이 null이다.");



                        if (editTarget.SizeX < editTarget.SizeY)
                            editTarget.transform.position += new Vector3(-0.4f, 0f, 0f);
                        else if (editTarget.SizeX > editTarget.SizeY)
                            editTarget.transform.position += new Vector3(0.4f, 0f, 0f);

                        // Grid coordinates are copied from StandardTile so the building records
                        // the cell it was dropped on.
                        editTarget.X = StandardTile.X;
                        editTarget.Y = StandardTile.Y;
                        editTarget.SortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;
                        editTarget.RefreshRenderOrder();

                        editTarget.CheckFindConfinedObjectInBuilding();

                        CheckFindObjecMoveState();
                    }

                    // Clearing the target last lets the checks above still use it.
                    editTarget = null;
                }

                tweenPosition.enabled = false;
                gameObject.SetActive(false);
            });
            tweenPosition.enabled = true;
        }
    }

    /// <summary> 검사는 정상 타일 유무를 파악. </summary>
    public bool CheckValid(MapBuilding mapBuilding, List<MapTile> ltCheck, bool bTakeOff = true)
    {
        // Colors each footprint sprite green or red from its paired tile and returns true only if
        // every cell allows the building. It also stores mapBuilding as editTarget and writes
        // IsEditable, so calling it changes the helper's state even when nothing is shown.
        if (mapBuilding == null)
        {
            return false;
        }

        // A list whose length differs from ltTileSprite means ShowTile has not run for this
        // footprint, so nothing is recolored.
        if (ltCheck == null || ltCheck.Count == 0 || ltCheck.Count != ltTileSprite.Count)
        {
            return false;
        }


        bool bRetVal = true;

        // The footprint is moved to ltCheck[0], so the first tile in the list is treated as the
        // anchor cell.
        editTarget = mapBuilding;
        SetPosition(ltCheck[0], bTakeOff);

        MapTile tile = null;
        SpriteRenderer render = null;
        // ltCheck[i] colors the i-th sprite; the colors only match their cells when ltCheck
        // follows ShowTile's x-major, y-minor order.
        for (int i = 0; i < ltTileSprite.Count; i++)
        {
            tile = ltCheck[i];
            render = ltTileSprite[i];

            switch (tile.EState)
            {
            // States with no case here, DRAGON included, keep the sprite's current color and do
            // not affect the result.
            case ETileState.DRAGON:
                break;
            case ETileState.EMPTY:
                // On an empty tile a water building needs water terrain, and a land building fails
                // on water terrain.
                if (editTarget.IsWater) //물에 배치하려는건데
                {
                    if (tile.ETerrain == ETileTerrainType.WATER) //물타일이면 
                    {
                        render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                    }
                    else//물타일이 아니면
                    {
                        render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                        bRetVal = false;
                    }
                }
                else//땅에 배치하려는건데
                {
                    if (tile.ETerrain == ETileTerrainType.WATER)//물 타일이면
                    {
                        if (editTarget.IsWater) //물에 배치 가능한 거니?                            
                        {
                            render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                        }
                        else//물에 배치 불가능한거니?                            
                        {
                            render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                            bRetVal = false;
                        }
                    }
                    else//물 타일이 아니면 
                    {
                        render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                    }
                }
                break;

            case ETileState.ROAD: //무조건 불가
                render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                bRetVal = false;
                break;


            case ETileState.PAVEMENT://바닥깔기 타일 (항상 바닥깔기타일만 있으면 가능)
                // Pavement type E blocks every building; other paved tiles accept only land
                // buildings.
                if (tile.EPavement == ETilePavementType.E)
                {//바로는 안까는 P가 들어가 있음.
                    render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                    bRetVal = false;
                    break;
                }
                else
                {//바로 바닥깔기 일때
                    if (editTarget.IsWater)
                    {
                        render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                        bRetVal = false;
                        break;
                    }
                    else
                    {
                        render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                    }
                }
                break;

            case ETileState.FULL:
            case ETileState.FULL_MOVABLE:
                bool bPossible = true;

                // Occupied tiles go through two checks: terrain and pavement first, then
                // ownership, and only when the first passed.
                if (tile.EPavement == ETilePavementType.E)             // 물에는 개척지 주변으로만 나갈 수 있다.
                {
                    render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                    bRetVal = false;
                    bPossible = false;
                }
                else if (editTarget.IsWater)                            // 물에 배치할 수 있는 녀석이다.
                {
                    if (tile.ETerrain != ETileTerrainType.WATER || tile.EPavement != ETilePavementType.EMPITY)         // 타일이 물이 아니거나 바닥깔기가 있는경우 불가..
                    {
                        render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                        bRetVal = false;
                        bPossible = false;
                    }
                }
                else                                                    // 일반적인 건물이다.
                {
                    if (tile.ETerrain == ETileTerrainType.WATER && tile.EPavement == ETilePavementType.EMPITY)
                    {
                        render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;         // 물에는 설치 못한다.
                        bRetVal = false;
                        bPossible = false;
                    }
                }

                // A cell passes only when the building occupying it, or the one being edited on
                // it, is the building under test, so a building can be moved onto its own old
                // cells.
                if(bPossible)
                {
                    if (tile.TargetBuilding)                                // 이동중은 , 다른 건물
                    {
                        if (tile.TargetBuilding == editTarget)
                        {
                            render.color = Define.COLOR.TILE_POSSIBLE_BUILD;
                        }
                        else
                        {
                            render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                            bRetVal = false;
                        }
                    }
                    else
                    {
                        if (tile.EditBuilding == editTarget)      //편집중
                        {
                            render.color = Define.COLOR.TILE_POSSIBLE_BUILD;        // 가능
                        }
                        else
                        {
                            render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                            bRetVal = false;
                        }
                    }
                }
                break;

            // Locked and blocked tiles always fail.
            case ETileState.LOCK:
            case ETileState.BLOCK:
            case ETileState.BLOCK_CLEAR:
            case ETileState.BLOCK_BATTLE:
                render.color = Define.COLOR.TILE_IMPOSSIBLE_BUILD;
                bRetVal = false;
                break;
            }
        }

        // After all cells are checked, a single failure moves the whole footprint up to 32767
        // instead of 32763.
        for (int i = 0; i < ltTileSprite.Count; i++)
            ltTileSprite[i].sortingOrder = bRetVal ? 32763 : 32767;

        editTarget.IsEditable = bRetVal;

        return bRetVal;
    }

    /// <summary>
    /// Scans MapManager's ltObjectCancleState in order and, for the first entry whose old standard
    /// tile is movable, calls ObjectOutBuildingTile; at most one object is released per call.
    /// </summary>
    public void CheckFindObjecMoveState()
    {
        for (int i = 0; i < SingletoneObject<MapManager>.Instance.ltObjectCancleState.Count; i++) {
            if (SingletoneObject<MapManager>.Instance.ltObjectCancleState[i].OldStandardTile.IsMovable)
            {
                SingletoneObject<MapManager>.Instance.ltObjectCancleState[i].ObjectOutBuildingTile();
                break;
            }
        }
    }

}
