/*
 * Builds a movable reputation popup with two views: one after the reputation rises, one showing
 * current reputation and the next reward. The static Show methods open the popup through
 * UIManager, then fill it with SetDataReputationUp or SetDataReputationInfo. Both fill methods
 * wrap UserManager's ltNewDragonInfo entries as UIDragonInfo, size the list area and feed the
 * reuseable scroller. OnDisable hides both views and empties the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 명성도 팝업
/// </summary>
[UIAttribute(Type = typeof(UIReputation), UniqueID = "UIReputation", PrefabPath = "Depth3/UIReputation/UIReputation", CanvasType = EUICanvasType.MIDDLE, IsMovable = true)]
public class UIReputation : UIBehaviour
{
	private const string ATLAS = "UI/Depth3/Depth3";

    /// <summary>
    /// Read only in OnDisable to decide whether the two effect objects are switched off, and reset
    /// to false there.
    /// </summary>
    private bool isReputationUp = false;        // true : 명성 상승, false : 단순 명성도 보기

    public RectTransform rtNewItems;            // 새롭게획득한몬스터 RectTransform
    public ScrollRect scrollRect;               // 획득한몬스터 스크롤뷰
    public ReuseableScroller reuseableScroller; // 획득 몬스터

    [Header("[Reputation Up]")]
    public GameObject goReputationUp;   // 명성 상승 루트
    public GameObject goEffect_1;       // 효과1
    public GameObject goEffect_2;       // 효과2
    public Text txtReputationDes;       // 명성도 설명

    [Header("[Reputation Info]")]
    public GameObject goReputationInfo; // 명성 정보 루트
    public GameObject goNoneDragon;     // 획득 몬스터 없음
    public Text txtReputation;          // 현재 명성도
    public Text txtNextReputation;      // 다음 명성에서 새로받는 몬스터 말풍선

    /// <summary>
    /// Wrapped entries handed to reuseableScroller by both fill methods; the list is emptied only
    /// in OnDisable.
    /// </summary>
    private List<UIDragonInfo> ltDragonInfo = new List<UIDragonInfo>();

    /// <summary>
    /// 명성 상승 팝업
    /// </summary>
    public static UIReputation ShowReputationUp()
    {
        // Show may return null, in which case no data is set and the caller receives null.
        UIReputation ui = SingletoneObject<UIManager>.Instance.Show<UIReputation>();
        if (null != ui)
            ui.SetDataReputationUp();

        return ui;
    }

    /// <summary>
    /// 명성 정보 팝업
    /// </summary>
    public static UIReputation ShowReputationInfo()
    {
        UIReputation ui = SingletoneObject<UIManager>.Instance.Show<UIReputation>();
        if (null != ui)
            ui.SetDataReputationInfo();

        return ui;
    }

    /// <summary>
    /// Turning off both view roots and the empty-state object means nothing is visible on the next
    /// show until a fill method activates one root.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (isReputationUp)
        {
            goEffect_1.SetActive(false);
            goEffect_2.SetActive(false);
        }

        this.goReputationUp.SetActive(false);
        this.goReputationInfo.SetActive(false);
        this.goNoneDragon.SetActive(false);

        ltDragonInfo.Clear();
        isReputationUp = false;
    }

    /// <summary>
    /// 명성 상승 설정
    /// </summary>
    public void SetDataReputationUp()
    {
        goEffect_1.SetActive(true);
        goEffect_2.SetActive(true);
        // The user's current reputation is formatted into the localized "MSG_FAMEUP" text.
        txtReputationDes.text = Localize.GetValueFormat("MSG_FAMEUP", UserManager.USER.Reputation);
        goNoneDragon.SetActive(false);

        List<DragonInfo> newDragonInfo = SingletoneObject<UserManager>.Instance.ltNewDragonInfo;
        for (int i = 0; i < newDragonInfo.Count; ++i)
        {
            // Entries are marked isNew true here, while the info view marks the same source
            // entries false.
            UIDragonInfo info = new UIDragonInfo(newDragonInfo[i]);
            info.eType = UIDragonInfo.EType.ReputationInfo;
            info.isNew = true;
            ltDragonInfo.Add(info);
        }
        // Height is 316 for more than three entries, else 165, and scrolling is enabled only above
        // six: 3 entries give 165 with no scroll, 5 give 316 with no scroll, 7 give 316 with
        // scrolling.
        this.rtNewItems.sizeDelta = new Vector2(440f, ltDragonInfo.Count > 3 ? 316 : 165);
        this.scrollRect.enabled = ltDragonInfo.Count > 6;
        // The scroller is cleared before re-adding so it shows only this fill's entries.
        this.reuseableScroller.Clear();
        for (int i = 0; i < ltDragonInfo.Count; ++i)
            this.reuseableScroller.Add(ltDragonInfo[i]);

        this.goReputationUp.SetActive(true);
        this.goReputationInfo.SetActive(false);

        // 버튼 데이터 갱신
        SingletoneObject<UserManager>.Instance.RefreshButtons();

        SoundManager.Play(ESoundEffect.USER_LV_UP);
    }
    /// <summary>
    /// 명성 정보 설정
    /// </summary>
    public void SetDataReputationInfo()
    {
        // 명성도 설정
        txtReputation.text = UserManager.USER.Reputation.ToString();

        // 몬스터 보유 리스트
        this.reuseableScroller.Clear();
        // A value of -1 takes the branch with the "MSG_FAMEUP_MAX" text, a fixed 165 height and
        // the no-monster object, leaving the scroller empty.
        if (SingletoneObject<UserManager>.Instance.NewDragonReputation == -1)
        {
            this.rtNewItems.sizeDelta = new Vector2(440f, 165f);
            // 다음 명성에서 획득 할 몬스터 정보 설정
            txtNextReputation.text = Localize.GetValue("MSG_FAMEUP_MAX");
            goNoneDragon.SetActive(true);
        }
        else
        {
            // 다음 명성에서 획득 할 몬스터 정보 설정
            txtNextReputation.text = Localize.GetValueFormat("MSG_FAMEUP_INFO", SingletoneObject<UserManager>.Instance.NewDragonReputation);

            List<DragonInfo> newDragonInfo = SingletoneObject<UserManager>.Instance.ltNewDragonInfo;
            for (int i = 0; i < newDragonInfo.Count; ++i)
            {
                UIDragonInfo info = new UIDragonInfo(newDragonInfo[i]);
                info.eType = UIDragonInfo.EType.ReputationInfo;
                info.isNew = false;
                ltDragonInfo.Add(info);
            }
            this.rtNewItems.sizeDelta = new Vector2(440f, ltDragonInfo.Count > 3 ? 316 : 165);
            this.scrollRect.enabled = ltDragonInfo.Count > 6;

            for (int i = 0; i < ltDragonInfo.Count; ++i)
                this.reuseableScroller.Add(ltDragonInfo[i]);
        }

        // The roots are set opposite to SetDataReputationUp so only the info view is active.
        this.goReputationUp.SetActive(false);
        this.goReputationInfo.SetActive(true);

        // 버튼 데이터 갱신
        SingletoneObject<UserManager>.Instance.RefreshButtons();

        SoundManager.Play(ESoundEffect.POPUP_COMMON);
    }

    public override void OnButtonOK()
    {
        base.OnButtonOK();
        // The popup hides itself after the base OK handling has run.
        this.Hide();
    }
}
