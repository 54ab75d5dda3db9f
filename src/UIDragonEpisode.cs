/*
 * Fills a reusable scroller cell for one dragon episode: title, reward count, up to three
 * required-dragon portraits, and a list of unlock conditions handed out while the condition button
 * is held. The episode is open only if any required earlier episode has been rewarded and every
 * required dragon is owned. That flag picks the play or the condition button and, together with
 * the reward state, decides the notification badge. Playing opens a dialog with GetReward as its
 * callback, and GetReward pays once, broadcasts an update and binds the cell again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDragonEpisode : MonoBehaviour, IReuseableScrollerElement {
    #region Field
    private UIDragonManagement.EpisodeInfo episodeInfo;
    private CfgEpisode cfgEpisode;
    /// <summary>
    /// Holds one array per goDragons slot, filled in Awake, listing the graphics whose material
    /// grayscale is set; goDragons may hold at most three entries to match.
    /// </summary>
    private UnityEngine.UI.Graphic[][] gpGrayScales = new UnityEngine.UI.Graphic[3][];   //goDragons 참조

    /// <summary>
    /// This single list is cleared on each bind and passed as-is to OnButtonDown.
    /// </summary>
    private List<UIDragonManagement.EpsidoeConditionInfo> ltCondition = new List<UIDragonManagement.EpsidoeConditionInfo>();

    public Text txtTitle;
    public GameObject goReward;
    public Text txtRewardCount;
    public Image imgCash;
    public UIButton btnPlay;
    public UIButton btnCondition;
    public Image imgNotification;

    public GameObject[] goDragons;
    public Image[] arrImgDragon;
    public Image[] arrImgDragonOuter;
    public Image[] arrImgDragonName;
    public Image[] arrImgDragonRare;
    public Text[] arrTxtDragonName;
    public Transform trConditionTarget;

    #endregion


    #region Methods
    void Awake() {
        // 회색여부 저장
        for (int i = 0; i < goDragons.Length; i++) {
            // Captured once per cell, so every later bind only changes the amount on these
            // materials.
            gpGrayScales[i] = GameHelper.SetGrayScaleChild(goDragons[i].transform);
        }
    }
    /// <summary>
    /// 초기 셋팅
    /// </summary>
    public void OnSetting(object obj) {
        episodeInfo = (UIDragonManagement.EpisodeInfo)obj;
        cfgEpisode = episodeInfo.cfgEpisode;
        txtTitle.text = Localize.GetValue(cfgEpisode.text_id_title);
        // For example, a reward of 50 shows "X50".
        txtRewardCount.text = string.Format("X{0}", cfgEpisode.reward);

        bool isOpen = true;
        ltCondition.Clear();
        // Counts the nonzero slots, e.g. need_dragon_1 = 12, need_dragon_2 = 7 and need_dragon_3 =
        // 0 give 2, so slots 0 and 1 are filled below and slot 2 is hidden.
        int conditionDragonCount = (cfgEpisode.need_dragon_1 > 0 ? 1 : 0) + (cfgEpisode.need_dragon_2 > 0 ? 1 : 0) + (cfgEpisode.need_dragon_3 > 0 ? 1 : 0);    // 필요 드래곤 숫자

        // 선행 에피소드 셋팅
        if (cfgEpisode.need_pre_episode > 0) {
            UIDragonManagement.EpsidoeConditionInfo info = new UIDragonManagement.EpsidoeConditionInfo();
            // 선행 에피소드가 있는 관련 드래곤 이름 번역
            string dragonName = Localize.GetValue(string.Format("DRAGON_{0}", CfgEpisode.Get(cfgEpisode.need_pre_episode).dragon_no));
            string episodeName = Localize.GetValue(string.Format("EPISODE_TITLE_{0}", cfgEpisode.need_pre_episode));

            info.text = Localize.GetValueFormat("TXT_EP_CON_PRE", dragonName, episodeName);
            info.trConditionTarget = trConditionTarget;

            // 선행 에피소드 보유 판정.
            info.valid = isOpen = DragonController.Instance.IsEpisodeRewarded(cfgEpisode.need_pre_episode);

            // 리스트에 조건 추가.
            ltCondition.Add(info);
        }

        // 필요 드래곤 갯수에 따라 드래곤 조각 갱신
        for (int i = 0; i < goDragons.Length; i++) {
            if (i >= conditionDragonCount) {
                goDragons[i].SetActive(false);
            } else {
                int noDragon = 0;
                switch(i) {
                    case 0: noDragon = cfgEpisode.need_dragon_1;    break;
                    case 1: noDragon = cfgEpisode.need_dragon_2;    break;
                    case 2: noDragon = cfgEpisode.need_dragon_3;    break;
                }

                // A dragon the controller lacks gets a config-only DragonInfo so its art still
                // shows; ownership is then judged by dIdx below.
                DragonInfo dragonInfo = DragonController.Instance.GetAllDragonInfo(noDragon);
                if (dragonInfo == null) {
                    dragonInfo = new DragonInfo(CfgDragon.Get(noDragon));
                }
                EDragonAttribute att = (EDragonAttribute)dragonInfo.CfgDragon.attribute;

                arrImgDragon[i].sprite = GameHelper.GetDragonIcon(noDragon);
                arrImgDragonOuter[i].color = GameHelper.GetDragonAttributeColor(dragonInfo.CfgDragon.attribute);
                // The sprite name uses the lowercased enum name of the attribute.
                arrImgDragonName[i].sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", string.Format("dranamebg_{0}", att.ToString().ToLower()));
                arrTxtDragonName[i].text = dragonInfo.CfgDragon.LocalizeName;
                arrImgDragonRare[i].sprite = GameHelper.GetDragonRaritySprite(dragonInfo.Rarity);
                arrImgDragonRare[i].SetNativeSize();

                UIDragonManagement.EpsidoeConditionInfo conditionInfo = new UIDragonManagement.EpsidoeConditionInfo();
                conditionInfo.text = Localize.GetValueFormat("TXT_EP_CON_DRAGON", arrTxtDragonName[i].text);
                conditionInfo.trConditionTarget = trConditionTarget;

                // A dIdx of 0 counts as not owned, which grays the portrait, fails this condition
                // and closes the episode.
                if (dragonInfo.dIdx == 0) {     // 보유하지 않은 드래곤
                    for (int j = 0; j < gpGrayScales[i].Length; j++) {
                        gpGrayScales[i][j].material.SetFloat("_GrayscaleAmount", 1f);
                    }
                    UIHelper.SetOutlineColor(arrTxtDragonName[i], EColorTable.Color110);

                    conditionInfo.valid = false;
                    
                    // Once false, isOpen stays false, so one missing dragon closes the episode
                    // even when the earlier-episode check passed.
                    if (isOpen)     //이전 조건 실패
                        isOpen = false;
                } else {    // 보유 드래곤
                    for (int j = 0; j < gpGrayScales[i].Length; j++) {
                        gpGrayScales[i][j].material.SetFloat("_GrayscaleAmount", 0f);
                    }
                    UIHelper.SetOutlineColor(arrTxtDragonName[i], GameHelper.GetDragonAttributeOutlineColor(dragonInfo.CfgDragon.attribute));

                    conditionInfo.valid = true;
                }

                ltCondition.Add(conditionInfo);
                goDragons[i].SetActive(true);
            }
        }

        bool isRewarded = DragonController.Instance.IsEpisodeRewarded(cfgEpisode.no);
        // The badge shows only for an open, unrewarded episode; the "new" sprite appears once and
        // is cleared, and later binds show the red point.
        if (isOpen && !isRewarded) {
            // 오픈조건 + 미보상 => 노티피케이션
            if(DragonController.Instance.Notification.IsNewEpisode(cfgEpisode.dragon_no, cfgEpisode.no)) {
                imgNotification.sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", "noti_new");
                DragonController.Instance.Notification.ClearNewEpisode(cfgEpisode.dragon_no);
            } else {
                imgNotification.sprite = ResourceManager.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement", "noti_redpoint");
            }
            imgNotification.SetNativeSize();
            UIHelper.SetActive(imgNotification, true);
        } else {
            UIHelper.SetActive(imgNotification, false);
        }

        UIHelper.SetActive(btnPlay, isOpen);
        UIHelper.SetActive(btnCondition, !isOpen);
        // The reward chip is hidden as soon as the episode is rewarded.
        goReward.SetActive(!isRewarded);
    }

    /// <summary>
    /// 에피소드 보상 지급
    /// </summary>
    private void GetReward() {
        // 보상받았는지 검증
        if (DragonController.Instance.IsEpisodeRewarded(cfgEpisode.no))
            return;

        // The check above keeps a repeated callback from paying twice; the reward is recorded
        // first, then cash is added from the cash icon's position and the reward is sent through
        // Operation.
        DragonController.Instance.AddEpsiodeReward(cfgEpisode.no);
        UserManager.Instance.IncreaseCash(cfgEpisode.reward, imgCash.transform.position);
        
        Operation.DragonEpisodeReward(cfgEpisode.dragon_no, cfgEpisode.no);
        
        // Other listeners can then update, such as episodes that need this one first, and the
        // rebind turns this cell's badge and reward chip off.
        MessageManager.NotifyObservers("UPDATE_UI", false);    //에피소드 선행조건 해제.
        OnSetting(episodeInfo);
    }

    /// <summary>
    /// 클릭 이벤트
    /// </summary>
    public void OnButtonPlayEpisode() {
        // GetReward is handed to the dialog, so the payout happens only when the dialog invokes
        // it.
        UIDialog.ShowEpisode(cfgEpisode.no, GetReward);
    }

    public void OnButtonDownCondition() {
        // Nothing is shown when the cell has no conditions or has not been bound yet.
        if (episodeInfo == null || ltCondition.Count == 0)
            return;
        episodeInfo.OnButtonDown.Invoke(ltCondition);
    }

    public void OnButtonUpCondition() {
        if (episodeInfo == null || ltCondition.Count == 0)
            return;
        // The same guard as the press handler keeps the release paired with it.
        episodeInfo.OnButtonUp.Invoke();
    }
    #endregion
}
