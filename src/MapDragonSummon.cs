/*
 * Places a summoning egg on top of the building sprite and parks merchant NPCs at fixed slot
 * transforms. The egg's skin comes from its rarity, and its animation and hatching timer UI follow
 * how eggInfo.et compares with the server time. SetBuilding clears the shared slot list in
 * NpcController.PosStayNpc, loads the user's attached egg, then RefreshItem updates the map icon
 * and picks an idle animation from the number of unopened eggs. SetNpcPos appends to the slot
 * list, DetachNpcPos removes from it, and Repos moves each listed NPC to the transform at its list
 * index. Hatch review responses replace the matching merchant and send it to find an egg.
 */
using UnityEngine;

public class MapDragonSummon : MapBuilding
{
    public Spine.Unity.SkeletonAnimation eggSpine;
    public Transform[] NpcPosList;
    public Transform tDragonSummon;

    public EggInfo eggInfo { get; private set; }
    public MerchantInfo FirstMerchantInfo
    {
        get
        {
            var npc = SingletoneObject<NpcController>.Instance.GetMapNpc(-1);
            return npc == null ? null : npc.merchantInfo;
        }
    }
    /// <summary>
    /// Indexing by the current occupant count gives the next free slot: with two NPCs parked this
    /// is NpcPosList[2]. Once the count reaches the array length this throws.
    /// </summary>
    public Vector3 NpcPosition { get { return NpcPosList[SingletoneObject<NpcController>.Instance.PosStayNpc.Count].position; } }
    public override int RenderOrder
    {
        get { return base.RenderOrder; }
        set
        {
            base.RenderOrder = value;
            // The egg renderer is kept one order above the building on every change, so the egg
            // keeps drawing on top of it.
            eggSpine.meshRenderer.sortingOrder = value + 1;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        eggSpine.gameObject.layer = 12;
        eggSpine.skeletonDataAsset = SingletoneObject<ResourceManager>.Instance.Load<Spine.Unity.SkeletonDataAsset>("Base/Effect/SummonEgg/Spine/eff_egg_SkeletonData");
        // Initialize(true) rebuilds the skeleton so that the newly assigned data asset takes
        // effect.
        eggSpine.Initialize(true);
        eggSpine.loop = true;
        eggSpine.meshRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_OBJECT; // 캐릭터 스파인 렌더러 레이어명.
        eggSpine.meshRenderer.sortingOrder = spriteBuilding.sortingOrder + 1; // 현재 건물 렌더러 오더값보다 1 높게한다.
    }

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

    public void SetEggInfo(EggInfo eggInfo)
    {
        // The egg is stored before the spine null check, so eggInfo stays current even when
        // nothing can be drawn.
        this.eggInfo = eggInfo;
        if (eggSpine == null) return;
        if (this.eggInfo == null)
        {
            // With no egg the skin is reset and the spine hidden, and RefreshItem then updates the
            // icon and the idle animation.
            eggSpine.SetSkin(GameHelper.GetEggSpineSkinName(-1));
            UIHelper.SetActive(eggSpine, false);
            RefreshItem();
        }
        else
        {
            UIHelper.SetActive(eggSpine, true);
            // The skin is only applied when Initialize(true) rebuilds the skeleton after
            // initialSkinName is set.
            eggSpine.initialSkinName = GameHelper.GetEggSpineSkinName(CfgEgg.Get(this.eggInfo.no).egg_rarity);
            eggSpine.Initialize(true);

            // An et of 0 plays the resting egg animation.
            if(this.eggInfo.et == 0)
            {
                eggSpine.PlayAnimation("egg_idle", true);
            }else if(this.eggInfo.et - WebManager.ServerTime > 0)
            {
                eggSpine.PlayAnimation("hatch_idle", true);
                if (IsShowingIcon)
                    HideMapUIIcon();

                var ui = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIEggHatching>(this);
                if (ui != null)
                {
                    ui.SetData(this);
                }

            }else if(this.eggInfo.et - WebManager.ServerTime < 0)
            {
                eggSpine.PlayAnimation("hatch_ready", true);
                var ui = GetMapUI<MapUIEggHatching>();
                if (ui != null)
                    ui.Hide();

                if (!IsShowingIcon || IsShowingIconName != "egg_mystery")
                    RefreshItem();
            }
            
           
        }
    }

    /// <summary>
    /// No duplicate check is made, so the same number can be added twice, and DetachNpcPos then
    /// removes only the first entry.
    /// </summary>
    public void SetNpcPos(int nNo)
    {
        SingletoneObject<NpcController>.Instance.PosStayNpc.Add(nNo);
    }

    public void DetachNpcPos(int nNo)
    {
        int nIndex = SingletoneObject<NpcController>.Instance.PosStayNpc.FindIndex(d => d == nNo);
        // 해당 번호가 리스트에 없는 경우 제거할 필요도 없다.
        if (nIndex < 0)
            return;

        SingletoneObject<NpcController>.Instance.PosStayNpc.RemoveAt(nIndex);
        // Repos runs after the removal so that the NPCs behind the removed entry each move up one
        // slot.
        Repos();
    }

    /// <summary>
    /// The NPC at list index n goes to NpcPosList[n], and its render order is RenderOrder + 10 - n,
    /// so earlier slots draw in front. With RenderOrder 100, slot 0 gets 110 and slot 2 gets 108.
    /// Missing or flying NPCs are skipped but keep their slot index.
    /// </summary>
    public void Repos()
    {
        for (int n = 0; n < SingletoneObject<NpcController>.Instance.PosStayNpc.Count; n++)
        {
            var npc = SingletoneObject<NpcController>.Instance.GetMapNpc(SingletoneObject<NpcController>.Instance.PosStayNpc[n]);
            if (npc == null || npc.FlyMoveState)
                continue;

            if (BuildingInfo != null)
                RefreshRenderOrder();

            npc.ForceMove(NpcPosList[n].position);
            if (npc.MapUIBehaviour != null) npc.MapUIBehaviour.UpdateUI(null);
            npc.RenderOrder = RenderOrder + (10 - n);
            UIHelper.SetActive(npc, true);
            // Copying the summon transform's scale mirrors the NPC whenever the building is
            // rotated.
            npc.SetLocalScale(tDragonSummon.localScale);
        }

        // 상품구입창이 열려있으면 갱신한다.
        if (SingletoneObject<UIManager>.Instance.IsOpenUI<UIEggDeal>())
        {
            // After the slots change, an open deal window is refreshed with the first merchant, or
            // closed when there is none.
            if (FirstMerchantInfo == null)
                SingletoneObject<UIManager>.Instance.Hide<UIEggDeal>();
            else
                SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().SetData(FirstMerchantInfo);
        }
    }

    public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
    {
        base.SetBuilding(buildingInfo, cfgBuild);

        // The slot list is cleared here, so NPCs have to be registered again through SetNpcPos
        // after the building is set.
        SingletoneObject<NpcController>.Instance.PosStayNpc.Clear();
        SetEggInfo(UserManager.USER.AttachEgg);
        RefreshItem();
    }

    public override void PlayAnimation(string animationName, bool loop = true)
    {
        if (animationName == "idle")
        {
            // A plain "idle" request is replaced by the idle variant chosen from the egg count.
            animationName = CheckAnimationState();
        }

        base.PlayAnimation(animationName, loop);
    }

    private string CheckAnimationState()
    {
        // When visiting a friend's village, the friend's egg list sets the animation.
        int notOpendEggCnt = UserManager.IsVisitingFriendVillage ? UserManager.OTHER_USER.eggs.Count : UserManager.USER.eggs.Count;
        // 0 eggs gives idle_1, 1 to 3 gives idle_2, 4 to 6 gives idle_3 and 7 to 9 gives idle_4.
        // Ten or more falls through to idle_1.
        if (0 <= notOpendEggCnt && notOpendEggCnt < 1) return "idle_1";
        if (1 <= notOpendEggCnt && notOpendEggCnt < 4) return "idle_2";
        if (4 <= notOpendEggCnt && notOpendEggCnt < 7) return "idle_3";
        if (7 <= notOpendEggCnt && notOpendEggCnt < 10) return "idle_4";

        return "idle_1";
    }

    public override void CheckIconCondition()
    {
        base.CheckIconCondition();

        if (TutorialManager.IsPlaying)
        {
            HideMapUIIcon();
            return;
        }

        // An egg that has started hatching takes priority: once its finish time is reached it
        // shows the egg_mystery icon, and until then any icon is hidden.
        if (eggInfo != null && eggInfo.et > 0)
        {
            if (eggInfo.et <= WebManager.ServerTime)
                ShowMapUIIcon("egg_mystery", ShowUI);
            else if (IsShowingIcon)
                HideMapUIIcon();
        }
        else if (UserManager.USER.eggs.Count > 0)
        {
            // With no egg hatching, the icon_complete icon appears only if some egg in the user's
            // list has et equal to -1.
            var eggList = UserManager.USER.eggs.FindAll(egg => egg.et == -1);
            if (eggList.Count > 0)
                ShowMapUIIcon("icon_complete", ShowUI);
            else
                HideMapUIIcon();
        }
        else
        {
            HideMapUIIcon();
        }
    }

    public override void Rotation(bool? bRotate = null)
    {
        base.Rotation(bRotate);
        // The building is flipped with a negative x scale. The egg gets the same flip at its own
        // base scale.
        tDragonSummon.localScale = new Vector3(Rotate ? -1.0f : 1.0f, 1, 1);
        // 오리지널 스파인의 실제 디폴트 스케일값은 0.6이다.
        eggSpine.transform.localScale = new Vector3(Rotate ? -0.6f : 0.6f, 0.6f, 1);
    }

    public override void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        base.OnWebResponse(_apiKey, api);

        if (api.OpCode == EOpCode.Hatch)
        {            
            switch (api.SubKey)
            {
                case 2:// mRes_HatchReview
                    // The updated merchant arrives under "mc". A merchant not already in the
                    // user's list is ignored.
                    MerchantInfo newMerchant = CommonHelper.ObjectToGenericType<MerchantInfo>(api.Data["mc"]);                    
                    int idx = UserManager.USER.merchants.FindIndex(d => d.no == newMerchant.no);
                    if (idx < 0)
                        break;

                    UserManager.USER.merchants[idx] = newMerchant;
                    // The stored merchant is replaced first, so the NPC controller works from the
                    // new data when it resets the merchant and sends it after an egg.
                    SingletoneObject<NpcController>.Instance.ResetMerchantInfo(newMerchant);
                    SingletoneObject<NpcController>.Instance.GoFindEgg(newMerchant.no);
                    break;
            }
        }     
    }

    public override void RefreshItem()
    {
        base.RefreshItem();
        CheckIconCondition();
        // Passing "idle" goes through the PlayAnimation override, which turns it into a
        // count-based idle variant.
        PlayAnimation("idle");
    }
}
