/*
 * Fence piece that joins its look to neighbouring fences of the same building type. nearFence
 * holds four neighbour links in the order top, bottom, left, right. CheckNearFence fills it from
 * the standard tile's neighbour tiles. ConnectFence also writes this fence into each neighbour's
 * opposite slot and DisconnetFence clears those slots, and both make the fences involved reload
 * their sprite. SetResource picks a sprite suffix from which neighbours exist, using a separate
 * table for light fences. Editing, moving, selling, saving and destroying call connect or
 * disconnect so that the links follow where fences stand.
 */
using System;
using UnityEngine;

public class MapFence : MapBuilding
{
    const string FENCE_ATALS = "Building/Decoration";

    /// <summary>
    /// 위  아래  좌  우  순    ex) 위에만 있는경우 !nearFence[0].IsEmpty
    /// </summary>
    public MapFence[] nearFence;    // 펜스의 주위에 있는 펜스 정보.

    public MapFence TopFence { get { return nearFence[0]; } }
    public MapFence BottomFence { get { return nearFence[1]; } }
    public MapFence LeftFence { get { return nearFence[2]; } }
    public MapFence RightFence { get { return nearFence[3]; } }
    /// <summary>
    /// True only when all four links are null. nearFence must already exist.
    /// </summary>
    public bool NoFenceAround
    {
        get
        {
            for (int n = 0; n < nearFence.Length; n++)
            {
                if (nearFence[n] != null)
                    return false;
            }
            return true;
        }
    }

    public override void RefreshRenderOrder()
    {
        base.RefreshRenderOrder();

        // Outside edit mode the extra sprite shares the building's render order.
        if (!IsEditing && null != spriteAdditional)
            spriteAdditional.sortingOrder = RenderOrder;
    }

    void Start()
    {
        SetCollider();
    }

    void OnDestroy()
    {
        // fence가 자신의 위치에 없는 경우는 붙어있던 Fence가 삭제된다.      
        // 이미 붙어있던 fence 주위의 Fence정보가 업데이트 되어있을 때,
        // StandardTile.TargetBuilding사이의 TargetBuilding은 동일한 펜스타입이라도 새로 생성된 펜스는 파괴될 때
        // 이전에 붙어있던 펜스의 주위에 펜스 정보를 초기화 하면 안된다.
        if (null == StandardTile || null == StandardTile.TargetBuilding
            || null == StandardTile.TargetBuilding.CfgBuild || null == CfgBuild)
            return;

        // StandardTile.TargetBuilding 가 null인 경우 새로 펜스를 설치하는 경우 이며,
        // StandardTile.TargetBuilding 타입과 펜스타입이 다른 경우 인 경우 주변 설치된 펜스에만 해당된다.
        if (StandardTile.TargetBuilding && StandardTile.TargetBuilding.GetType() == typeof(MapFence) 
            && StandardTile.TargetBuilding.CfgBuild.BuildingType == CfgBuild.BuildingType)
            return;

        // Only a fence that has building data unlinks its neighbours when destroyed.
        if (BuildingInfo != null)
            DisconnetFence();
    }

    /// <summary>
    /// False only when the tile holds a different fence of the same building type, so that a move
    /// leaves that fence's links alone.
    /// </summary>
    public bool ThereIsNoFence
    {
        get
        {
            // fence가 자신의 위치에 없는 경우는 붙어있던 Fence가 삭제된다.
            if (null == StandardTile.TargetBuilding || StandardTile.TargetBuilding.CfgBuild == null)
            {
                return true;
            }

            // StandardTile.TargetBuilding 이 자신이 아닌 같은 타입의 펜스인 경우.
            if (!this.Equals(StandardTile.TargetBuilding)
                && StandardTile.TargetBuilding.CfgBuild.BuildingType == CfgBuild.BuildingType)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The array is reused and cleared. Slot n is taken from NearTiles[n], so the tile order has to
    /// match top, bottom, left, right, and more than four tiles would overrun the array.
    /// TargetBuilding is checked before EditBuilding and this fence itself is ignored. Any building
    /// of the same type is cast to MapFence.
    /// </summary>
    void CheckNearFence()
    {
        if (nearFence == null)
            nearFence = new MapFence[4];
        else
        {
            for (int n = 0; n < nearFence.Length; n++)
                nearFence[n] = null;
        }

        MapTile tile = null;
        MapBuilding building = null;
        for (int n = 0; n < StandardTile.NearTiles.Count; n++)
        {
            tile = StandardTile.NearTiles[n];
            if (null == tile) { nearFence[n] = null; continue; }

            building = this.Equals(tile.TargetBuilding) ? null : tile.TargetBuilding;
            if (null == building)
                building = this.Equals(tile.EditBuilding) ? null : tile.EditBuilding;

            if (null == building || building.CfgBuild == null || building.CfgBuild.BuildingType != CfgBuild.BuildingType) { nearFence[n] = null; continue; }

            nearFence[n] = (MapFence)building;
        }
        SetResource();
    }

    // 주변 펜스와 연결처리.
    void ConnectFence()
    {
        CheckNearFence();

        // n is 1-based. Odd n (top and left, indexes 0 and 2) writes into the neighbour's index n
        // (its bottom and right), and even n writes into index n-2. A fence above this one
        // therefore gets this fence as its bottom link.
        for (int n = 1; n <= nearFence.Length; n++)
        {
            if (null == nearFence[n - 1]) continue;

            if (n % 2 == 1)
                nearFence[n - 1].nearFence[n] = this;
            else
                nearFence[n - 1].nearFence[n - 2] = this;

            nearFence[n - 1].SetResource();
        }

        SetResource();
    }

    // 주변 펜스 연결해제.
    void DisconnetFence()
    {
        if (nearFence == null)
            return;

        // Same index mapping as ConnectFence, but clearing the back-links. This fence's own links
        // are then rebuilt from the tiles.
        for (int n = 1; n <= nearFence.Length; n++)
        {
            if (null == nearFence[n - 1]) continue;

            if (n % 2 == 1)
            {   // [n] => [n - 1] 설정된 정보를 null로 초기화 한다.                
                nearFence[n - 1].nearFence[n] = null;
            }
            else
                nearFence[n - 1].nearFence[n - 2] = null;

            // 설치되있던 펜스 정보 갱신
            nearFence[n - 1].SetResource();
            nearFence[n - 1].RefreshRenderOrder();
        }

        CheckNearFence();
    }

    public override void Init()
    {
        base.Init();
        // The links are dropped so that they are rebuilt from the tiles the next time the building
        // is set.
        nearFence = null;
    }

    public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
    {
        base.SetBuilding(buildingInfo, cfgBuild);

        CheckNearFence();
    }

    public override void SetResource()
    {
        if (CfgBuild == null)
            return;

        // 주위 펜스가 없다면 그다음 Fence가 생성될 때 주위 Fence정보가 생성되기 때문에 서로 이중으로 처리할 필요 없음.
        if (nearFence == null)
            CheckNearFence();

        string customName = null;

        // For light fences, top and right give "_5"; top alone gives "_1" with a bottom neighbour
        // and "_2" without; right alone gives "_3" with a left neighbour and "_4" without; only
        // bottom or left gives "_0"; no neighbour gives no suffix. Other fences only look at top
        // and right: both give no suffix, top gives "_0", right gives "_1", neither gives "_2".
        if (CfgBuild.BuildingType == EBuildingType.FENCE_LIGHT)
        {
            if (null != TopFence && null != RightFence)
                customName = "_5";
            else if (null != TopFence)
                customName = null != BottomFence ? "_1" : "_2";
            else if (null != RightFence)
                customName = null != LeftFence ? "_3" : "_4";
            else if (null != BottomFence || null != LeftFence)
                customName = "_0";
            else
                customName = string.Empty;
        }
        else
        {
            if (null != TopFence && null != RightFence)
                customName = string.Empty;
            else if (null != TopFence)
                customName = "_0";
            else if (null != RightFence)
                customName = "_1";
            else
                customName = "_2";
        }

        // The sprite name is no_re followed by the suffix. If no_re were 12, a light fence with
        // only a bottom neighbour would load "12_0".
        spriteBuilding.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(FENCE_ATALS, string.Format("{0}{1}", CfgBuild.no_re, customName));
    }

    public override void Sell()
    {
        base.Sell();
        DisconnetFence();
    }

    public override void Save()
    {
        base.Save();
        DisconnetFence();
    }

    // Edit모드 활성화.
    public override void ActivateEdit()
    {
        base.ActivateEdit();
        SetResource();
        ConnectFence();
        RefreshRenderOrder();
        SetCollider();

        // In edit mode the extra sprite shows the light fence's bare piece when it stands alone
        // and its "_0" piece otherwise. Other fences use "_2".
        if (CfgBuild.BuildingType == EBuildingType.FENCE_LIGHT)
        {
            if (NoFenceAround)
            {
                spriteAdditional.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(FENCE_ATALS, CfgBuild.no_re.ToString());
            }
            else
            {
                spriteAdditional.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(FENCE_ATALS, string.Format("{0}_0", CfgBuild.no_re));
            }
        }
        else
            spriteAdditional.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(FENCE_ATALS, string.Format("{0}_2", CfgBuild.no_re));

        spriteAdditional.enabled = true;
    }

    // Edit모드 비활성화.
    public override void DeactivateEdit(bool bEditCancel = false)
    {
        // 취소시 주변의 Fence와 연결처리를 해제한다.
        if (bEditCancel && StandardTile.TargetBuilding == this || StandardTile.EditBuilding == this)
            DisconnetFence();

        base.DeactivateEdit(bEditCancel);
        // The extra sprite is only shown during editing.
        spriteAdditional.sprite = null;
        spriteAdditional.enabled = false;
        SetResource();
    }

    public override void DeactivateEditModeEvent()
    {
        base.DeactivateEditModeEvent();
        SetResource();
        RefreshRenderOrder();
    }

    public override void Move(MapTile moveTile)
    {
        // 펜스이동시 원래 타고있던 펜스 정보를 초기화 한다.
        if (ThereIsNoFence)
            DisconnetFence();

        base.Move(moveTile);

        // 펜스타일에 펜스가 설치된 경우 주변의 펜스정보와 갱신시켜준다.
        ConnectFence();
        // Render orders are refreshed after the links change so that the new layout draws in
        // order.
        RefreshRenderOrder();

        // 펜스 모션 가리기.
        spriteAdditional.sprite = null;
    }

}
