/*
 * Drives the map widget over an egg merchant NPC, choosing among three states by comparing the
 * merchant's end time et with server time: a friend-village help marker, a live countdown, or the
 * egg button once the time has passed. SetData binds the merchant info and calls UpdateUI, which
 * SetActiveUI(true) also runs. For the countdown, UpdateUI restarts the StartEggTimer coroutine
 * held in ieStartEggTimer; it ticks every frame until et is reached, then shows the button itself.
 * OnButtonUI acts only after et, either hatching directly or opening the egg deal window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIEggMerchant), PrefabPath = "MapUIEggMerchant")]
public class MapUIEggMerchant : MapUIBehaviour
{
    /// <summary>
    /// Null until SetData; UpdateUI returns early while it is null.
    /// </summary>
    MerchantInfo merchantInfo;
    IEnumerator ieStartEggTimer;
    /// <summary>
    /// Seconds since the current countdown started; reset to 0 in UpdateUI before each new timer
    /// and compared with fShowTime.
    /// </summary>
    float time;

    [Header("[MapUIEggMerchant]")]
    public GameObject goUI;
    public Text txtTime;
    public GameObject goEggFindTime;
    public GameObject goVisitHelp;
    [Space(10)]
    public UIButton btnEgg;

    Image _imgStayEgg;

    [Space(10)]
    public float fShowTime = 0.5f;    // 초기 노출 시간

    // 휴게중...
    public void SetStayEggImage(Sprite sp)
    {
        goVisitHelp.SetActive(false);

        if (_imgStayEgg == null)
        {
            _imgStayEgg = btnEgg.GetComponent<Image>();
        }
        _imgStayEgg.sprite = sp;
    }

    IEnumerator StartEggTimer()
    {
        goEggFindTime.SetActive(true);
        UIHelper.SetActive(btnEgg, false);

        goVisitHelp.SetActive(false);

        // Runs once per frame while the end time is in the future; each pass rewrites the clock
        // text from the remaining seconds.
        while (merchantInfo.et > WebManager.ServerTime)
        {
            txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", merchantInfo.et - WebManager.ServerTime);
            time += Time.deltaTime;
            // The clock stays visible for the first fShowTime seconds, e.g. 0.5 s, and after that
            // only for the merchant whose number matches LowFindEggTimeMerchant; the egg button is
            // hidden in both branches.
            if (time >= fShowTime && merchantInfo.no != NpcController.Instance.LowFindEggTimeMerchant)
            {
                goEggFindTime.SetActive(false);
                UIHelper.SetActive(btnEgg, false);
            }
            else
            {
                goEggFindTime.SetActive(true);
                UIHelper.SetActive(btnEgg, false);
            }

            yield return null;
        }

        // Reached once et <= ServerTime; the clock is swapped for the egg button without another
        // UpdateUI call.
        goEggFindTime.SetActive(false);
        UIHelper.SetActive(btnEgg, true);
    }

    public void SetActiveUI(bool value)
    {
        goUI.SetActive(value);

        if (value)
        {
            UpdateUI();
        }
    }

    public override void Init()
    {
        base.Init();
        goVisitHelp.SetActive(false);

        // Stops a running countdown but keeps the reference; UpdateUI stops and replaces it before
        // starting a new one.
        if (ieStartEggTimer != null)
        {
            StopCoroutine(ieStartEggTimer);
        }
    }

    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);
        MapNpc mapNpc = (MapNpc)mapObject;
        merchantInfo = mapNpc.merchantInfo;

        goVisitHelp.SetActive(false);

        UpdateUI();
    }

    public override void UpdateUI(object param = null)
    {
        base.UpdateUI(param);
        if (merchantInfo == null)
        {
            return;
        }

        // The friend-village check comes first, so visitors see the help marker even after the end
        // time.
        if (UserManager.IsVisitingFriendVillage)
        {
            VisitHelp();
        }
        else if (merchantInfo.et <= WebManager.ServerTime)
        {
            goEggFindTime.SetActive(false);

            // Position of this merchant in PosStayNpc; only the one at index 0 shows its egg
            // button, while -1 or a later index keeps it hidden.
            int idx = NpcController.Instance.PosStayNpc.FindIndex(item => { return item == merchantInfo.no; });

            SetStayEggImage(GameHelper.GetEggImage(merchantInfo.eNo));
            UIHelper.SetActive(btnEgg, idx == 0);
        }
        else if (!UserManager.IsVisitingFriendVillage)
        {
            // Resetting time restarts the fShowTime window for the new countdown.
            time = 0.0f;

            // The previous countdown is stopped first so that two coroutines never write the same
            // text and flags.
            if (ieStartEggTimer != null)
            {
                StopCoroutine(ieStartEggTimer);
                ieStartEggTimer = null;
            }
            ieStartEggTimer = StartEggTimer();
            StartCoroutine(ieStartEggTimer);
        }
    }

    public override void OnButtonUI()
    {
        // Pressing before the end time does nothing.
        if (merchantInfo.et <= WebManager.ServerTime)
        {
            if (TutorialManager.TutorialNo == (int)ETutorial.MAIN_TUTORIAL && TutorialManager.TutorialSequence == (int)EMainTutorialSeq.HATCH_SOLO_EGG)
            {
                TutorialManager.Instance.EndSequence();
            }

            base.OnButtonUI();

            // If any need entry of the merchant returned by GetReadyEggMerchantInfo has is_help ==
            // 1, Hatch is called directly, passing the visited friend's user number when visiting
            // and null otherwise; if not, the deal window opens for this merchant.
            if (NpcController.Instance.GetReadyEggMerchantInfo().need.FindIndex(d => { return d.is_help == 1; }) != -1)
            {
                Operation.Hatch(merchantInfo.no, UserManager.IsVisitingFriendVillage ? (int?)UserManager.OTHER_USER.uNo : null);
            }
            else
            {
                UIManager.Instance.Show<UIEggDeal>().SetData(merchantInfo);
            }
        }
    }

    // 튜토리얼 시퀀스 업데이트
    public override void TutorialSequenceUpdate()
    {
        base.TutorialSequenceUpdate();
        if (TutorialManager.TutorialNo != (int)ETutorial.MAIN_TUTORIAL)
        {
            return;
        }

        switch (TutorialManager.TutorialSequence)
        {
            // Only this tutorial step unlocks the egg button; other main tutorial steps leave it
            // as it is.
            case (int)EMainTutorialSeq.VILLAGE_SOLO_EGG_PART2:
                btnEgg.TutorialUnlock();
                break;
        }
    }

    public void VisitHelp()
    {
        goEggFindTime.SetActive(false);
        UIHelper.SetActive(btnEgg, false);
        goVisitHelp.SetActive(true);
    }
}
