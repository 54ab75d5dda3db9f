/*
 * Level-up popup. SetData grants the reward of each level from prev up to but not including next,
 * lists newly opened products and buildings in a reusable scroller, and queues merchant numbers.
 * The static Show methods open it through UIManager and call SetData. On hide, CompleteHide starts
 * a pending tutorial if there is one; otherwise it plays the queued merchant episodes.
 * EggMerchantEpisodeEnd then shows an alert whose OK button opens the next episode.
 * ltNewEggMerchant is filled by SetData and converted and consumed by the episode methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;

[UIAttribute(Type = typeof(UILevelUp), UniqueID = "LEVEL_UP", PrefabPath = "Depth3/UILevelUp/UILevelUp", CanvasType = EUICanvasType.MIDDLE, IsMovable = true)]
public class UILevelUp : UIBehaviour {
  private const string ATLAS = "UI/Depth3/Depth3";

  /// <summary>
  /// Added to a merchant count, so a count of 3 becomes 203.
  /// </summary>
  private const int MERCHANT_BASE_NO = 200;
  public RectTransform rtFrame;
  public TextMeshProUGUI txtLevel;
  public Image imgGoods;
  public TextMeshProUGUI txtGoods;
  public RectTransform rtNewItems;
  public ScrollRect scrollRect;
  public ReuseableScroller reuseableScroller;
  public GameObject goEffect_1;
  public GameObject goEffect_2;
  private CfgBuild cfgBuildDelivery;
  private CfgBuild cfgBuildAirport;
  private List<int> ltNewEggMerchant = new List<int>();

  /// <summary>
  /// Cached max level; -1 means it has not been read from settings yet.
  /// </summary>
  private int maxLv = -1;

  protected override void OnEnable() {
    base.OnEnable();

    goEffect_1.SetActive(true);
    goEffect_2.SetActive(true);
  }

  protected override void OnDisable() {
    base.OnDisable();

    goEffect_1.SetActive(false);
    goEffect_2.SetActive(false);
  }

  #region Show
  public static UILevelUp Show(int prev, int next) {
    var ui = SingletoneObject<UIManager>.Instance.Show<UILevelUp>();
    if (null != ui) {
      ui.SetData(prev, next);
    }
    return ui;
  }

  public static UILevelUp Show(int prev, int next, UIEventDelegate OnButtonEvent) {
    var ui = SingletoneObject<UIManager>.Instance.Show<UILevelUp>();
    if (null != ui) {
      ui.SetData(prev, next, OnButtonEvent);
    }
    return ui;
  }

  public void SetData(int prev, int next, UIEventDelegate OnButtonEvent = null) {
    if (maxLv == -1) {
      maxLv = CfgSettingValue.GetInt32("MaxLv");
    }
    // Returns before any reward is granted or any UI is filled.
    if (UserManager.USER.lv > maxLv)
      return;

    int cash = 0;
    int coin = 0;
    CfgLv cfgLv = null;
    // Rewards are credited at once. txtGoods shows the running total of whichever kind came last,
    // so coin 100 then cash 5 shows the cash icon and 5.
    for (int i = prev; i < next; ++i) {
      cfgLv = CfgLv.Get(i);
      if (cfgLv == null)
        continue;
      // 보석 
      if (cfgLv.reward_type == 11) {
        imgGoods.sprite = ResourceManager.Instance.LoadSpriteInAtlas(ATLAS, "icon_cash30");
        cash += cfgLv.reward_cnt;
        txtGoods.text = cash.ToString();
        SingletoneObject<UserManager>.Instance.IncreaseCash(cfgLv.reward_cnt);
      }
      // 코인
      else {
        imgGoods.sprite = ResourceManager.Instance.LoadSpriteInAtlas(ATLAS, "icon_coin30");
        coin += cfgLv.reward_cnt;
        txtGoods.text = coin.ToString();
        SingletoneObject<UserManager>.Instance.IncreaseCoin(cfgLv.reward_cnt);
      }

      var merchant_cnt = cfgLv.merchant_cnt;
      var nextCfgLv = CfgLv.Get(i + 1);
      // When the merchant count changes from level i to level i+1, 200 plus the new count is
      // queued once. For example, a change from 2 to 3 queues 203.
      if (nextCfgLv != null &&
        merchant_cnt != nextCfgLv.merchant_cnt) {
        if (!ltNewEggMerchant.Contains(MERCHANT_BASE_NO + nextCfgLv.merchant_cnt))
          ltNewEggMerchant.Add(MERCHANT_BASE_NO + nextCfgLv.merchant_cnt);

        merchant_cnt = nextCfgLv.merchant_cnt;
      }
    }

    txtLevel.text = next.ToString();

    List<UILevelUpItemInfo> ltItems = new List<UILevelUpItemInfo>();

    // 아이템
    var openItems = CfgProduct.GetList(prev, next);
    for (int i = 0; i < openItems.Count; ++i) {
      ltItems.Add(new UILevelUpItemInfo(openItems[i]));
    }

    // 건물
    var openBuilds = CfgBuild.GetOpenList(prev, next);
    if (openBuilds.Count > 0) {
      // Buildings are grouped by no_re, so two copies of one building become a single entry with
      // count 2, shown as "+2".
      Dictionary<int, int> idToCount = new Dictionary<int, int>();
      for (int i = 0; i < openBuilds.Count; ++i) {
        var cfgBuild = openBuilds[i];
        if (idToCount.ContainsKey(cfgBuild.no_re)) {
          ++idToCount[cfgBuild.no_re];
        }
        else {
          idToCount.Add(cfgBuild.no_re, 1);
        }

        if (cfgBuild.no_re != 1003 /*공항*/) {
          // 공항 제외
          SingletoneObject<BuildingController>.Instance.Notification.AddBuilding(cfgBuild);
        }
      }

      foreach (var item in idToCount) {
        var info = new UILevelUpItemInfo();
        info.sprite = GameHelper.GetBuildingThumbnailSprite(item.Key);
        info.count = item.Value;
        ltItems.Add(info);
      }
    }

    // With more than three items the frame and list grow taller. Scrolling is enabled only past
    // six items.
    rtFrame.sizeDelta = new Vector2(490, ltItems.Count > 3 ? 596 : 440);

    rtNewItems.sizeDelta = new Vector2(440, ltItems.Count > 3 ? 316 : 165);
    scrollRect.enabled = ltItems.Count > 6;

    SingletoneObject<UserManager>.Instance.RefreshButtons();

    reuseableScroller.Clear();
    for (int i = 0; i < ltItems.Count; ++i) {
      reuseableScroller.Add(ltItems[i]);
    }


    if (OnButtonEvent != null) {
      // Combines with any handlers already on m_OnButtonOKEvent instead of replacing them.
      m_OnButtonOKEvent += OnButtonEvent;
    }
  }

  public void ShowNewEggMerchantEpisode() {
    if (ltNewEggMerchant.Count > 0) {
      for (int i = 0; i < ltNewEggMerchant.Count; ++i) {
        // Appends "01" to the decimal digits, so merchant 203 becomes episode 20301. The list is
        // changed in place.
        ltNewEggMerchant[i] = int.Parse(string.Format("{0}01", ltNewEggMerchant[i]));
      }
      UIDialog.ShowEpisode(ltNewEggMerchant[0], EggMerchantEpisodeEnd);
    }
  }

  public void EggMerchantEpisodeEnd() {
    // Reads the head of the list, which is the episode just shown.
    var cfgEpisode = CfgEpisode.Get(ltNewEggMerchant[0]);
    var merchantCfg = CfgMerchant.Get(cfgEpisode.dragon_no);

    SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(SingletoneObject<BuildingController>.Instance.mapDragonSummon), 0.5f);

    // The head is removed after use. If more remain, the alert's OK button opens the next episode,
    // which chains through all of them.
    ltNewEggMerchant.RemoveAt(0);

    UIEventDelegate OnButtonEvent = null;
    if (ltNewEggMerchant.Count > 0) {
      OnButtonEvent = delegate () {
        UIDialog.ShowEpisode(ltNewEggMerchant[0], EggMerchantEpisodeEnd);
      };
    }

    UIAlert.Show(Localize.GetValue("TXT_ALARM"), Localize.GetValueFormat("MSG_ADD_MERCHANT", merchantCfg.LocalizeName), "OK", OnButtonEvent);
  }
  #endregion

  public override void PlayUIShowSound() {
    SoundManager.Play(ESoundEffect.USER_LV_UP);
  }

  public override void CompleteHide() {
    // A pending tutorial takes precedence; merchant episodes are shown only when none is pending
    // and no tutorial is playing.
    if (!TutorialManager.IsPlaying) {
      if (SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber > 0) {
        SingletoneObject<TutorialManager>.Instance.StartTutorial(SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber);
      } else {
        ShowNewEggMerchantEpisode();
      }
    }

    base.CompleteHide();
    SingletoneObject<UserManager>.Instance.m_bNextLevelState = false;
  }

  public override void OnButtonOK() {
    base.OnButtonOK();

    Hide();
  }
}

public class UILevelUpItemInfo : PartsInfo {
  public Sprite sprite;
  public bool isItem;
  public int count = 1;
  public UILevelUpItemInfo() { }

  public UILevelUpItemInfo(CfgProduct cfgProudct) {
    sprite = GameHelper.GetItemSprite(cfgProudct.no);
    isItem = true;
  }
}
