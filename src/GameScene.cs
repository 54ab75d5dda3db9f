using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The village scene. It starts the prologue or game setup on scene load, and OnWebResponse applies
/// server replies to local user data and any open screens.
/// </summary>
public class GameScene : BaseScene
{
	private const float BGM_DEFAULT_VOLUME_VALUE = 0.12f;
	private const float EFFECT_DEFAULT_VOLUME_VALUE = 1f;

    protected override void OnEnable()
    {
        base.OnEnable();

		// Pending local notifications are cancelled every time the scene is enabled.
		SingletoneObject<LocalNotificationManager>.Instance.AllCancel();
		// Subscribed here and removed in OnDisable. Without that pairing, each enable would add
		// another handler, and a disabled scene would still react to scene loads.
		SceneManager.sceneLoaded += SceneLoadedEvent;

		SingletoneObject<ADMobManager>.Instance.StartSetRewardVideoAd();
	}

    protected override void OnDisable()
	{
		base.OnDisable();
		
		if ( null != SingletoneObject<AnimalController>.Instance )
		{
			SingletoneObject<AnimalController>.Instance.AllInitDataAnimals();
		}
		MessageManager.RemoveObserver(gameObject);
		SceneManager.sceneLoaded -= SceneLoadedEvent;
	}

    public void SceneLoadedEvent (Scene scene, LoadSceneMode SceneMode)
    {
        // The prologue runs only for a fresh account: tutorial present, nothing completed, and
        // both no and seq zero. GameInit is passed as its callback, so village setup runs after
        // the prologue, not alongside it.
        if(UserManager.USER.tutorial != null && UserManager.USER.tutorial.complete.Count == 0 &&
            UserManager.USER.tutorial.no == 0 && UserManager.USER.tutorial.seq == 0 )
        {
            SingletoneObject<UIManager>.Instance.Show<UIPrologue>().SetData(new UnityAction(GameInit));
        }
        else
        {
            GameInit();
        }
    }

    public void GameInit()
    {
        SingletoneObject<UIManager>.Instance.FadeIn(null, 1.5f);

        Operation.RefreshServerTime();

        // Stays false until the camera pan finishes and GameStart sets it. OnWebResponse reads it
        // to keep touch disabled until then.
        TouchManager.IsGameStartState = false;

		SingletoneObject<SpeechBubbleManager>.Instance.SettingSpeechData();

        SingletoneObject<DragonController>.Instance.InitNoneActionWithBattleDragon();

		SingletoneObject<DragonController>.Instance.InitBattleAreaDragon();

		SoundManager.PlayBGM(EBackgroundMusic.BGM_MAIN.ToString());
		SoundManager.PlayAmbience(EAmbientMusic.AMBIENT_FOREST.ToString(), new Vector2(-35, 20), 1f, 30f, 0, true);
		SoundManager.PlayAmbience(EAmbientMusic.AMBIENT_FOREST.ToString(), new Vector2(0, 50), 1f, 30f, 0, true);
		SoundManager.PlayAmbience(EAmbientMusic.AMBIENT_WATER_WAVE.ToString(), new Vector2(4, 19), 1f, 15f, 0, true);

		BuildingController build = SingletoneObject<BuildingController>.Instance;
		SingletoneObject<MapManager>.Instance.mapCamera.ForceMove( build.mapDragonSummon.StandardTile );
		// GameStart runs only from this completion callback, so buttons, tutorial and attendance
		// wait for the pan. ForceMove above snaps to the summon tile first, so the pan always
		// starts from the same place.
		SingletoneObject<MapManager>.Instance.mapCamera.Move( UIHelper.GetCenterPosition( build.mapDragonSummon ), 0.5f, 1.5f
		                                                     , true, () =>
		{
			GameStart();
		});

		if (SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber == 10000)
		{
			MapNpc npc = SingletoneObject<NpcController>.Instance.GetMapNpc(201);
			UIHelper.SetActive(npc, false);
		}
	}

    public void GameStart()
    {
        TouchManager.IsGameStartState = true;

		if (UserManager.IsVisitingFriendVillage) {
			SingletoneObject<UserManager>.Instance.ShowBottomButtons();
			SingletoneObject<UserManager>.Instance.ShowQuestObject();
			SingletoneObject<UserManager>.Instance.ShowEventObject();
		} else {
			// A suspended tutorial takes precedence over a pending tutorial number. Bottom
			// buttons, quest and event objects, attendance and the home call run only when neither
			// is pending. When visiting a friend, the buttons and objects are shown at once.
			if (SingletoneObject<TutorialManager>.Instance.IsSuspended) {
				SingletoneObject<TutorialManager>.Instance.StartSuspendedTutorial();
			}
			else if (SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber > 0) {
				SingletoneObject<TutorialManager>.Instance.StartTutorial( SingletoneObject<TutorialManager>.Instance.ShouldProceedTutorialNumber );
			} else {
                SingletoneObject<UserManager>.Instance.ShowBottomButtons();
                SingletoneObject<UserManager>.Instance.ShowQuestObject();
                SingletoneObject<UserManager>.Instance.ShowEventObject();

                //튜토리얼 종료 후 출석
                if(UserManager.USER.ResDaily.stat == 0)
                {
                    SingletoneObject<UIManager>.Instance.Show<UIAttendance>().SetData(null);
                }

				UserManager.USER.CheckNewQuest();

                // Only the Korean system language gets "ko"; every other language gets "en".
                if(Application.systemLanguage == SystemLanguage.Korean)
                {
                    GLink.sharedInstance().setChannelCode("ko");
                }
                else
                {
                    GLink.sharedInstance().setChannelCode("en");
                }
                
                GLink.sharedInstance().executeHome();
            }
		}
	}

    void GetItem(GachaItemInfo _GachaInfo)
    {
        // Enum.Parse is case-sensitive and throws ArgumentException when the string names no
        // ERewardType member. G, A and D change nothing here, and a money no outside the four
        // handled values adds nothing.
        ERewardType resType = (ERewardType)Enum.Parse(typeof(ERewardType), (string)_GachaInfo.type);

        switch (resType)
        {
            case ERewardType.G:
                break;
            case ERewardType.B:
                BuildingInfo resBuild = new BuildingInfo();
                resBuild.bIdx = _GachaInfo.idx;
                resBuild.bNo = _GachaInfo.no;
                resBuild.store = 1;
                UserManager.USER.buildings.Add(resBuild);
                break;
            case ERewardType.A:
                break;
            case ERewardType.I:
                SingletoneObject<UserManager>.Instance.AddItem((_GachaInfo.no), _GachaInfo.cnt);
                break;
            case ERewardType.D:
                break;
            case ERewardType.P:
                SingletoneObject<UserManager>.Instance.AddItem((_GachaInfo.no), _GachaInfo.cnt);
                break;
            case ERewardType.S:
                UserManager.USER.spirit[_GachaInfo.no] += _GachaInfo.cnt;
                break;
            case ERewardType.M:
                switch ((EMoneyType)_GachaInfo.no)
                {
                    case EMoneyType.Cash:
                        SingletoneObject<UserManager>.Instance.IncreaseCash(_GachaInfo.cnt);
                        break;
                    case EMoneyType.Coin:
                        SingletoneObject<UserManager>.Instance.IncreaseCoin(_GachaInfo.cnt);
                        break;
                    case EMoneyType.SCoin:
                        UserManager.USER.sCoin += _GachaInfo.cnt;
                        break;
                    case EMoneyType.Ticket:
                        SingletoneObject<UserManager>.Instance.IncreaseTicket(_GachaInfo.cnt);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Replies are routed by OpCode, then SubKey, after base handling. SubKeys not listed here get
    /// no further handling.
    /// </summary>
    public override void OnWebResponse(long _apiKey,  WebResponseAPI api)
    {
        base.OnWebResponse (_apiKey, api);

		switch(api.OpCode)
		{
			case EOpCode.Account:
				{
					switch(api.SubKey)
					{
						case 4:
							{
								// A direct (int) cast unboxes, so it throws InvalidCastException
								// if the boxed value is another numeric type. The event fields and
								// dIdx use Convert, which accepts any numeric type.
								int request_code = (int)api.Data["request_code"];
								SingletoneObject<UIManager>.Instance.UnblockEvent();
								if(request_code == 1)
								{
									LoginPlatform pa = new LoginPlatform(UserManager.USER.SaveAt, UserManager.USER.SaveAid);
									if(UserManager.UserLoginPlatformList == null) {
										UserManager.UserLoginPlatformList = new List<LoginPlatform>();
									}
									UserManager.UserLoginPlatformList.Add(pa);
									if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIOption>()) {
										SingletoneObject<UIManager>.Instance.GetUI<UIOption>().OnButtonAccount();
									}
									// Returning here skips the touch check at the end of
									// OnWebResponse. The same holds for every other early return
									// in this method.
									return;
								}
								else
								{
									if(!api.Data.ContainsKey("user")) {
										return;
									}
									AfterUserInfo info = CommonHelper.ObjectToGenericType<AfterUserInfo>(api.Data["user"]);
									// Confirm blocks input and asks the server to switch to that
									// platform user. Cancel logs out of the social platform.
									// Events were unblocked above, so the popup can take input.
									SingletoneObject<UIManager>.Instance.Show<ConnectUserPopup>().SetInfo(false, info, () => {
										SingletoneObject<UIManager>.Instance.BlockEvent();
										Operation.PlatformUserChange(UserManager.USER.SaveAt, UserManager.USER.SaveAid);
									}, () => {
										ESocial es = (ESocial)UserManager.USER.SaveAt;
										SingletoneObject<SocialManager>.Instance.LogOut(es);
									});
								}
							}
						break;

						case 5:
							{
								SingletoneObject<UIManager>.Instance.UnblockEvent();
								LoginPlatform pa = new LoginPlatform(UserManager.USER.SaveAt, UserManager.USER.SaveAid);
								if(UserManager.UserLoginPlatformList == null) {
									UserManager.UserLoginPlatformList = new List<LoginPlatform>();
								}
								UserManager.UserLoginPlatformList.Add(pa);
								if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIOption>()) {
									SingletoneObject<UIManager>.Instance.GetUI<UIOption>().OnButtonAccount();
								}
							}
						break;
					}
				}
			break;

			case EOpCode.Social:
				{
					switch(api.SubKey)
					{
						case 6:
							{
								int type = (int)api.Data["type"];
								int aNo = (int)api.Data["aNo"];
								int bNo = (int)api.Data["bNo"];
								switch(type)
								{
									case 1: {
											MerchantInfo mcInfo = SingletoneObject<NpcController>.Instance.GetMapNpc(aNo).merchantInfo;
											// Find returns null when no need has this bNo, and the
											// assignment then throws NullReferenceException. Here
											// is_help becomes 1 on the player's own data; case 7
											// sets 2.
											mcInfo.need.Find(d => d.bNo == bNo).is_help = 1;
											SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().SetData(mcInfo);
										}
									break;

									case 2: {
											// aNo and bNo arrive 1-based. Type 2 here edits the
											// player's own airfield, while case 7 edits
											// OTHER_USER's.
											UserManager.USER.airfieldInfo[aNo -1].nItem[bNo -1].is_help = 1;
											SingletoneObject<UIManager>.Instance.GetUI<UIDock>().SetTabIndex(aNo -1, null);
										}
									break;
								}
							}
						break;

						case 7: {
								int type = (int)api.Data["type"];
								int aNo = (int)api.Data["aNo"]; // merchant or port number
								int bNo = (int)api.Data["bNo"]; // bullet, need index number
								// 친구의 imageFace
								string fThumb = (string)api.Data["fThumb"];

								int help_code = (int)api.Data["help_code"]; 
								// 0 = 도움 완료, 1 = 도움 완료 (m_air_parking_dragon_port 등록) , 2 = 누군가 도움, 3 = 아이템 변경됨
								int findIndex = 0;
								switch(help_code)
								{
									case 0:
									case 1: {
										// Codes 0 and 1 share the update; only 0 shows the toast.
										if(help_code == 0) {
											SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_HELP_MSG_1");
										}
										switch(type) 
										{
											case 1: {
													MerchantInfo mcInfo = SingletoneObject<NpcController>.Instance.GetMapNpc(aNo).merchantInfo;
													mcInfo.need.Find(d => d.bNo == bNo).is_help = 2;
													SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().RefreshSetData(fThumb);
												}
											break;

											case 2: {
													UserManager.OTHER_USER.airfieldInfo[aNo -1].nItem[bNo -1].is_help = 2;
													SingletoneObject<UIManager>.Instance.GetUI<UIDock>().SetTabIndex(aNo -1, fThumb);
												}
											break;
										}
									}
									break;

									case 2:
									case 3: {
										//이미 다른 사람의 도움을 받으셨습니다.
										if(help_code == 2) {
											SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_HELP_ERROR_MSG");
										}
										//선택하신 재료가 변경되었습니다.
										else {
											SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_HELP_ERROR_MSG1");
										}
										switch(type) 
										{
											case 1: {
												SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().Hide();
											}
											break;

											case 2: {
												SingletoneObject<UIManager>.Instance.GetUI<UIDock>().Hide();
											}
											break;
										}
									}
									break;
								}
								//리스트에서 제거
								findIndex = UserManager.OTHER_USER.help.FindIndex(d => d.type == type);
								// FindIndex matched on type alone, so the first pending help of
								// this type is removed even if it belongs to another aNo or bNo.
								// This removal and the hCnt increment below run for every
								// help_code, including 2 and 3.
								if(findIndex != -1) {
									UserManager.OTHER_USER.help.RemoveAt(findIndex);
								}
								// 전달받은 카운트를 체크
								UserManager.USER.friends.hCnt += 1;

								//유저 데이터 갱신
								SingletoneObject<UserManager>.Instance.RefreshOtherUserUI();

							}
						break;

						case 10: {
								UserManager.OTHER_USER.lovely += 1;
								// There is no membership check, so a repeated reply raises lovely
								// again and appends uNo again.
								UserManager.USER.myLovelyUser.Add( UserManager.OTHER_USER.uNo );
								SingletoneObject<UserManager>.Instance.RefreshOtherUserUI();
							}
						break;
						
                        #region 친구추가
						case 11: {
								int request_value = (int)api.Data["request_code"]; 
								// 1 = 정상 요청 메시지 보냄, 2 = 요청 목록이 저장할 수 있는 곳이 없음
								// 3 = 요청보낸 상대방의 일방적 추가 목록이 저장할 수 있는 곳이 없음 4 = 이미 목록에 있음
								// 5 = 친구 목록이 저장할 수 있는 곳이 없음 6 = 해당 유저의 친구 목록이 저장할 수 있는 곳이 없음
								// 7 = 유저번호가 정확하지 않음

								switch(request_value)
								{
									case 1: // 정상 요청 메시지 보냄
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FRIEND_REQUEST_SUCCESS");
										SingletoneObject<UserManager>.Instance.HideFriendAddBtn();
										break;

									case 2: // 요청 목록이 저장할 수 있는 곳이 없음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FULL_MYREQUESTFRIEND");
										break;

									case 3: // 요청보낸 상대방의 일방적 추가 목록이 저장할 수 있는 곳이 없음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_WAIT_FRIENDACCEPT");
										break;

									case 4: // 이미 목록에 있음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_WAIT_FRIENDACCEPT");
										break;

									case 5: // 친구 목록이 저장할 수 있는 곳이 없음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FULL_OTHERFRIEND");
										break;

									case 6: // 해당 유저의 친구 목록이 저장할 수 있는 곳이 없음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FULL_OTHERUSER_REQUEST");
										break;

									case 7: // 유저번호가 정확하지 않음
										SingletoneObject<UIManager>.Instance.ShowToastMessage("ERR_NONE_USER");
										break;
								}
								// While visiting, the friend button is hidden whatever the request
								// code; the add button is hidden only on code 1.
								if(UserManager.IsVisitingFriendVillage) {
									SingletoneObject<UserManager>.Instance.HideFriendBtn();
								}
							}
						break;
                        #endregion

                        #region 친구삭제
						case 13: {
							int removed_uNo = (int)api.Data["uNo"];
							int findIndex = SingletoneObject<UserManager>.Instance.GetFindFriendInfoIndex(UserManager.USER.friends.friends, removed_uNo);
							if(findIndex != -1) {
								UserManager.USER.friends.friends.RemoveAt(findIndex);
								// 현재 관리중인 유저(내 계정이거나 친구 방문 계정)에 따라 친구목록(좋아요, 도움 등) 갱신
								if(UserManager.IsVisitingFriendVillage) {
									SingletoneObject<UserManager>.Instance.RefreshOtherUserUI();
								}
								else {
									SingletoneObject<UserManager>.Instance.RefreshUserUI();
								}
							}
						}
						break;
						#endregion

                        case 17: //럭키박스 보상 받기
                            // The reward is applied only inside LuckyBoxOpen's callback. If the
                            // shop is not open, the reply is dropped and nothing is granted
                            // locally.
                            if (SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>() && api.Data.ContainsKey("item"))
                            {
                                GachaItemInfo info = CommonHelper.ObjectToGenericType<GachaItemInfo>(api.Data["item"]);
                                SingletoneObject<UIManager>.Instance.GetUI<UILuckyShop>().LuckyBoxOpen(info, () =>
                                {
                                    GetItem(info);
                                });
                            }
                            break;
					}
				}
			break;

			case EOpCode.Animal:
				{
					switch(api.SubKey)
					{
						case 3:
							{
								ResAnimalCenterRefreshCount(api.Data);
								SingletoneObject<BuildingController>.Instance.mapAnimalCenter.CheckIconCondition();
							}
						break;
					}
				}
			break;

			case EOpCode.Achieve:
			{
                switch (api.SubKey)
                {
                    case 1:
                        {
                            UserManager.USER.SetAchieve(api.Data);
                        }
                        break;

                    case 3:
                        {
                            bool isComplete = false;
                            AchieveInfo nInfo = UserManager.USER.ResAchieve;
                            AchieveItemInfo info = null;
                            List<AchieveItemInfo> achieve = CommonHelper.ObjectToGenericType<List<AchieveItemInfo>>(api.Data["achieve"]);
                            for (int i = 0; i < achieve.Count; ++i)
                            {
                                int nInfoIndex = nInfo.achieve.FindIndex(item => item.acNo == achieve[i].acNo);
                                if (nInfoIndex < 0)
                                {
                                    info = new AchieveItemInfo(achieve[i]);
                                    nInfo.achieve.Add(info);
                                    nInfoIndex = nInfo.achieve.Count - 1;
                                }

                                // The slot ends up holding the received object itself. For a new
                                // acNo, the copy added above only reserves the position at the end
                                // of the list.
                                nInfo.achieve[nInfoIndex] = info = achieve[i];

                                // isComplete is set for every entry with stat 1, even one already
                                // announced, so the hall icon appears whenever any received entry
                                // is complete. The toast shows once per acNo and rank, because the
                                // flag is saved right after it.
                                if (info.stat == 1)
                                {
                                    isComplete = true;

                                    if (false == UserPrefs.isAchievementComplete(info.acNo, info.rank))
                                    {
                                        Sprite icon = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth1/Depth1", string.Format("icon_achieve_{0}", info.acNo));
                                        string titie = Localize.GetValue(info.TitieKey);

                                        SingletoneObject<UIManager>.Instance.ShowToastTop(icon, "TXT_ACHIEVE_COMPLETE", titie);

                                        UserPrefs.AchievementComplete(info.acNo, info.rank);
                                    }
                                }
                            }

                            if (isComplete)
                            {
                                SingletoneObject<BuildingController>.Instance.mapDragonHall.ShowMapUIIcon("icon_achieve_main",SingletoneObject<BuildingController>.Instance.mapDragonHall.ShowUI);
                            }
                        }
                        break;

                    case 5:
                        {
                            StatisticsInfo nInfo = UserManager.USER.ResStatistics;
                            StatisticsItemInfo info = null;
                            List<StatisticsItemInfo> statistics = CommonHelper.ObjectToGenericType<List<StatisticsItemInfo>>(api.Data["statistics"]);
                            for (int i = 0; i < statistics.Count; ++i)
                            {
                                int nInfoIndex = nInfo.statistics.FindIndex(item => item.stNo == statistics[i].stNo);
                                if (nInfoIndex < 0)
                                {
                                    info = new StatisticsItemInfo(statistics[i]);
                                    nInfo.statistics.Add(info);
                                    nInfoIndex = nInfo.statistics.Count - 1;
                                }

                                nInfo.statistics[nInfoIndex] = statistics[i];
                            }
                        }
                        break;
                }
			}
			break;

			case EOpCode.Hatch:
				{
					switch(api.SubKey)
					{
						case 1:
							{
								#region HATCH.SET
								// This break leaves only the SubKey switch, so the touch check at
								// the end still runs.
								if(SingletoneObject<GameManager>.Instance.WatingForResponseData) {
									break;
								}

								if(UserManager.IsVisitingFriendVillage) {
									UserManager.OTHER_USER.SetHatch(api.Data);
								}
								else {
									UserManager.USER.SetHatch(api.Data);
								}

								// When isRefreshUI is set, the existing EggDeal is refreshed and
								// restarted. The flag is then cleared, so the next reply of this
								// kind opens it through Show instead.
								if(SingletoneObject<UIManager>.Instance.isRefreshUI)
								{
									SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().RefreshEggDeal();
									SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().StartDeal();
									SingletoneObject<UIManager>.Instance.isRefreshUI = false;
								}
								else
								{
									SingletoneObject<UIManager>.Instance.Show<UIEggDeal>().SetData(SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo());

									// 만약 도움으로 완성된 아이템이 있다먼 
									if(SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo().need.FindIndex(d => d.is_help == 2) != -1) {
										// 업적 : 도움받아서 지급될 때 (8 = 내 도움으로 알 재료가 완성됨) 
										Operation.Achieve(false);
									}
								}

							}
							#endregion
						break;

						case 2:
						break;

						case 6:
							{
								#region HATCH.HATCH_ACCEPT
								// When the reply omits them, dIdx stays 0 and is_first stays 1.
								long dIdx = 0;
								int is_first = 1;
								if(api.Data.ContainsKey("dIdx")) {
									dIdx = Convert.ToInt64(api.Data["dIdx"]); // 갓 태어난 드래곤일 경우 드래곤 인덱스 같이 보낸다.
								}
								int no = (int)api.Data["no"];
								int type = (int)api.Data["type"];
								int cnt = (int)api.Data["cnt"];
								int skinNo = (int)api.Data["skinNo"];
								int isShow = (int)api.Data["isShow"];
								if(api.Data.ContainsKey("is_first"))
								{
									is_first = (int)api.Data["is_first"];
								}
								// isShow 0 opens no result screen. It acts only when the lucky
								// shop is open and type is 1, then returns, which skips the touch
								// check.
								if(isShow == 0)
								{
									if(SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>() && type == 1)
									{
										bool isDupleDragon = false;
										if(SingletoneObject<DragonController>.Instance.IsVaildSkin(no, skinNo) == true)
										{
											isDupleDragon = true;
											if(SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>()) {
												SingletoneObject<UIManager>.Instance.GetUI<UILuckyShop>().isNewDragon = false;
											}
										}

										if(isDupleDragon == true)
										{
											var skinCfg = CfgDragonSkin.Get(skinNo);
											var csv = CfgDragon.Get(no);
											// A duplicate skin becomes spirit instead of a dragon.
											// The rarity's spirit count goes to the dragon's
											// attribute, e.g. a count of 10 with attribute 2
											// raises spirit[2] by 10.
											int dragonSpirit  = CfgRarity.GetSpiritCount(skinCfg.rarity);
											UserManager.USER.spirit[csv.attribute] += dragonSpirit;
										}
										else
										{
											if(SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>()) {
												SingletoneObject<UIManager>.Instance.GetUI<UILuckyShop>().isNewDragon = true;
											}
											
											// A new dragon is added locally only when the reply
											// carries "action". Without it, isNewDragon is still
											// set but no dragon is added.
											if (api.Data.ContainsKey("action"))
											{
												Dictionary<int, DragonActionInfo> action = CommonHelper.ObjectToGenericType<Dictionary<int, DragonActionInfo>>(api.Data["action"]);
												SingletoneObject<DragonController>.Instance.AddDragon(dIdx, no, skinNo, action);
											}
										}
									}
									return;
								}
								else
								{
									if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIDragonSummon>()) //드래곤이면 이팩트(드래곤소환 부화 팝업 있을 떄)
									{
										SingletoneObject<UIManager>.Instance.GetUI<UIDragonSummon>().ShowOpenEgg(dIdx, no, skinNo, type, cnt, is_first);
										if(type == 1 && api.Data.ContainsKey("action"))
										{
											Dictionary<int, DragonActionInfo> action = CommonHelper.ObjectToGenericType<Dictionary<int, DragonActionInfo>>(api.Data["action"]);
											if(action != null && action.Count > 0) {
												SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().setAction(action);
											}
										}
									}
									else //드래곤을 제외한 것들
									{
										UIHatchResult ui = SingletoneObject<UIManager>.Instance.Show<UIHatchResult>();
										ui.SetInfo(dIdx, no, skinNo ,type, cnt, is_first);
										// Toggling off and on re-runs the result UI's OnDisable
										// and OnEnable after SetInfo, even if Show had already
										// activated it.
										ui.gameObject.SetActive(false);
										ui.gameObject.SetActive(true);
										SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().CreateObj();

										// Both bounds are exclusive: only 6001 through 6999
										// qualify.
										if(no>6000 && no<7000 ) //true면 카드생성
										{
											SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().StartSREff();
										}

										if(type == 1 && api.Data.ContainsKey("action"))
										{
											Dictionary<int, DragonActionInfo> action = CommonHelper.ObjectToGenericType<Dictionary<int, DragonActionInfo>>(api.Data["action"]);
										
											if(action != null && action.Count > 0) {
												DragonInfo nInfo = SingletoneObject<DragonController>.Instance.GetDragonInfo( dIdx);
												SingletoneObject<DragonController>.Instance.GetDragonInfo( dIdx).action = action;
											}
										}
									}
								}
							}
							#endregion
						break;

						case 8: {
							MerchantInfo maInfo = CommonHelper.ObjectToGenericType<MerchantInfo>(api.Data["mc"]);
							UserManager.USER.merchants.Add(maInfo);
							SingletoneObject<NpcController>.Instance.AddMerchant(maInfo);
							break;
						}

						case 9: {
							EggInfo ei = CommonHelper.ObjectToGenericType<EggInfo>( api.Data["egg"] );
							UserManager.USER.eggs.Add(ei);

							SoundManager.Play(ESoundEffect.EGGTRADE_GET_EGG);
							SingletoneObject<UIManager>.Instance.Show<UIGetEggPopup>().SetData(ei);
							SingletoneObject<BuildingController>.Instance.mapDragonSummon.RefreshItem();

							if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIEggDeal>()) {
								SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().SetLockUI( false );
							}
							// Events unblock last, after the egg, popup and summon building are
							// updated. The EggDeal lock is released only when that screen is open.
							SingletoneObject<UIManager>.Instance.UnblockEvent();
						}
						break;

						case 10: {
							int mNo = (int)api.Data["mNo"];
							int bNo = (int)api.Data["bNo"];
							MerchantNeedItem need = CommonHelper.ObjectToGenericType<MerchantNeedItem>(api.Data["need"]);
							MerchantInfo mater = SingletoneObject<NpcController>.Instance.GetMerchantInfo(mNo);
							int needIndex = mater.need.FindIndex(d => d.bNo == bNo);
							// When no need matches bNo, the list stays as it was, but the insert
							// UI is still told, using is_help from the received entry.
							if(needIndex != -1) {
								mater.need[needIndex] = need;
							}
							SingletoneObject<UIManager>.Instance.GetUI<UIEggInsertItem>().InsertItem(need.is_help == 2);
						}
						break;
					}
				}
			break;

			case EOpCode.Quest:
				{
					switch(api.SubKey)
					{
						case 2: {
							UserManager.USER.AddQuest(api.Data);
							break;
						}

						case 4: {
							UserManager.USER.UpdateQuest(api.Data);
							break;
						}
					}
				}
			break;

			case EOpCode.Event:
			{
				switch(api.SubKey)
				{
					case 1: {
						ResEventData(api.Data);
						break;
					}

					case 2: {
						break;
					}
				}
			}break;
			
			case EOpCode.Post:
			{
				// While visiting, every Post reply is dropped here, and the return also skips the
				// touch check at the end.
				if(UserManager.IsVisitingFriendVillage) {
					return;
				}
				
                switch (api.SubKey)
                {
					case 3: {
						// 다른 방 입장 중이라도 우편 NEW 알림 표기
						UserManager.USER.PostNewState = true;
						SingletoneObject<UserManager>.Instance.RefreshButtons();
					}
					break;
				}
			}
			break;

			case EOpCode.Bank:
				{
					switch(api.SubKey)
					{
						case 1: {
							ResBank(api.Data);
						}
						break;
					}
				}
				break;
		}

        // Runs after every handled reply unless a case returned early. Until the intro pan has
        // called GameStart, each reply turns touch off again, so a reply arriving during the fade
        // and pan cannot make the village touchable too soon.
        if (!TouchManager.IsGameStartState)
        {
            TouchManager.DisableTouchEvent();
        }
    }

	private void ResAnimalCenterRefreshCount(Dictionary<string, object> data)
	{
		bool isCompleteSoulMain = false;
		AnimalInfo aInfo = new AnimalInfo() {
			no = (int)data["no"],
			group_no = (int)data["group_no"],
			lv = (int)data["lv"],
			soul = (int)data["soul"]
		};

		// Level 0 with soul 1 is handled as a newly obtained animal: it is added to the controller
		// and the icon is shown.
		if (aInfo.lv == 0 && aInfo.soul == 1)
		{
			isCompleteSoulMain = true;
			SingletoneObject<AnimalController>.Instance.AddAnimal(aInfo);
		}

		// Indexing AnimalGroupDic throws KeyNotFoundException when group_no has no entry. An
		// animal not found in its group is not appended.
		int index = UserManager.USER.animals.AnimalGroupDic[aInfo.group_no].FindIndex(d => d.no == aInfo.no);
		if(index != -1) {
			UserManager.USER.animals.AnimalGroupDic[aInfo.group_no][index] = aInfo;
		}


		CfgAnimalLv csv = CfgAnimalLv.Get(aInfo.lv);
		// A level with no CfgAnimalLv row counts as complete. Otherwise soul must reach the row's
		// soul: with a row soul of 5, soul 4 shows nothing and soul 5 shows the icon.
		if (null == csv)
		{
			isCompleteSoulMain = true;
		}
		else if (aInfo.soul >= csv.soul)
		{
			isCompleteSoulMain = true;
		}

		if (isCompleteSoulMain)
		{
			SingletoneObject<BuildingController>.Instance.mapAnimalCenter.ShowMapUIIcon("icon_cash", SingletoneObject<BuildingController>.Instance.mapAnimalCenter.ShowUI);
		}
	}
	private void ReqEventData() {
		List<EventInfo> nList = UserManager.USER.m_Event.event_data;
		if(nList == null) {
			return;
		}

		for (int i = 0; i < nList.Count; i++) {
			Operation.Event(nList[i].eNo, false);
		}
	}
	private void ResEventData(Dictionary<string, object> data) {
		EventInfo tInfo = UserManager.USER.m_Event.event_data.Find(item => item.eNo == Convert.ToInt32(data["eNo"]));
		if (tInfo != null)
		{
			tInfo.day = Convert.ToInt32(data["day"]);
			tInfo.stat = Convert.ToInt32(data["stat"]);
		}

		// Runs even when no stored event matches eNo.
		SingletoneObject<UserManager>.Instance.MakeEventItemInfo();

		if (tInfo == null) {
			return;
		}
		
		// The event item is removed only when day equals the number of cross entries, e.g. 7
		// entries and day 7.
		int maxEventDate = tInfo.CfgEvent.ListEventCross.Count;
		if(tInfo.day == maxEventDate) {
			UserManager.USER.RemoveEventItem(tInfo);
		}
	}

	private void ResBank(Dictionary<string, object> data)
	{
		UserManager.USER.SetBank(data);
	}
}
