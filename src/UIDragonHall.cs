/*
 * Shows the dragon hall window with the player's profile, statistics and achievements in two
 * switchable panels. UpdateUI runs from SetData and on refresh. It first merges the user's server
 * lists with the config tables and sorts them, then fills both scrollers, the experience bar, the
 * thumbnail and the name. The achievement step total and the notification badge come from the same
 * pass over the sorted achievement list. OnEnable loads the scroller item prefabs on demand before
 * the base class runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using System.Linq;
using UnityEngine.Events;

[UI(
    Type = typeof(UIDragonHall),
    UniqueID = "UIDragonHall",
    PrefabPath = "Depth2/UIDragonHall/UIDragonHall",
    IsObjectUI = true,
    IsMovable = true
    )]
public class UIDragonHall : UIObjectBehaviour
{
    List<AchieveItemInfo> ltAchieveItem;                // 업적 정보 리스트
    List<CfgAchievements> ltCfgAchievements;            // 업적 Cfg 리스트

    List<StatisticsItemInfo> ltStatisticsItem;         // 드래곤보관소 정보 리스트
    List<CfgStatistics> ltCfgStatistics;                // 드래곤보관소 Cfg 리스트

    #region About Inspecter
    [Space(10)]
    [Header("[Profile]")]
    public GameObject goProfile;
    public Image imgThumbnail;
    public UIProgressbar expBar;
    public Text txtName;
    public Text txtLovelyCount;
    public ReuseableScroller rsProfileItem;

    [Header("[Achieve]")]
    public GameObject goAchieve;
    public Text txtAchieveCount;
    public Image imgNoti;
    public ReuseableScroller rsAchieveItem;
    #endregion

    #region Function
    void CheckScrollItem()
    {
        // Each prefab is loaded only when no preset is assigned, so a preset set in the inspector
        // takes priority.
        if (rsProfileItem.itemPreset == null)
        {
            string prefabPath = "Base/UI/Depth2/UIDragonHall/UIDragonHallProfileItem";
            rsProfileItem.itemPreset = ResourceManager.Instance.Load<GameObject>(prefabPath);
        }

        if (rsAchieveItem.itemPreset == null)
        {
            string prefabPath = "Base/UI/Depth2/UIDragonHall/UIDragonHallAchieveItem";
            rsAchieveItem.itemPreset = ResourceManager.Instance.Load<GameObject>(prefabPath);
        }
    }

    #endregion

    #region Override
    protected override void OnEnable()
    {
        CheckScrollItem();

        base.OnEnable();
    }

    void SortAchieveInfo()
    {
        // The list is taken by reference, so entries added below also land in the user's
        // achievement data whenever that list is not null.
        ltAchieveItem = UserManager.USER.ResAchieve.achieve;
        if (ltAchieveItem == null)
        {
            ltAchieveItem = new List<AchieveItemInfo>();
        }

        if (ltCfgAchievements == null)
        {
            ltCfgAchievements = DataManager.GetCfgList<CfgAchievements>();
        }

        // Placeholders are added only when the sizes differ, and only for rank-1 config rows, so
        // each acNo gets at most one new entry.
        if (ltAchieveItem.Count != ltCfgAchievements.Count)
        {
            for (int i = 0; i < ltCfgAchievements.Count; i++)
            {
                if (ltCfgAchievements[i].rank > 1)
                    continue;

                AchieveItemInfo achieveItemInfo = null;
                if (ltAchieveItem != null || ltAchieveItem.Count > 0)
                {
                    achieveItemInfo = ltAchieveItem.Find(item => item.acNo == ltCfgAchievements[i].no);
                }

                if (achieveItemInfo == null)
                {
                    achieveItemInfo = new AchieveItemInfo(ltCfgAchievements[i]);
                    ltAchieveItem.Add(achieveItemInfo);
                }
            }
        }

        // Claimable entries (stat 1) come first, then stat 0, then stat 2, each ordered by acNo.
        // For example, stat 1 with acNo 5 scores -995000, stat 0 with acNo 3 scores 3000, and stat
        // 2 with acNo 1 scores 2001000.
        ltAchieveItem.Sort((AchieveItemInfo x, AchieveItemInfo y) => {
            int xIndex = x.stat == 1 ? -1000000 : x.stat * 1000000;
            int yIndex = y.stat == 1 ? -1000000 : y.stat * 1000000;

            xIndex += x.acNo * 1000;
            yIndex += y.acNo * 1000;

            return xIndex - yIndex;
        });
    }

    void SortStatisticsInfo()
    {
        ltStatisticsItem = UserManager.USER.ResStatistics.statistics;
        if (ltStatisticsItem == null)
        {
            ltStatisticsItem = new List<StatisticsItemInfo>();
        }

        if (ltCfgStatistics == null)
        {
            ltCfgStatistics = DataManager.GetCfgList<CfgStatistics>();
        }

        // Each configured statistic without a user entry gets one built from its config row, so it
        // still appears in the profile list.
        if (ltStatisticsItem.Count != ltCfgStatistics.Count)
        {
            for (int i = 0; i < ltCfgStatistics.Count; i++)
            {
                StatisticsItemInfo statisticsItemInfo = null;
                if (ltStatisticsItem != null || ltStatisticsItem.Count > 0)
                {
                    statisticsItemInfo = ltStatisticsItem.Find(item => item.stNo == ltCfgStatistics[i].no);
                }

                if (statisticsItemInfo == null)
                {
                    statisticsItemInfo = new StatisticsItemInfo(ltCfgStatistics[i]);
                    ltStatisticsItem.Add(statisticsItemInfo);
                }
            }
        }

        // Orders statistics by stNo ascending.
        ltStatisticsItem.Sort((StatisticsItemInfo x, StatisticsItemInfo y) => {
            return x.stNo < y.stNo ? -1 : 1;
        });
    }

    public override void SetData(MapBuilding mapBuilding)
    {
        base.SetData(mapBuilding);

        UpdateUI();
    }
    #endregion

    #region Thumbnail
    public void SetUserThumbnail()
    {
        // Stops pending loads on the thumbnail image so that an earlier request cannot replace the
        // newly requested picture.
        imgThumbnail.StopAllCoroutines();

        GameHelper.GetProfileImage(GameHelper.EProfileAtlas.DragonHall,
                                   UserManager.USER.thumbnail,
                                   imgThumbnail);
    }

    public void SetUserName( string strName )
    {
        txtName.text = strName;
    }

    #endregion

    #region UpdateUI
    public override void UpdateUI( object param = null )
    {
        base.UpdateUI( param );

        SortAchieveInfo();

        SortStatisticsInfo();

        expBar.setValue( UserManager.USER.exp, UserManager.Instance.NextLevelUpTotalExp, 0, false );

        SetUserThumbnail();
        SetUserName( UserManager.USER.nick );

        // Both scrollers are cleared before refilling, so rows from a previous UpdateUI do not
        // pile up.
        rsProfileItem.Clear();
        // Reads the sorted list filled by SortStatisticsInfo.
        for( int i = 0; i < ltStatisticsItem.Count; ++i )
        {
            rsProfileItem.Add( i, ltStatisticsItem[i] );
        }

        var isComplete = false;
        var rank = 0;

        rsAchieveItem.Clear();
        for( int i = 0; i < ltAchieveItem.Count; ++i )
        {
            // 미션을 완료했으면 드래곤보관소에 노티 표시
            rank += ltAchieveItem[i].rank - 1;
            rsAchieveItem.Add( i, ltAchieveItem[i] );
            // isComplete latches once any entry is claimable; later entries cannot clear it.
            if( isComplete == false )
            {
                isComplete = ltAchieveItem[i].stat == 1;
            }
        }

        if( isComplete == true )
        {
            UIHelper.SetActive(imgNoti, true);
        }
        else
        {
            UIHelper.SetActive(imgNoti, false);
            // When nothing is claimable, the building's map icon is hidden as well.
            MapBuilding.HideMapUIIcon();
        }

        txtLovelyCount.text = UserManager.USER.lovely.ToString();
        txtAchieveCount.text = string.Format("{0}/{1}", rank, ltAchieveItem.Count * 4);
    }
    #endregion

    #region ButtonClickEvent
    public void OnButtonProfile()
    {
        // Each tab handler returns early when its panel is already visible, so repeated clicks
        // change nothing.
        if( goProfile.activeSelf )
        {
            return;
        }

        goProfile.SetActive( true );
        goAchieve.SetActive( false );
    }

    public void OnButtonEditThumbnail()
    {
        UISelectThumbnail uiSelectThumbnail = UIManager.Instance.Show<UISelectThumbnail>();
        uiSelectThumbnail.SetData();
    }

    public void OnButtonEditName()
    {
        UIManager.Instance.Show<UIEditName>();
    }

    public void OnButtonAchieve()
    {
        if( goAchieve.activeSelf )
        {
            return;
        }

        goProfile.SetActive( false );
        goAchieve.SetActive( true );
    }
    #endregion
}
