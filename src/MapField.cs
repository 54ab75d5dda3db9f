/*
 * Single-slot crop field. Plant charges coins, or cash after the lack-of-coin prompt, fills in the
 * product's start time rt and finish time et locally, plays a seed effect and sends the plant
 * request. The server response replaces rt and shifts et by the same difference. OnUpdate advances
 * nGrade from rt and et and swaps the crop sprite, and drops the field from the update list at
 * grade 3. Harvest adds the item and exp and clears the field. ShowUI shows progress while a crop
 * is growing and the base UI otherwise, with tutorial gating.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MapField : MapBuilding
{
    const string ATLAS = "UI/Depth1/Depth1";

    /// <summary>
    /// 0 when the field is empty, then 1 to 3 as the crop grows. Grade 3 means ready to harvest.
    /// </summary>
    int nGrade;

    public SpriteRenderer spriteEffect;
    public uTools.uTweenAlpha taEffect;
    public uTools.uTweenScale tsEffect;
    public uTools.uTweenPosition tpEffect;

    public CfgProduct cfgProduct;

    /// <summary>
    /// The field uses the first queue entry. An empty queue gets a blank Product added, so the
    /// getter returns null only when BuildingInfo is null.
    /// </summary>
    public Product Product
    {
        get
        {
            if (BuildingInfo == null)
                return null;

            // DATA_VERSION 이전의 데이터
            if (BuildingInfo.qu.Count == 0)
                BuildingInfo.qu.Add(new Product());

            return BuildingInfo.qu[0];
        }
    }

    /// <summary>
    /// Emptiness is judged by cfgProduct, not by the Product data.
    /// </summary>
    public bool EmptyField { get { return null == cfgProduct; } }

    public bool GrowComplete { get { return !EmptyField && nGrade == 3; } }

    public override void RefreshRenderOrder()
    {
        base.RefreshRenderOrder();

        // The crop sprite draws one above the building's order, and the field's own renderer is
        // put at 0.
        AdditinalRenderOrder = RenderOrder + 1;
        RenderOrder = 0;
    }

    public void Plant(int pNo)
    {
        if (!EmptyField)
            return;

        if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence < 55)
            return;

        // 코인이 모자란 경우 캐시로 구매. 
        cfgProduct = CfgProduct.Get(pNo);

        // 코인으로 구매가 가능할 때만,
        if (SingletoneObject<UserManager>.Instance.DecreaseCoin(cfgProduct.buy_price, false))
        {
            if (TutorialManager.TutorialNo == 10000)
            { SingletoneObject<TutorialManager>.Instance.EndSequence(); isTutorialUnlock = false; }

            nGrade = 1;

            // 씨를 뿌린 상품에 대한 정보 세팅.
            Product.pNo = cfgProduct.no;
            Product.rt = WebManager.ServerTime;
            // The finish time is the start plus the growth time: planting at server time 1000 with
            // m_time 60 gives et 1060.
            Product.et = Product.rt + cfgProduct.m_time;

            // 작물 스프라이트 적용.
            spriteAdditional.sprite = GameHelper.GetCropSprite(cfgProduct.no, nGrade);
            spriteAdditional.enabled = true;

            // 씨뿌리는 연출을 한다.
            PlantEffect();

            // 받고 처리 대기.
            apiKey = Operation.FieldPlant(BuildingInfo.bIdx, cfgProduct.no, Product.rt);
            WebManager.AddListenerWebResponse(this);
        }
        else
        {
            SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.NORMAL);

            // 코인이 모자란 경우는 즉시 그림을 삭제해야한다.
            if (TouchManager.CursorFollowGameObject != null)
                SingletoneObject<TouchManager>.Instance.CursorFollowGameObjectClear();

            cfgProduct = null;

            CfgProduct newcfgProduct = CfgProduct.Get(pNo);
            // The prompt is given the shortfall: a price of 50 with 30 coins asks for 20. Its
            // callback repeats the planting steps with the cash request.
            UILackOfCoin.Show(newcfgProduct.buy_price - UserManager.USER.coin, () =>
            {
                cfgProduct = CfgProduct.Get(pNo);

                nGrade = 1;

                // 씨를 뿌린 상품에 대한 정보 세팅.
                Product.pNo = cfgProduct.no;
                Product.rt = WebManager.ServerTime;
                Product.et = Product.rt + cfgProduct.m_time;

                // 작물 스프라이트 적용.
                spriteAdditional.sprite = GameHelper.GetCropSprite(cfgProduct.no, nGrade);
                spriteAdditional.enabled = true;

                // 씨뿌리는 연출을 한다.
                PlantEffect();

                // 받고 처리 대기.
                apiKey = Operation.FieldPlantUseCash(BuildingInfo.bIdx, cfgProduct.no, Product.rt);
                WebManager.AddListenerWebResponse(this);
            });
        }
    }

    /// <summary>
    /// The product icon fades from 1 to 0, shrinks from half size to zero and drops from y 1.5 to
    /// 0.5 on the map UI layer.
    /// </summary>
    void PlantEffect()
    {
        spriteEffect.sprite = GameHelper.GetItemSprite(cfgProduct.no);
        spriteEffect.sortingLayerName = Define.MAP.SORTING_LAYER_MAPUI;
        spriteEffect.sortingOrder = RenderOrder;

        taEffect.from = 1f;
        taEffect.to = 0f;
        taEffect.enabled = true;

        tsEffect.from = Vector3.one * 0.5f;
        tsEffect.to = Vector3.zero;
        tsEffect.enabled = true;

        tpEffect.from = new Vector3(0f, 1.5f, 0f);
        tpEffect.to = new Vector3(0f, 0.5f, 0f);
        tpEffect.enabled = true;

        SoundManager.Play(ESoundEffect.FIELD_PLANTING);
    }

    public void ImmediatelyComplete()
    {
        if (EmptyField)
            return;

        // The cost comes from the seconds left until et. A cost of 0 sends nothing.
        int needCash = GameHelper.CashPerSecond(GameHelper.GetRemainTime(Product.et));
        if (needCash == 0)
            return;

        if (SingletoneObject<UserManager>.Instance.DecreaseCash(needCash, false))
        {
            Operation.FieldImmediatelyComplete(BuildingInfo.bIdx, Product.qNo, needCash);
            // The local finish time is set to now, so the remaining time becomes zero on this
            // side.
            BuildingInfo.qu[0].et = WebManager.ServerTime;
        }
        else
            SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(needCash));
    }

    public void Harvest()
    {
        if (GrowComplete == false)
            return;

        if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence < 44)
            return;

        // 작물을 수확한다.
        Vector3 fromPos = UIHelper.GetUIPosition(this, true);
        // AddItem returning false is handled as a full storage: the cursor is reset and the
        // storage-full window shown.
        if (SingletoneObject<UserManager>.Instance.AddItem(cfgProduct.no, cfgProduct.product_cnt, false, fromPos))
        {
            if (TutorialManager.TutorialNo == 10000)
            { SingletoneObject<TutorialManager>.Instance.EndSequence(); isTutorialUnlock = false; }

            SoundManager.Play(ESoundEffect.FIELD_HARVESTING);
            Operation.FieldHarvest(Product.qNo);
            SingletoneObject<UserManager>.Instance.IncreaseExp(cfgProduct.exp, fromPos);

            // 정보 초기화.
            Product.Clear();
            nGrade = 0;
            cfgProduct = null;
            spriteAdditional.sprite = null;
            spriteAdditional.enabled = false;
        }
        else
        {
            SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.NORMAL);

            // 창고가 꽉 찬경우 그냥 투명한 정보가 남아있기때문에 즉시 그림을 삭제해야한다.
            if (TouchManager.CursorFollowGameObject != null)
                GameObject.DestroyObject(TouchManager.CursorFollowGameObject, 0.1f);

            SingletoneObject<UIManager>.Instance.Show<UIStorageFull>();
        }
    }

    void HarvestActionEffect()
    {
        // 만렙(3단계)에만 확률로 파티클 보여줌.
        if (Random.Range(0, 2) == 0)
            return;

        var parent = SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.FRONT);
        SingletoneObject<EffectManager>.Instance.PlayEffect(parent.transform, EEffect.Field_Action_Harvest, UIHelper.GetUIPosition(this, true));
    }

    public override void OnUpdate()
    {
        if (EmptyField)
            return;

        if (GrowComplete)
        {
            // A grown field stops receiving updates. ResFieldPlant adds it back after the next
            // planting.
            SingletoneObject<BuildingController>.Instance.RemoveUpdateMapBuilding(this);
        }
        else if (nGrade < 3)
        {
            // 단계별로 나눈다.
            int nNowGrade = GameHelper.GetGrade(Product.rt, Product.et);
            if (nNowGrade != nGrade)
            {
                nGrade = nNowGrade;
                spriteAdditional.sprite = GameHelper.GetCropSprite(Product.pNo, nGrade);
            }
        }
    }

    public override void SetBuilding(BuildingInfo info, CfgBuild cfg = null)
    {
        base.SetBuilding(info, cfg);

        // 이때는 작물이 있을 수 도 있고 없을수도 있다.
        if (Product == null) return;

        // The config, grade and crop sprite are rebuilt from the saved product, so a field loaded
        // mid-growth resumes at its current stage.
        cfgProduct = CfgProduct.Get(Product.pNo);
        nGrade = GameHelper.GetGrade(Product.rt, Product.et);
        spriteAdditional.sprite = GameHelper.GetCropSprite(Product.pNo, nGrade);
        spriteAdditional.enabled = true;
        RefreshRenderOrder();
        spriteAdditional.gameObject.FitCircleCollider2DToChildren();
    }

    public override void ShowUI()
    {
        if (TutorialManager.IsPlaying && isTutorialUnlock.Equals(false))
            return;

        if (TutorialManager.TutorialNo == 10000)
        {
            if (TutorialManager.TutorialSequence == 42 || TutorialManager.TutorialSequence == 53)
                SingletoneObject<TutorialManager>.Instance.EndSequence();
        }

        // 밭이 비어있지 않거나 다 키워지지 않은 경우.
        if (EmptyField == false && GrowComplete == false)
        {
            // 심고있는 상품에 대한 경과시간 및 즉시 수확을 보여준다.
            if (SingletoneObject<UIManager>.Instance.IsOpenUI<UIField>())
            {
                SingletoneObject<UIManager>.Instance.Hide<UIField>();
            }

            ActivateSelectEffect();

            var progressInfoUI = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIProgressInfo>(this, true);
            if (progressInfoUI != null)
            {
                progressInfoUI.SetImmediateEvent(ImmediatelyComplete);
            }
        }
        else
        {
            // 심고있는 상품이없는 경우 기본 기능, 단계가 다 된경우(즉시 수확)
            base.ShowUI();

            if (TutorialManager.TutorialNo == 10000)
            {
                switch (TutorialManager.TutorialSequence)
                {
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                    case 49:
                        if (GrowComplete)
                            TutorialUnlock();
                        break;

                    case 55:
                    case 56:
                    case 57:
                    case 58:
                    case 59:
                    case 60:
                        if (EmptyField)
                            TutorialUnlock();
                        break;
                }
            }

            
        }
    }
    #region 통신관련
    public override void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        base.OnWebResponse(_apiKey, api);

        if (api.OpCode != EOpCode.Field)
            return;
        switch (api.SubKey)
        {
            case 2: // mRes_FieldPlant11
            case 3: // mRes_FieldPlant
                // Only a response whose bIdx equals the stored apiKey is applied to this field.
                if (apiKey == Convert.ToInt64(api.Data["bIdx"]))
                    ResFieldPlant(api.Data);
                break;
        }
    }

    void ResFieldPlant(System.Collections.Generic.Dictionary<string, object> data)
    {
        // 리포 조건에 따라 받지 않거나 늦게 받을 수 있다.
        // 그때 상품인덱스가 변경 되기 때문에 업데이트 시켜준다.
        var product = BuildingInfo.qu[0];
        product.qNo = Convert.ToInt64(data["qNo"]);

        // 심은 후에 t값이 변경되기때문에 그에대한 값을 업데이트 해준다.
        int nRt = Convert.ToInt32(data["rt"]);
        int nMinusTime = nRt - product.rt;

        // 서버에 요청보내기 전에 값을 바로 갱신하는 경우도 있으니, 요청으로 온 값으로 덮어씌워준다.
        product.rt = nRt;
        product.et += nMinusTime;

        // Clearing the key and removing the listener ends the wait. The field then rejoins the
        // update list so that it keeps growing.
        apiKey = 0;
        nGrade = GameHelper.GetGrade(Product.rt, Product.et);
        spriteAdditional.sprite = GameHelper.GetCropSprite(Product.pNo, nGrade);
        WebManager.RemoveListenerWebResponse(this);

        SingletoneObject<BuildingController>.Instance.AddUpdateMapBuilding(this);
    }
    #endregion
}
