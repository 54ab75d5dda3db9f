/*
 * Builds a movable popup that either announces a level-up or previews the next level. The static
 * Show methods open the popup through the UI manager and fill it with SetDataLevelUp or
 * SetDataLevelInfo. Both fill methods collect product and building entries into ltItemInfo and
 * hand them to the reusable scroller, which draws each one with UILevelItem. The level-up path
 * also pays level rewards and gathers new egg merchant numbers, which CompleteHide later plays as
 * a chain of episodes unless a tutorial comes first. OnDisable resets the panels and clears
 * ltItemInfo so the next fill starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityCustomDebug;

[UI(
    Type = typeof(UILevel),
    UniqueID = "UILevel",
    PrefabPath = "Depth3/UILevel/UILevel",
    CanvasType = EUICanvasType.MIDDLE,
    IsMovable = true
)]
public class UILevel : UIBehaviour
{
    private const string ATLAS = "UI/Depth3/Depth3";
    /// <summary>
    /// Added to a level's merchant count to form a merchant number; a count of 2 gives 202, which
    /// ShowNewEggMerchantEpisode turns into episode 20201.
    /// </summary>
    private const int MERCHANT_BASE_NO = 200;

    /// <summary>
    /// Entries shown in the scroller. Both fill methods append to it and index it by the product
    /// loop counter, so it must be empty before they run.
    /// </summary>
    private List<UILevelItemInfo> ltItemInfo = new List<UILevelItemInfo>();
    private CfgBuild cfgBuildDelivery;
    private CfgBuild cfgBuildAirport;
    /// <summary>
    /// Merchant numbers gathered during a level-up, each kept at most once; the episode chain
    /// consumes them from the front.
    /// </summary>
    private List<int> ltNewEggMerchant = new List<int>();

    /// <summary>
    /// Set by whichever fill method ran last; decides whether hiding starts tutorials or merchant
    /// episodes, and whether OnDisable turns the effects off.
    /// </summary>
    private bool isLevelUp;

    public Text txtLevel;
    public RectTransform rtNewItems;
    public RectTransform rtContents;
    public ScrollRect scrollRect;
    public ReuseableScroller reuseableScroller;

    [Header("[Level Up]")]
    public GameObject goLevelUp;
    public GameObject goEffect_1;
    public GameObject goEffect_2;
    public Image imgGoods;
    public Text txtGoods;

    [Header("[Level Info]")]
    public GameObject goLevelInfo;
    public GameObject goNoneitem;
    public UIProgressbar expBar;
    public Text txtLevelInfoDes;

    /// <summary>
    /// Read from settings in Awake; at this level the info panel shows no next-level preview.
    /// </summary>
    int maxLv = -1;

    void Awake()
    {
        maxLv = CfgSettingValue.GetInt32("MaxLv");
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (isLevelUp)
        {
            goEffect_1.SetActive(false);
            goEffect_2.SetActive(false);
        }
        goLevelInfo.SetActive(false);
        goLevelUp.SetActive(false);
        goNoneitem.SetActive(false);

        // Emptied so the next SetData call builds its list from scratch and index 0 is its first
        // product.
        ltItemInfo.Clear();
    }

    /// <summary>
    /// 레벨업 정보를 보여줌
    /// </summary>
    /// <param name="prev">레벨업 이전 레벨</param>
    /// <param name="next">레벨업된 레벨</param>
    public static UILevel ShowLevelUp(int prev, int next)
    {
        UILevel ui = SingletoneObject<UIManager>.Instance.Show<UILevel>();
        if (null != ui)
            ui.SetDataLevelUp(prev, next);
        return ui;
    }

    /// <summary>
    /// 레벨정보를 보여줌
    /// </summary>
    public static UILevel ShowLevelInfo()
    {
        UILevel ui = SingletoneObject<UIManager>.Instance.Show<UILevel>();
        if (null != ui)
            ui.SetDataLevelInfo();
        return ui;
    }

    /// <summary>
    /// 레벨업 정보 데이터를 세팅함
    /// </summary>
    public void SetDataLevelUp(int prev, int next)
    {
        // The effects are turned on here and turned off in OnDisable only while isLevelUp is set.
        goEffect_1.SetActive(true);
        goEffect_2.SetActive(true);

        isLevelUp = true;
        int totalCash = 0;
        int totalGold = 0;
        CfgLv cfgLv = null;
        // Walks every level from prev up to but not including next; for prev 3 and next 5 it pays
        // the rewards of levels 3 and 4, skipping any level without a config.
        for (int i = prev; i < next; i++)
        {
            cfgLv = CfgLv.Get(i);
            if (cfgLv == null) continue;

            // Reward type 11 is paid as cash and every other type as coin. Each branch overwrites
            // the shown sprite and text with its own running total, so after a mixed run the panel
            // shows the type and total of the last level processed.
            if (cfgLv.reward_type == 11)
            {
                imgGoods.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "icon_cash");
                totalCash += cfgLv.reward_cnt;
                txtGoods.text = totalCash.ToString();
                SingletoneObject<UserManager>.Instance.IncreaseCash(cfgLv.reward_cnt);
            }
            else
            {
                imgGoods.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "icon_coin");
                totalGold += cfgLv.reward_cnt;
                txtGoods.text = totalGold.ToString();
                SingletoneObject<UserManager>.Instance.IncreaseCoin(cfgLv.reward_cnt);
            }

            int merchant_cnt = cfgLv.merchant_cnt;
            // A change in merchant count between this level and the following one marks a new
            // merchant. Counts 1 then 2 add 202, and only once even if several levels reach the
            // same count.
            CfgLv nextCfgLv = CfgLv.Get(i + 1);
            if (nextCfgLv != null)
            {
                if (merchant_cnt != nextCfgLv.merchant_cnt)
                {
                    if (!ltNewEggMerchant.Contains(MERCHANT_BASE_NO + nextCfgLv.merchant_cnt))
                        ltNewEggMerchant.Add(MERCHANT_BASE_NO + nextCfgLv.merchant_cnt);

                    merchant_cnt = nextCfgLv.merchant_cnt;
                }
            }
        }

        txtLevel.text = next.ToString();

        // Products and buildings opened between prev and next become entries marked as new (info
        // false), so UILevelItem shows a badge or a count for them.
        List<CfgProduct> ltCfgProduct = CfgProduct.GetList(prev, next);
        for (int i = 0; i < ltCfgProduct.Count; i++)
        {
            ltItemInfo.Add(new UILevelItemInfo(ltCfgProduct[i]));
            ltItemInfo[i].info = false;
        }

        List<CfgBuild> ltCfgBuild = CfgBuild.GetOpenList(prev, next);
        if (ltCfgBuild.Count > 0)
        {
            // Groups opened buildings by no_re so each kind appears once with how many were
            // opened; three buildings with the same no_re give one tile with count 3.
            Dictionary<int, int> ltSortedBuild = new Dictionary<int, int>();
            for (int i = 0; i < ltCfgBuild.Count; ++i)
            {
                CfgBuild cfgBuild = ltCfgBuild[i];

                if (ltSortedBuild.ContainsKey(cfgBuild.no_re))
                    ltSortedBuild[cfgBuild.no_re]++;
                else
                    ltSortedBuild.Add(cfgBuild.no_re, 1);

                // Buildings with no_re 1003 are still counted for display but are not passed to
                // the building notification.
                if (cfgBuild.no_re != 1003)
                    SingletoneObject<BuildingController>.Instance.Notification.AddBuilding(cfgBuild);
            }

            foreach (var itr in ltSortedBuild)
            {
                var newInfo = new UILevelItemInfo();
                newInfo.sprite = GameHelper.GetBuildingThumbnailSprite(itr.Key);
                newInfo.count = itr.Value;
                newInfo.info = false;
                ltItemInfo.Add(newInfo);
            }
        }

        // More than three entries need the taller 316 panel, otherwise 165. Scrolling is enabled
        // only beyond six entries, so five entries get the tall panel without scrolling.
        rtNewItems.sizeDelta = new Vector2(440f, ltItemInfo.Count > 3 ? 316 : 165);
        // Resets the content to the top before the scroller is cleared and refilled.
        rtContents.anchoredPosition = Vector2.zero;
        scrollRect.enabled = ltItemInfo.Count > 6;
        reuseableScroller.Clear();

        for (int i = 0; i < ltItemInfo.Count; ++i)
        {
            reuseableScroller.Add(ltItemInfo[i]);
        }

        goLevelUp.SetActive(true);
        goLevelInfo.SetActive(false);

        SingletoneObject<UserManager>.Instance.RefreshButtons();

        SoundManager.Play(ESoundEffect.USER_LV_UP, 0f, false);
    }

    /// <summary>
    /// 새로운 알 상인의 등장을 알림
    /// </summary>
    private void ShowNewEggMerchantEpisode()
    {
        if (ltNewEggMerchant.Count > 0)
        {
            for (int i = 0, max = ltNewEggMerchant.Count; i < max; ++i)
            {
                // Appends 01 to each merchant number to get its first episode, so 202 becomes
                // 20201. The list is rewritten in place and is read as episode numbers from here
                // on.
                ltNewEggMerchant[i] = int.Parse(string.Format("{0}01", ltNewEggMerchant[i])); // 1번째 에피소드..
            }

            // Only the first episode is shown here; EggMerchantEpisodeEnd continues with the rest.
            UIDialog.ShowEpisode(ltNewEggMerchant[0], EggMerchantEpisodeEnd);
        }
    }

    /// <summary>
    /// 새로운 알 상인 에피소드 종료 처리
    /// </summary>
    private void EggMerchantEpisodeEnd()
    {
        // The head of the list is the episode that just ended, and its dragon_no names the
        // merchant to announce. If either config is missing, the method returns before removing
        // the head, so the chain stops there.
        CfgEpisode cfgEpisode = CfgEpisode.Get(ltNewEggMerchant[0]);
        if (cfgEpisode == null)
        {
            HDebug.SLogError("cfgEpisode 값이 null이다.");
            return;
        }

        CfgMerchant cfgMerchant = CfgMerchant.Get(cfgEpisode.dragon_no);
        if (cfgMerchant == null)
        {
            HDebug.SLogError("cfgMerchant 값이 null이다.");
            return;
        }

        SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(SingletoneObject<BuildingController>.Instance.mapDragonSummon), 0.5f);

        if (ltNewEggMerchant == null)
        {
            ltNewEggMerchant = new List<int>();
            HDebug.SLogError("ltNewEggMerchant 값이 null이다.");
        }

        // Removing the head before building the callback makes index 0 the next episode. When the
        // list is empty, the alert closes with no follow-up and the chain ends.
        ltNewEggMerchant.RemoveAt(0);
        UIEventDelegate endFunc = null;

        if (ltNewEggMerchant.Count > 0)
        {
            endFunc = () =>
            {
                UIDialog.ShowEpisode(ltNewEggMerchant[0], EggMerchantEpisodeEnd);
            };
        }

        UIAlert.Show("TXT_ALARM", Localize.GetValueFormat("MSG_ADD_MERCHANT", cfgMerchant.LocalizeName), "BTN_OK", endFunc);
    }

    /// <summary>
    /// 레벨 정보 데이터를 세팅함
    /// </summary>
    public void SetDataLevelInfo()
    {
        // Marked as not a level-up so hiding this panel starts no tutorial or merchant episode.
        isLevelUp = false;

        txtLevel.text = UserManager.USER.lv.ToString();
        expBar.setValue(UserManager.USER.exp, SingletoneObject<UserManager>.Instance.NextLevelUpTotalExp);

        // At the maximum level there is nothing to preview, so the list stays empty and the
        // no-item marker is shown at the small panel height.
        if (UserManager.USER.lv == maxLv)
        {
            txtLevelInfoDes.text = Localize.GetValue("MSG_LVUP_MAX");

            goNoneitem.SetActive(true);
            rtNewItems.sizeDelta = new Vector2(440f, 165);
            reuseableScroller.Clear();
        }
        else
        {
            int nextLv = UserManager.USER.lv + 1;
            txtLevelInfoDes.text = Localize.GetValueFormat("MSG_LVUP_INFO", nextLv);

            // Previews what the single next level opens. Entries are marked info true so
            // UILevelItem hides badges and counts.
            List<CfgProduct> ltCfgProduct = CfgProduct.GetList(UserManager.USER.lv, nextLv);
            for (int i = 0; i < ltCfgProduct.Count; ++i)
            {
                ltItemInfo.Add(new UILevelItemInfo(ltCfgProduct[i]));
                ltItemInfo[i].info = true;
            }

            List<CfgBuild> ltCfgBuild = CfgBuild.GetOpenList(UserManager.USER.lv, nextLv);
            if (ltCfgBuild.Count > 0)
            {
                Dictionary<int, int> ltSortedBuild = new Dictionary<int, int>();
                for (int i = 0; i < ltCfgBuild.Count; ++i)
                {
                    CfgBuild cfgBuild = ltCfgBuild[i];

                    if (ltSortedBuild.ContainsKey(cfgBuild.no_re))
                        ltSortedBuild[cfgBuild.no_re]++;
                    else
                        ltSortedBuild.Add(cfgBuild.no_re, 1);
                }

                foreach (var itr in ltSortedBuild)
                {
                    var newInfo = new UILevelItemInfo();
                    newInfo.sprite = GameHelper.GetBuildingThumbnailSprite(itr.Key);
                    newInfo.count = itr.Value;
                    newInfo.info = true;

                    ltItemInfo.Add(newInfo);
                }
            }

            rtNewItems.sizeDelta = new Vector2(440f, ltItemInfo.Count > 3 ? 316 : 165);
            rtContents.anchoredPosition = Vector2.zero;
            scrollRect.enabled = ltItemInfo.Count > 6;
            reuseableScroller.Clear();

            for (int i = 0; i < ltItemInfo.Count; ++i)
            {
                reuseableScroller.Add(ltItemInfo[i]);
            }
        }

        goLevelUp.SetActive(false);
        goLevelInfo.SetActive(true);

        SingletoneObject<UserManager>.Instance.RefreshButtons();

        SoundManager.Play(ESoundEffect.POPUP_COMMON, 0f, false);
    }

    /// <summary>
    /// Hide가 완료되면 호출됨.
    /// </summary>
    public override void CompleteHide()
    {
        // Follow-up content runs only after a level-up, and only when no tutorial is already
        // playing. A pending tutorial number above zero is started instead of the merchant
        // episodes, which are then not shown from this hide.
        if (isLevelUp && !TutorialManager.IsPlaying)
        {
            // 다이얼로그가 표시되기 전에 다음 튜토리얼이 존재하는지 체크
            if (SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber > 0)
            {
                // 다음 튜토리얼이 준비 되었으므로 시작합니다.
                SingletoneObject<TutorialManager>.Instance.StartTutorial(SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber);
            }
            else
            {
                ShowNewEggMerchantEpisode();
            }
        }

        base.CompleteHide();

        // After the base hide, clears the user's next-level state, and only for the level-up
        // panel.
        if (isLevelUp)
        {
            SingletoneObject<UserManager>.Instance.m_bNextLevelState = false;
        }
    }

    /// <summary>
    /// Overrides the button OK.
    /// </summary>
    public override void OnButtonOK()
    {
        base.OnButtonOK();

        // 리뷰 권유
        if (UserManager.USER.lv == 3)
        {
            // At level 3 the review prompt is opened from the hide callback, so it appears after
            // this popup has closed. The review button calls WebManager.OpenURLMarker.
            Hide(() =>
            {
                UIConfirm.Show(new UIConfirm.UIConfirmInfo(UIConfirm.UIConfirmInfo.eConfirmType.REVIEW,
                   "TXT_REVIEW_TITLE", "MSG_REVIEW",
                   () =>
                   {
                       SingletoneObject<WebManager>.Instance.OpenURLMarker();
                   }, "BTN_REVIEW", null, "BTN_NO", false));
            });
        }
        else
        {
            Hide();
        }
    }
}

/// <summary>
/// Data for one scroller tile: a product or a group of buildings, with a count and a flag for
/// preview (info) or newly opened.
/// </summary>
public class UILevelItemInfo : ElementInfo
{
    public Sprite sprite;
    public bool info;
    public bool isItem;
    /// <summary>
    /// Defaults to 1, so product entries never show a "+N" count.
    /// </summary>
    public int count = 1;

    public UILevelItemInfo()
    {

    }

    /// <summary>
    /// Product entries take the item sprite and are flagged isItem, which UILevelItem draws at
    /// reduced scale.
    /// </summary>
    public UILevelItemInfo(CfgProduct cfgProudct)
    {
        this.sprite = GameHelper.GetItemSprite(cfgProudct.no);
        this.isItem = true;
    }
}
