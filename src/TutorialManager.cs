/*
 * Runs scripted tutorials. StartTutorial or StartSuspendedTutorial loads a tutorial's config and
 * its list of dialog steps, hides HUD elements, opens UIDialog and enters a step through
 * StartSequence. Each step calls SequenUpdate, which passes control to the handler for the running
 * tutorial (Tutorial_10000 or Tutorial_10040), keyed by the current step's sequence number.
 * Handlers unlock map objects, move the camera and often call EndSequence or MoveSequence to
 * advance. When the step index passes the end of the list, EndTutorial records completion and then
 * either waits for the reward web response or calls CheckNextTutorial. The state shared between
 * these methods is cfgTutorial (non-null while a tutorial runs), the step list with its index, and
 * the user's TutorialInfo, which holds the saved number, the saved step and the completed list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JsonFx.Json;
using UnityCustomDebug;

//튜토리얼 담당
public class TutorialManager : SingletoneObject<TutorialManager>, IWebResponseHandler
{
    /// <summary>
    /// Values are tutorial numbers compared against cfgTutorial.no. Only TEST_1, TEST_2, TEST_3 and
    /// TEST_5 have branches in this class.
    /// </summary>
    private enum ETutorial
    {
        None        = 0,
        TEST_1      = 10000,    //UI 테스트            완료

        //튜토리얼 인게임 
        TEST_2      = 10010,    //배달하기(하코이)     완료
        TEST_3      = 10020,    //야생 마을 복구(프앙)
        TEST_4      = 10030,    //우편물(우편함)
        TEST_5      = 10040,    //몬스터(금지지역)     완료
        TEST_6      = 10050,    //금지 지역 사격
    }

    /// <summary>
    /// Steps of the running tutorial, indexed by sequenceIndex. The list is replaced on each start
    /// and emptied by Init.
    /// </summary>
    private List<CfgTutorialDialog> ltCfgTutorialDialog = null;

    /// <summary>
    /// Callbacks combined by AddTutorialEndAction. EndTutorial invokes them once and then drops
    /// them.
    /// </summary>
    private UnityAction tutorialEndAction = null;

    //------------------------------------------------------------------------------------------------------
    #region private

    private const int kNPCMerchant = 201;

    /// <summary>
    /// Read from the current user on every access, so writes to no, seq or complete go straight
    /// into that user object. IsSuspended and IsCompletedTutorial treat a null value as no saved
    /// progress and nothing completed.
    /// </summary>
    private TutorialInfo tutorialInfo
    {
        get { return UserManager.USER.tutorial; }
    }

    /// <summary>
    /// Sequence number that StartSequence records just before SequenUpdate runs, so SequenUpdate
    /// can tell whether its handler moved to another step.
    /// </summary>
    private int oldSequence = 0;
    /// <summary>
    /// Zero-based position in ltCfgTutorialDialog. Sequence numbers map to it as sequence minus one
    /// in MoveSequence and on resume.
    /// </summary>
    private int sequenceIndex = 0;

    #endregion //private

    //------------------------------------------------------------------------------------------------------
    #region public

    public UIDialog UIDialog
    {
        get;
        private set;
    }

    public CfgTutorial cfgTutorial
    {
        get;
        private set;
    }

    public CfgTutorialDialog cfgTutorialDialog
    {
        get;
        private set;
    }

    public CfgTutorialDialog tutorialDialog
    {
        // Returns null once the index runs past the list, and TutorialSequence then reports -1.
        get { return sequenceIndex < ltCfgTutorialDialog.Count ? ltCfgTutorialDialog[sequenceIndex] : null; }
    }

    #region static

    public int ShouldProceedTutorialNumber
    {
        get
        {
            // Returns 10000 until that number is in the completed list, and 0 after that.
            // CheckNextTutorial uses it to decide whether another tutorial follows.
            int tutorialNo = 0;

            /*
             * 최초 유저 생성후에는 튜토리얼을 진행해야 함
             */
            if (IsCompletedTutorial((int)ETutorial.TEST_1) == false)
                tutorialNo = (int)ETutorial.TEST_1;

            return tutorialNo;
        }
    }

    //튜토리얼 번호
    public static int TutorialNo
    {
        // Reads 0 when there is no instance or no config loaded. CheckNextTutorial clears
        // cfgTutorial, and that is what turns IsPlaying false.
        get { return null == Instance || null == Instance.cfgTutorial ? 0 : Instance.cfgTutorial.no; }
    }

    //튜토리얼 진행 시퀀스
    public static int TutorialSequence
    {
        // Returns -1 when there is no instance or no current step.
        get { return null == Instance || null == Instance.tutorialDialog ? -1 : Instance.tutorialDialog.sequence; }
    }

    public static bool IsPlaying
    {
        get { return 0 < TutorialNo; }
    }

    /// <summary>
    /// 진행중인지 체크해서 중지 상태를 반납
    /// </summary>
    public bool IsSuspended
    {
        get
        { 
            if (tutorialInfo == null)
                return false;

            // A saved tutorial number above zero counts as an interrupted tutorial that can be
            // resumed.
            return 0 < tutorialInfo.no;
        }
    }

    #endregion //static

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // Drops the loaded tutorial so IsPlaying reads false. It also wipes saved progress, so a
        // later StartSuspendedTutorial finds nothing to resume.
        cfgTutorial = null;
        cfgTutorialDialog = null;
        sequenceIndex = 0;

        //중단됐던 튜토리얼(튜토리얼번호, 시쿼즈)이 있다면 초기화
        if (IsSuspended)
            ClearSuspendedTutorial();

        if (ltCfgTutorialDialog != null)
            ltCfgTutorialDialog.Clear();
    }

    /// <summary>
    /// 완료 여부 체크
    /// </summary>
    /// <param name="tutorialNo">튜토리얼 번호</param>
    /// <returns></returns>
    public bool IsCompletedTutorial(int tutorialNo)
    {
        // A missing info object or completed list counts as not completed, so
        // ShouldProceedTutorialNumber then returns 10000.
        if (tutorialInfo == null || tutorialInfo.complete == null)
            return false;

        return tutorialInfo.complete.Contains(tutorialNo);
    }

    #endregion

    #region Start

    /// <summary>
    /// 튜토리얼 시작 체크
    /// </summary>
    public void StartTutorial(int tutorialNo)
    {
        //튜토리얼 진행 중이거나 신규 유저가 아닌 경우는 실행시키지 않음
        if (IsPlaying || IsCompletedTutorial(tutorialNo))
            return;

        // StartSequence hides these same elements again at every step, and EndTutorial shows them
        // again.
        SingletoneObject<UserManager>.Instance.HideBottomButtons();
        SingletoneObject<UserManager>.Instance.HideQuestObject();
        SingletoneObject<UserManager>.Instance.HideEventObject();

        UIDialog = UIManager.Instance.Show<UIDialog>();

        // cfgTutorial must be set first, because TutorialNo in the switch below and StartSequence
        // both read it. The list is indexed at 0 without a check, so the tutorial needs at least
        // one step.
        cfgTutorial = CfgTutorial.Get(tutorialNo);
        ltCfgTutorialDialog = CfgTutorialDialog.GetTutorialDialogs(tutorialNo);
        sequenceIndex = 0;
        cfgTutorialDialog = ltCfgTutorialDialog[sequenceIndex];

        int tutoNo = TutorialNo;

        // Per-tutorial map setup before the first step. For 10010 and 10020 the camera is forced
        // to a building, which is then unlocked and shows its UI. For 10040 all UI is hidden and
        // the monster tutorial starts.
        switch (tutoNo)
        {
            case (int)ETutorial.TEST_2:
                SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapDelivery);
                SingletoneObject<BuildingController>.Instance.mapDelivery.TutorialUnlock();
                SingletoneObject<BuildingController>.Instance.mapDelivery.ShowUI();
                break;
            case (int)ETutorial.TEST_3:
                SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapAirport);
                SingletoneObject<BuildingController>.Instance.mapAirport.TutorialUnlock();
                SingletoneObject<BuildingController>.Instance.mapAirport.ShowUI();
                break;
            case (int)ETutorial.TEST_5:
                UIManager.Instance.HideAll();
                SingletoneObject<MonsterController>.Instance.StartTutorial();
                break;
        }

        UIDialog.StartTutorial();

        StartSequence();

        MessageManager.NotifyObservers("TUTORIAL_START", TutorialNo);
    }

    /// <summary>
    /// 중단됐던 튜토리얼(튜토리얼번호, 시쿼즈)이 있다면 다시 시작
    /// </summary>
    public void StartSuspendedTutorial()
    {
        if (IsSuspended == false)
            return;

        // A saved tutorial that is already complete is not resumed, and its saved number and step
        // are left as they are.
        if (IsCompletedTutorial(tutorialInfo.no))
            return;

        SingletoneObject<UserManager>.Instance.HideBottomButtons();
        SingletoneObject<UserManager>.Instance.HideQuestObject();
        SingletoneObject<UserManager>.Instance.HideEventObject();

        UIDialog = UIManager.Instance.Show<UIDialog>();

        cfgTutorial = CfgTutorial.Get(tutorialInfo.no);
        ltCfgTutorialDialog = CfgTutorialDialog.GetTutorialDialogs(tutorialInfo.no);
        // The saved step is one-based. For example, seq 32 resumes at index 31.
        sequenceIndex = tutorialInfo.seq - 1;
        cfgTutorialDialog = ltCfgTutorialDialog[sequenceIndex];

        UIDialog.StartTutorial();

        //중단됐던 Sequence에서 다시 시작
        StartSequence();
    }

    public void ClearSuspendedTutorial()
    {
        // Zeroing both fields makes IsSuspended false. SequenUpdate calls this after its handler
        // runs, so handlers see IsSuspended as true only on the first step after a resume.
        tutorialInfo.no = 0;
        tutorialInfo.seq = 0;
    }

    public void AddTutorialEndAction(UnityAction action)
    {
        // A null action is ignored. Other actions are combined into the multicast delegate.
        if (action != null)
            tutorialEndAction += action;
    }

    #endregion //Start

    //------------------------------------------------------------------------------------------------------
    #region Sequence

    /// <summary>
    /// Sequence 시작
    /// </summary>
    public void StartSequence()
    {
        SingletoneObject<UserManager>.Instance.HideBottomButtons();
        SingletoneObject<UserManager>.Instance.HideQuestObject();
        SingletoneObject<UserManager>.Instance.HideEventObject();

        // When a step is flagged with save_sequence 1, its tutorial number and sequence are sent
        // through Operation so the tutorial can resume from this point.
        if (cfgTutorialDialog.save_sequence == 1)
            Operation.TutorialSaveSequence(TutorialNo, TutorialSequence);

        // The handler may call EndSequence or MoveSequence synchronously, which starts the next
        // step recursively, and that nested call opens its own dialog. The sequence is captured
        // first so UIDialog.StartSequence runs here only if the step did not change.
        int startSequence = TutorialSequence;
        oldSequence = startSequence;

        SequenUpdate();

        if (startSequence == TutorialSequence)
            UIDialog.StartSequence();
    }

    public void SequenUpdate()
    {
        // Read before the handler runs, because a nested StartSequence overwrites oldSequence.
        int startSequence = oldSequence;
        int tutoNo = TutorialNo;

        switch (tutoNo)
        {
            case (int)ETutorial.TEST_1: Tutorial_10000(); break;
            case (int)ETutorial.TEST_5: Tutorial_10040(); break;
        }

        // Clears the saved progress once the first step after a resume has been handled.
        if (IsSuspended)
            ClearSuspendedTutorial();

        //같은 시퀀스에서 다시 시작되는것도 있으니 체크
        if (startSequence == TutorialSequence)
            MessageManager.NotifyObservers("TUTORIAL_SEQUENCE_UPDATE");
    }

    /// <summary>
    /// 시퀀스 종료
    /// </summary>
    public void EndSequence()
    {
        if (IsPlaying)
        {
            // Moves to the next list entry. Past the last entry, EndTutorial runs instead.
            ++sequenceIndex;

            if (sequenceIndex < ltCfgTutorialDialog.Count)
            {
                cfgTutorialDialog = ltCfgTutorialDialog[sequenceIndex];
                StartSequence();
            }
            else
                EndTutorial();
        }
    }

    /// <summary>
    /// 시퀀스 이동
    /// </summary>
    public void MoveSequence(int sequence)
    {
        if (IsPlaying)
        {
            // Sequence N maps to index N minus one. For example, MoveSequence(34) selects index
            // 33, and a number beyond the list ends the tutorial.
            sequenceIndex = sequence - 1;

            if (sequenceIndex < ltCfgTutorialDialog.Count)
            {
                cfgTutorialDialog = ltCfgTutorialDialog[sequenceIndex];
                StartSequence();
            }
            else
                EndTutorial();
        }
    }
    #endregion //Sequence

    //------------------------------------------------------------------------------------------------------
    #region End

    /// <summary>
    /// 튜토리얼 최종 보상 지급
    /// </summary>
    private void TutorialReward()
    {
    }

    /// <summary>
    /// 튜토리얼 끝
    /// </summary>
    private void EndTutorial()
    {
        SingletoneObject<UserManager>.Instance.ShowBottomButtons();
        SingletoneObject<UserManager>.Instance.ShowQuestObject();
        SingletoneObject<UserManager>.Instance.ShowEventObject();

        // The delegate is copied, invoked, and then the field is nulled, so each registered action
        // runs once per tutorial end.
        UnityAction endAction = tutorialEndAction;

        if (endAction != null)
        {
            endAction();
            tutorialEndAction = null;
        }

        // Creates the completed list on first use, so IsCompletedTutorial sees the new entry at
        // once.
        if (tutorialInfo.complete == null)
            tutorialInfo.complete = new List<int>();

        // TutorialNo is still valid here, because cfgTutorial is cleared only in
        // CheckNextTutorial.
        tutorialInfo.complete.Add(TutorialNo);

        Operation.TutorialComplete(TutorialNo);

        UIDialog.EndTutorial();

        // If the config has reward text, the class listens for the reward web response.
        // OnWebResponse then shows an alert whose button calls CheckNextTutorial. Otherwise
        // CheckNextTutorial runs right away.
        if (cfgTutorial.reward != string.Empty)
            WebManager.AddListenerWebResponse(this);
        else
            CheckNextTutorial();
    }

    /// <summary>
    /// 다음 튜토리얼 체크
    /// </summary>
    private void CheckNextTutorial()
    {
        // The number is captured before the config is cleared so that TUTORIAL_END can still carry
        // it.
        int tutorialNo = TutorialNo;

        cfgTutorial = null;
        cfgTutorialDialog = null;

        MessageManager.NotifyObservers("TUTORIAL_END", tutorialNo);

        // If tutorial 10000 is still incomplete, all UI is hidden and it is started next.
        if(ShouldProceedTutorialNumber > 0)
        {
            UIManager.Instance.HideAll();
            StartTutorial(ShouldProceedTutorialNumber);
        }
        else
        {
            // EndTutorial's ShowBottomButtons came while the tutorial still counted as playing,
            // which it refuses; the bottom buttons come back here, once it no longer does.
            SingletoneObject<UserManager>.Instance.ShowBottomButtons();
            // With no tutorial to follow, GLink's executeHome runs and observers get
            // TUTORIAL_NO_PROCEED.
            GLink.sharedInstance().executeHome();
            MessageManager.NotifyObservers("TUTORIAL_NO_PROCEED");
        }
    }

    #endregion //End

    #region Tutorial

    //------------------------------------------------------------------------------------------------------
    #region 0000번 테스트

    /// <summary>
    /// 0000번 튜토리얼
    /// </summary>
    public void Tutorial_10000()
    {
        MapNpc mapNpc = null;
        MapField mapField = null;
        MapBuilding mapBuilding = null;

        // Each case is keyed by the current step's sequence number. Steps with no case only show
        // their dialog. Cases that call EndSequence, directly or as a camera callback, advance
        // without a dialog tap.
        switch (TutorialSequence)
        {
            case 1:
				// Step 1 hides the dragon summon icon and activates the merchant NPC (id 201). It
				// sets the merchant's et to two units past server time and sends the merchant to
				// find an egg at tile 31, 32.
				SingletoneObject<BuildingController>.Instance.mapDragonSummon.HideMapUIIcon();

				mapNpc = SingletoneObject<NpcController>.Instance.GetMapNpc(kNPCMerchant);
				if (mapNpc != null)
				{
					UIHelper.SetActive(mapNpc, true);
					mapNpc.bStartUpdate = true;
					mapNpc.merchantInfo.et = WebManager.ServerTime + 2;

					mapNpc.FindEgg(SingletoneObject<MapManager>.Instance.GetTile(31, 32));
				}
				else
				{
					HDebug.SLogError("mapNpc 값이 null이다.");
				}
                break;

            case 11:
                mapNpc = SingletoneObject<NpcController>.Instance.GetMapNpc(kNPCMerchant);
                if (mapNpc != null)
                {
                    // EndSequence is passed as the camera move's callback, so the next step starts
                    // from that callback instead of here.
                    SingletoneObject<MapManager>.Instance.mapCamera.Move(mapNpc.transform.position, 0.2f, 1, true, EndSequence);
                }
                else
                {
                    HDebug.SLogError("mapNpc 값이 null이다.");
                }
                break;

            case 12:
                mapNpc = SingletoneObject<NpcController>.Instance.GetMapNpc(kNPCMerchant);
                if (mapNpc != null)
                {
                    // Unlocks the merchant for the tutorial, then advances to the next step
                    // straight away.
                    mapNpc.TutorialUnlock();
                }
                else
                {
                    HDebug.SLogError("mapNpc 값이 null이다.");
                }
                EndSequence();
                break;                

            case 18: // IsSuspended 체크를 위한 임시값
                // Step 18 acts only right after a resume. With no eggs it goes back to step 1.
                // Otherwise it reopens the egg popup for the user's first egg if the popup is not
                // already open.
                if (IsSuspended)
                {
					if (UserManager.USER.eggs.Count == 0)
					{
						MoveSequence (1);
						break;
					}

                    if (UIManager.Instance.IsOpenUI<UIGetEggPopup>() == false)
                    {
                        {
							UIGetEggPopup uIGetEggPopup = UIManager.Instance.Show<UIGetEggPopup> ();
	                        
							if (uIGetEggPopup != null)
							{
								uIGetEggPopup.SetData (UserManager.USER.eggs [0]);
							}
							else
							{
								HDebug.SLogError ("uIGetEggPopup 값이 null이다.");
							}
                        }
                    }
                }

                break;

            case 20:
                // Step 20 sets blockNextSequence, and step 22 clears it again.
                UIDialog.blockNextSequence = true;
                break;

            case 22:
                UIDialog.blockNextSequence = false;
                // The dragon stone takes the touch that opens its screen, where step 23 waits.
                SingletoneObject<BuildingController>.Instance.mapDragonSummon.TutorialUnlock();
                break;

            case 25:
				// Steps 25 and 29 reopen the dragon summon screen if it is not open, which covers
				// a resume at either step.
				if (UIManager.Instance.IsOpenUI<UIDragonSummon>() == false)
				{
					UIDragonSummon uIDragonSummon = UIManager.Instance.Show<UIDragonSummon>();

					if(uIDragonSummon != null)
					{
						uIDragonSummon.SetData();
					}
					else
					{
						HDebug.SLogError("uIDragonSummon 값이 null이다.");
					}
				}
                break;

            case 29:
                if (UIManager.Instance.IsOpenUI<UIDragonSummon>() == false)
                {
                    UIDragonSummon uIDragonSummon = UIManager.Instance.Show<UIDragonSummon>();
                    if (uIDragonSummon != null)
                    {
                        uIDragonSummon.SetData();
                    }
                    else
                    {
                        HDebug.SLogError("uIDragonSummon 값이 null이다.");
                    }
                }
                break;

            case 32:                
                // A resume saved at step 32 jumps ahead to step 34.
                if(IsSuspended && tutorialInfo.seq == 32)
                {
                    MoveSequence(34);
                }                
                break;

            case 41:
				// Steps 41 and 52 move the camera to field Eden01 and advance from the camera
				// callback. Steps 42 and 53 unlock that field.
				mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>((int)EMapBuildingType.Eden01);
				if (mapField != null)
					SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapField), 0.2f, 1, true, EndSequence);
				else
				{
					HDebug.SLogError("mapField 값이 null이다.");
				}
                break;

            case 42:
				mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>((int)EMapBuildingType.Eden01);
				if (mapField != null)
				{
					mapField.TutorialUnlock();
				}
				else
				{
					HDebug.SLogError("mapField 값이 null이다.");
				}
                break;

            case 44: //배 가루가 다 차있는지는 확인 안함 중간에서 나갔다 와야됨
				// Loops over the field types from Eden01 to Eden06 by enum value, inclusive.
				// Missing fields are skipped, and each field that has finished growing is
				// unlocked.
				for (int i = (int)EMapBuildingType.Eden01; i <= (int)EMapBuildingType.Eden06; ++i)
				{
					mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>(i);

					if (null == mapField)
						continue;
					
                    if (mapField.GrowComplete)
						mapField.TutorialUnlock();
				}
                break;

            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
                // On a resume in steps 45 to 49, every grown field is unlocked. Only the first
                // grown field found gets the camera moved to it and its UI opened. If no field has
                // grown, the tutorial jumps to step 50.
                if (IsSuspended)
                {
                    bool bOpenField = false;
					for (int i = (int)EMapBuildingType.Eden01; i <= (int)EMapBuildingType.Eden06; ++i)
					{
						mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>(i);

						if (null == mapField)
							continue;
						
                        if (mapField.GrowComplete)
                        {
                            mapField.TutorialUnlock();
                            if (false == bOpenField)
                            {
                                SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapField), 0.2f, 1);
                                mapField.ShowUI();
                                mapField.TutorialUnlock();
                                bOpenField = true;
                            }

                        }
                    }

                    if(false == bOpenField)
                    {
                        MoveSequence(50);
                    }
                }
                break;

            case 52:
				mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>((int)EMapBuildingType.Eden01);
				if (mapField != null)
					SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapField), 0.2f, 1, true, EndSequence);
				else
				{
					HDebug.SLogError("mapField 값이 null이다.");
				}
                break;

            case 53:
				mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>((int)EMapBuildingType.Eden01);
				if (mapField != null)
				{
					mapField.TutorialUnlock();
				}
				else
				{
					HDebug.SLogError("mapField 값이 null이다.");
				}
                break;

            case 55: //파종 비었는지 체크 안해봄
				// Unlocks every existing field from Eden01 to Eden06, whatever its state.
				for (int i = (int)EMapBuildingType.Eden01; i <= (int)EMapBuildingType.Eden06; ++i)
				{
					mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>(i);					
					if (null == mapField)
						continue;

                    mapField.TutorialUnlock();
                }
                break;


            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
                // Works like steps 45 to 49, but looks for empty fields instead of grown ones. If
                // none is found, the tutorial jumps to step 61.
                if (IsSuspended)
                {
                    bool bOpenField = false;
					for (int i = (int)EMapBuildingType.Eden01; i <= (int)EMapBuildingType.Eden06; ++i)
					{
						mapField = SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>(i);					

						if (null == mapField)
							continue;

                        if (mapField.EmptyField)
                        {
                            mapField.TutorialUnlock();
                            if(false == bOpenField)
                            {
                                SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapField), 0.2f, 1);
                                mapField.ShowUI();
                                mapField.TutorialUnlock();
                                bOpenField = true;
                            }

                        }
                    }

                    if(false == bOpenField)
                    {
                        MoveSequence(61);
                    }
                }
                break;

            case 61:
				// Closes an open field screen only when this step was not reached by a resume.
				if (IsSuspended == false)
				{
					if (UIManager.Instance.IsOpenUI<UIField>())
						UIManager.Instance.Hide<UIField>();
				}
				break;

            case 62:
                MapNpc npc = SingletoneObject<NpcController>.Instance.GetMapNpc(kNPCMerchant);
                // Re-enables the merchant NPC if it is inactive.
                if (UIHelper.IsActiveSelf(npc) == false)
                {
                    UIHelper.SetActive(npc, true);
                }
                break;
            


            case 63:
                // Unlocks the shop button and advances at once without waiting for a tap.
                UIButton uIButton = SingletoneObject<UserManager>.Instance.tsShop.GetComponent<UIButton>();
                if (uIButton != null)
                {
                    uIButton.TutorialUnlock();
                }
                else
                {
                    HDebug.SLogError("uIButton 값이 null이다.");
                }

                EndSequence();
                break;

            case 71:
				mapBuilding = SingletoneObject<BuildingController>.Instance.GetMapBuilding((int)EMapBuildingType.CapsuleHouse);
				if (mapBuilding != null)
				{
					mapBuilding.TutorialUnlock();

					// On a resume where the capsule house's et has already passed, the tutorial
					// skips to step 76. Otherwise the camera moves to the building and the step
					// advances from the camera callback.
					if (IsSuspended && mapBuilding.BuildingInfo.et <= WebManager.ServerTime)
						MoveSequence(76);
					else
						SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapBuilding), 0.2f, 1, true, EndSequence);
				}
				else
				{
					HDebug.SLogError("mapBuilding 값이 null이다.");
				}
                break;

            case 76:
				mapBuilding = SingletoneObject<BuildingController>.Instance.GetMapBuilding((int)EMapBuildingType.CapsuleHouse);
				if (mapBuilding != null)
				{
					// Moves the camera to the capsule house with EndSequence as the callback and
					// unlocks the building.
					SingletoneObject<MapManager>.Instance.mapCamera.Move(UIHelper.GetCenterPosition(mapBuilding), 0.2f, 1, true, EndSequence);
					mapBuilding.TutorialUnlock();
				}
				else
				{
					HDebug.SLogError("mapBuilding 값이 null이다.");
				}
                break;
        }
    }

    #endregion //0000번 테스트

    //------------------------------------------------------------------------------------------------------
    #region 0040번 금지/개방 지역

    public void Tutorial_10040()
    {
        // Handles only steps 4, 6 and 7 of tutorial 10040. Other steps only show their dialog.
        switch (TutorialSequence)
        {
            case 4:
				// Forces Zimon to tile 14, 33 and looks up map monster 900. The battle state
				// starts only if FindBattleMonster accepts that monster.
				MapTile autoHealingMapTile = SingletoneObject<MapManager>.Instance.GetTile(14, 33);

				SingletoneObject<DragonController>.Instance.Zimon.ForceMove(autoHealingMapTile, true);

				MapMonster autoHealingMapMonster = SingletoneObject<MonsterController>.Instance.GetMapMonster(900, false);

                if (SingletoneObject<DragonController>.Instance.Zimon.FindBattleMonster(autoHealingMapMonster))
                {
                    SingletoneObject<DragonController>.Instance.Zimon.BattleStartState();
                }
                break;

            case 6:
				// Looks up the dragon with uid 0 and puts it straight into the attack battle
				// state.
				long uid = 0;
				MapDragon mapDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(uid);
				mapDragon.DRAGONBATTLESTATE = MapDragon.DRAGON_BATTLE_STATE.DRAGON_BATTLE_ATTACK;
                break;

            case 7:
                // Step 7 deactivates Zimon.
                UIHelper.SetActive(SingletoneObject<DragonController>.Instance.Zimon, false);
                break;
        }
    }

    #endregion //0040번 금지/개방 지역
    #endregion //Tutorial

    //------------------------------------------------------------------------------------------------------
    #region IWebResponseHandler

    //웹 응답 콜백
    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        // The listener is registered in EndTutorial, and responses with any other opcode are
        // ignored.
        if (api.OpCode != EOpCode.Tutorial)
            return;

        if (api.SubKey == (byte)EOpCode_Tutorial.Reward)
        {
            UIAlert.Show("TXT_TUTO_REWARD", "MSG_TUTO_REWARD", "BTN_OK", new UIEventDelegate(CheckNextTutorial));
            // Unregisters after the reward response, so each tutorial end shows one reward alert.
            WebManager.RemoveListenerWebResponse(this);
        }
    }
    #endregion //IWebResponseHandler
}
