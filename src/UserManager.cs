/*
 * Keeps the signed-in player's data and the data of a visited village in one scene-persistent
 * singleton, and drives the HUD that shows them. Changes to currencies, experience, reputation,
 * tickets, clover and storage go through the Increase, Decrease, Add and Remove methods. These
 * update the user model at once, then either refresh the HUD text or launch a pooled flying effect
 * whose landing callback refreshes it. While effects are in flight, g_dtEffectValue holds their
 * amounts per type so RefreshUIValue can show the model value minus what has not landed yet. A
 * coroutine refills action tickets against server time, and the button handlers route to the other
 * managers and UIs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityCustomDebug;
using uTools;


/// <summary> 유저 매니져
/// </summary>
public class UserManager : SingletoneObject<UserManager> {
	/// <summary> 리소스 경로
	/// </summary>
	protected static string prefabPath = "Base/Manager/UserManager";

	/// <summary> 로그인 플랫폼 리스트
	/// </summary>
	public static List<LoginPlatform> UserLoginPlatformList;

	/// <summary> 마지막으로 저장된 은행코인 수량
	/// </summary>
	private int lastSavedBankcoin = 0;

	/// <summary> 하단 버튼 차단 상태
	/// </summary>
	private bool blockBottomButton = false;
	/// <summary> 좌측 버튼 차단 상태
	/// </summary>
	private bool blockLeftButton = false;
	/// <summary> 우측 버튼 차단 상태
	/// </summary>
	private bool blockRightButton = false;

	/// <summary> 최대 캐쉬 크기
	/// </summary>
	private int maxCash = 0;
	/// <summary> 최대 코인 크기
	/// </summary>
	private int maxCoin = 0;
	/// <summary> 최대 클로버 크기
	/// </summary>
	private int maxClover = 0;

	/// <summary> 메인 로드 상태
	/// </summary>
	public int MainLoadingState = 0;

	/// <summary>
	/// goUser is the own-village HUD root and goOtherUser the visiting HUD root; RefreshUserUI,
	/// RefreshOtherUserUI, SetUserBase and Init switch them so that at most one is active
	/// afterwards.
	/// </summary>
	[Header("[USER]")]
	public GameObject goUser;
	[Header("[LEFT]")]
	public Text txtName;
	/// <summary>
	/// The uTweenScale fields on the HUD serve as effect destinations. IncreaseEffect flies toward
	/// their transform and enables them on landing so that the target element plays its tween.
	/// </summary>
	public uTweenScale tsExp;
	public UIProgressbar ExpBar;
	public Text txtLevel;
	public uTweenScale tsReputation;
	public Text txtReputation;
	public Transform rtBtnPost;
	public uTweenPosition tpQuestObject;
	public uTweenAlpha taQuestObject;
	[Space(10f)]
	[Header("[RIGHT]")]
	public uTweenScale tsCoin;
	public Text txtCoin;
	public uTweenScale tsCash;
	public Text txtCash;
	public uTweenScale tsTicket;
	public Text txtTicket;
	/// <summary>
	/// objTicketTimer is active only while tickets are below the level's max_action_ticket.
	/// SetUserBase, IncreaseTicket and DecreaseTicket switch it together with the charge coroutine.
	/// </summary>
	public GameObject objTicketTimer;
	public Text txtTicketTimer;
	/// <summary>
	/// coChargeTicket is the handle of the running ChargeTicket coroutine, or null when none runs.
	/// Init and IncreaseTicket stop it through this handle, so starting a coroutine without storing
	/// it here would leave a countdown that cannot be stopped.
	/// </summary>
	private Coroutine coChargeTicket;
	private int nDefaultChargeTime;
	public uTweenPosition tpEventObject;
	public uTweenAlpha taEventObject;
	/// <summary>
	/// AddItem flies item effects to tsStorage and slides the storage bar with tpStorage while the
	/// effects are pending.
	/// </summary>
	public uTweenScale tsStorage;
	public uTweenPosition tpStorage;
	public UIProgressbar StorageBar;
	[Space(10f)]
	[Header("[BOTTOM]")]
	public uTweenAlpha taBottom;
	public uTweenPosition tpBottom;
	public GameObject goButtonEditor;
	public GameObject goButtonDelivery;
	public GameObject goButtonDock;
	public uTweenScale tsShop;
	public RectTransform rtShopEffect;
	public RectTransform rtDragonManagementEffect;
	public uTweenScale tsDragonManagement;
	[Header("Notice")]
	public GameObject goEggDealNoti_Do;
	public GameObject goDeliveryNoti_Do;
	public GameObject goAirportNoti_Do;
	public GameObject goAirportNoti_Result;
	public Image ImgDragonNoticeIcon;
	public GameObject goShopNew;
	public GameObject goFriendNoti;
	public GameObject goActionNoti;
	public GameObject goPostNoti;
	[Header("[OTHER_USER]")]
	public uTweenScale tsClover;
	public GameObject goOtherUser;
	public Image OtherUserPic;
	public Text txtOtherUserName;
	public Text txtOtherUserLevel;
	public GameObject goLikeCount;
	public Text txtLikeCount;
	public Text txtBtnLikeCount;
	public Text txtHelpCount;
	public Text txtCloverCount;
	public Text txtHonor;
	public Text txtDragonPer;
	public GameObject goBtnLike;
	public GameObject goBtnFriendAdd;
	public GameObject goBtnFriendDelete;
	public GameObject goBtnDragonSummon;
	public GameObject goBtnAirport;
	[Header("NC Tutorial")]
	public GameObject[] BottomBtnArrow;
	[Space(10f)]
	public Canvas canvasUI;
	/// <summary>
	/// canvasUIItemEffect is the parent of every pooled UIItemEffect; SceneLoadedEvent points its
	/// camera at the new scene's UI camera.
	/// </summary>
	public Canvas canvasUIItemEffect;
	public Vector3 savetouchPos;
	/// <summary>
	/// prevItemEffect is the most recently launched effect. Each method that shows an effect passes
	/// it to ShowEffect and then replaces it with the new one.
	/// </summary>
	private UIItemEffect prevItemEffect;
	/// <summary>
	/// ltData is the shuffled order of indices into the unused-dragon list, and index is the cursor
	/// into it; only NotFindActionDragon reads and advances them.
	/// </summary>
	private List<int> ltData;
	private int index;
	/// <summary>
	/// m_bNextLevelState is reset by every positive IncreaseExp below the maximum level and set
	/// once at least one level is gained.
	/// </summary>
	public bool m_bNextLevelState;
	[Header("[Scroll]")]
	public ReuseableScroller m_QuestReuseableScroller;
	public RectTransform m_QuestScrollBG;
	private ScrollRect m_QuestScrollRect;
	[Header("[Scroll]")]
	public ReuseableScroller m_EventReuseableScroller;
	public RectTransform m_EventScrollBG;
	private ScrollRect m_EventScrollRect;

	/// <summary>
	/// These start as Vector3.zero, which SceneLoadedEvent treats as "not captured yet", so the
	/// first scene's local positions become the resting points for the quest and event panel
	/// slides.
	/// </summary>
	private Vector3 m_vecInitQuestObjectPos = Vector3.zero;
	private Vector3 m_vecInitEventObjectPos = Vector3.zero;
	/// <summary>
	/// ltNewDragonInfo is rebuilt by CheckNewDragonRepuataion and holds the skins unlocked at the
	/// next reputation threshold.
	/// </summary>
	public List<DragonInfo> ltNewDragonInfo = new List<DragonInfo>();

	// Private members.
	/// <summary> 아이템 이펙트 딕셔너리
	/// </summary>
	private Dictionary<EAddingObj , ListQueue<int>> g_dtEffectValue = new Dictionary<EAddingObj , ListQueue<int>>();

	/// <summary> 아이템 이펙트 풀
	/// </summary>
	private List<UIItemEffect> g_ltPool = new List<UIItemEffect>();
	/// <summary> 아이템 이펙트 UI 프리팹 리턴
	/// </summary>
	private UIItemEffect PeekItemEffect {
		// Hands out the first pooled effect whose GameObject is inactive, or creates one under the
		// effect canvas, deactivates it and adds it to the pool. An effect counts as free only
		// while inactive, so two reads of this property before the first effect is shown can
		// return the same object.
		get {
			UIItemEffect uiObj = null;
			if(g_ltPool.Count == 0) {
				uiObj = UIItemEffect.Create(canvasUIItemEffect.gameObject);
				uiObj.gameObject.SetActive(false);
				g_ltPool.Add(uiObj);
			}
			else {
				for(int i = 0; i < g_ltPool.Count; i++) {
					if(false == g_ltPool[i].gameObject.activeSelf) {
						uiObj = g_ltPool[i];
						break;
					}
				}
				if(null == uiObj) {
					uiObj = UIItemEffect.Create(canvasUIItemEffect.gameObject);
					uiObj.gameObject.SetActive(false);
					g_ltPool.Add(uiObj);
				}
			}
			// In Unity UI, earlier siblings are drawn first, so a newly handed-out effect is drawn
			// beneath the effects already on the canvas.
			uiObj.rectTransform.SetAsFirstSibling();
			return uiObj;
		}
	}

	/// <summary> 유저 정보
	/// </summary>
	private User				m_User = new User();
	/// <summary> 유저 정보
	/// </summary>
	public static User				USER {
		// With no UserManager instance the getter returns null and the setter does nothing, so
		// callers of USER must handle null during startup and teardown.
		get {
			if(SingletoneObject<UserManager>.Instance == null) return null;
			return SingletoneObject<UserManager>.Instance.m_User;
		}
		set {
			if(SingletoneObject<UserManager>.Instance == null) return;
			SingletoneObject<UserManager>.Instance.m_User = value;
		}
	}

	/// <summary> 다른 유저 정보
	/// </summary>
	private UserBase	m_OtherUser = new UserBase();
	/// <summary> 다른 유저 정보
	/// </summary>
	public static UserBase				OTHER_USER {
		get {
			if(SingletoneObject<UserManager>.Instance == null) return null;
			return SingletoneObject<UserManager>.Instance.m_OtherUser;
		}
		set {
			if(SingletoneObject<UserManager>.Instance == null) return;
			SingletoneObject<UserManager>.Instance.m_OtherUser = value;
		}
	}

	/// <summary> 친구 마을에 방문 중인지 여부
	/// </summary>
	public static bool	IsVisitingFriendVillage {
		get {
			if(SingletoneObject<UserManager>.Instance == null) return false;
			// A visit is marked only by OTHER_USER.uNo being positive; OnButtonGoMyHome and
			// OnDestroyObject reset it to 0 to leave that state.
			return SingletoneObject<UserManager>.Instance.m_OtherUser.uNo > 0;
		}
	}

	/// <summary> 새로운 드래곤의 명성
	/// </summary>
	public int NewDragonReputation { get; private set; }

	/// <summary> 다음 레벨 까지 필요 경험치
	/// </summary>
	public int NextLevelRequireExp { get { return this.NextLevelUpTotalExp - USER.exp; } }
	/// <summary> 다음 레벨 전체 경험치
	/// </summary>
	public int NextLevelUpTotalExp { get { if(USER.lv <= 0) USER.lv = 1; return CfgLv.LevelUpTotalExp(USER.lv); } }

	/// <summary> 초기화
	/// </summary>
	public void Init() {
		// Resets to a logged-out state: both HUD roots are hidden, UserPrefs is wiped, fresh user
		// models replace the old ones and the ticket countdown is stopped. USER then stays blank
		// until SetUserBase is called.
		this.goUser.SetActive(false);
		this.goOtherUser.SetActive(false);
		UserPrefs.DeleteAll();
		UserManager.USER = new User();
		UserManager.OTHER_USER = new UserBase();
		if(coChargeTicket != null) { StopCoroutine(coChargeTicket); coChargeTicket = null; }
	}

	/// <summary> 유저 정보 설정
	/// </summary>
	public void SetUserBase(Dictionary<string , object> data) {
		// Init runs on the outgoing object, then the whole User is replaced by one deserialized
		// from the server dictionary, so references to the old USER held elsewhere no longer see
		// updates.
		USER.Init();
		USER = CommonHelper.ObjectToGenericType<User>(data);
		// A first run downloads the tables after its scene loaded: the HUD's caps are read again here.
		maxCash = CfgSettingValue.GetInt32("MaxCash");
		maxCoin = CfgSettingValue.GetInt32("MaxCoin");

		// The countdown starts only when tickets are below the current level's max_action_ticket;
		// at or above it, the timer object is hidden.
		if(USER.ticket < CfgLv.Get(USER.lv).max_action_ticket) {
			if(objTicketTimer.activeSelf == false) objTicketTimer.SetActive(true);
			coChargeTicket = StartCoroutine(ChargeTicket());
		}
		else {
			if(objTicketTimer.activeSelf == true) objTicketTimer.SetActive(false);
		}
		// RefreshUserUI needs maxCash and maxCoin loaded above, since it clamps the coin and cash
		// text to them.
		RefreshUserUI();
		this.goUser.SetActive(true);
		this.goOtherUser.SetActive(false);
	}
	/// <summary> 다른 유저 정보 설정
	/// </summary>
	public void SetOtherUserBase(Dictionary<string , object> data) {
		// Only the model is replaced; the visiting HUD is not refreshed here, so
		// RefreshOtherUserUI has to be called afterwards.
		OTHER_USER.Init();
		OTHER_USER = CommonHelper.ObjectToGenericType<UserBase>(data);
	}

	/// <summary> 새로운 드래곤의 명성 체크
	/// </summary>
	public void CheckNewDragonRepuataion() {

		// Finds the lowest con_reputation above the current reputation, ignoring thresholds of 999
		// or more, with 0 meaning "none found yet". For example, with reputation 150 and skins at
		// 100, 200, 200, 300 and 999, min becomes 200.
		var ltAllDragon = DataManager.GetCfgList<CfgDragonSkin>();
		int min = 0;
		for(int i = 0; i < ltAllDragon.Count; i++) {
			if(USER.Reputation >= ltAllDragon[i].con_reputation) continue;
			if(ltAllDragon[i].con_reputation >= 999) continue;
			if(min == 0) min = ltAllDragon[i].con_reputation;
			if(min > ltAllDragon[i].con_reputation) min = ltAllDragon[i].con_reputation;
		}

		ltNewDragonInfo.Clear();

		// With no higher threshold, NewDragonReputation becomes -1, which RefreshUIValue treats as
		// "nothing left to unlock".
		if(min == 0) {
			// 새로운 드래곤을 지급하는게 없
			this.NewDragonReputation = -1;
		}
		else {
			this.NewDragonReputation = min;

			// Collects every skin at exactly the chosen threshold with rarity 2 or less; in the
			// example, both 200 skins are added if their rarity allows. Each is wrapped as
			// DragonInfo(0, no).
			for(int i = 0; i < ltAllDragon.Count; i++) {
				if(this.NewDragonReputation != ltAllDragon[i].con_reputation) continue;
				if(ltAllDragon[i].rarity > 2) continue;
				ltNewDragonInfo.Add(new DragonInfo(0, ltAllDragon[i].no));
			}
		}
	}

	/// <summary> 보관함 확장 상태
	/// </summary>
	public int StorageExtend {
		get {
			return USER.Storage.strg_up;
		}
	}
	/// <summary> 보관함 업그레이드 가능 상태
	/// </summary>
	public bool StorageUpgradeState {
		get {
			if(USER.Storage == null) return false;
			// The upgrade is offered while the next level strg_up + 1 is still below the config
			// count. For example, with 5 CfgExtendStorage entries, strg_up 3 gives 4 < 5 (true)
			// and strg_up 4 gives false.
			return ((USER.Storage.strg_up + 1) < DataManager.GetCfgList<CfgExtendStorage>().Count);
		}
	}
	/// <summary> 보관함 최대 갯수
	/// </summary>
	public int StorageMaxCount {
		get {
			if(USER.Storage == null) return 0;
			// The capacity is the max_cnt of the current extension level.
			var info = CfgExtendStorage.Get(USER.Storage.strg_up);
			return info.max_cnt;
		}
	}
	/// <summary> 보관함 전체 갯수
	/// </summary>
	public int StorageCount {
		get {
			if(USER.Storage == null) return 0;
			var count = 0;
			// Sums the cnt of every entry, so the result is the total number of units held, not
			// the number of distinct items.
			foreach(var item in USER.Storage.strg) {
				count += item.Value.cnt;
			}
			return count;
		}
	}
	/// <summary> 보관함 업그레이드
	/// </summary>
	public void StorageUpgrade() {
		SoundManager.Play(ESoundEffect.STORAGE_UPGRADE);
		SingletoneObject<EffectManager>.Instance.PlayEffect(SingletoneObject<BuildingController>.Instance.mapStorage.trResource , EEffect.Eff_Firework_1);
		// Reads the requirements of the next level, not the current one. If any of the three
		// required item counts is short, the cash variant of the server operation is sent instead.
		var cfg = CfgExtendStorage.Get(USER.Storage.strg_up + 1);
		var item1_Count = this.GetItemCount(cfg.item1_no);
		var item2_Count = this.GetItemCount(cfg.item2_no);
		var item3_Count = this.GetItemCount(cfg.item3_no);
		var isPayCash = (cfg.item1_cnt > item1_Count || cfg.item2_cnt > item2_Count || cfg.item3_cnt > item3_Count);
		if(isPayCash) {
			Operation.StorageUpgradeUseCash();
		}
		else {
			Operation.StorageUpgrade();
		}

		// oldMax must be read before strg_up is incremented, because StorageMaxCount reads the
		// current level and the storage toast is given the previous capacity.
		var oldMax = this.StorageMaxCount;
		USER.Storage.strg_up++;
		SingletoneObject<UIManager>.Instance.Hide<UIUpgrade>(null);
		SingletoneObject<UIManager>.Instance.Hide<UIStorage>(null);
		SingletoneObject<UIManager>.Instance.ShowToastStorage(oldMax);
		MessageManager.NotifyObservers<string>("UPDATE_STORAGE");
	}

	/// <summary> UI 값 갱신
	/// </summary>
	/// <param name="eType">증가그 타입</param>
	public void RefreshUIValue(EAddingObj eType) {
		// Adds up every in-flight amount queued for this type; each branch below shows the model
		// value minus that sum. For example, with 500 coins after IncreaseCoin(100) and its effect
		// still flying, the text reads 400 until the landing callback removes the 100 and
		// refreshes it to 500.
		int addValue = 0;
		if(g_dtEffectValue.ContainsKey(eType) == true) {
			for(int i = 0; i < g_dtEffectValue[eType].Count; i++) {
				addValue += g_dtEffectValue[eType].Peek(i);
			}
		}
		int value = 0;
		switch(eType) {
			case EAddingObj.Exp:		// 경험치
				value = USER.exp - addValue;
				ExpBar.setValue(value , this.NextLevelUpTotalExp , 0);
				break;
			case EAddingObj.Reputation:		// 명성
				value = USER.Reputation - addValue;
				txtReputation.text = CommonHelper.GetThousandCommaText(value);
				// The reputation popup and the threshold recompute fire on the displayed value, so
				// with a flying effect they wait until enough reputation has landed.
				if(this.NewDragonReputation != -1 && value >= this.NewDragonReputation) {
					UIReputation.ShowReputationUp();
					CheckNewDragonRepuataion();
				}
				break;
			case EAddingObj.Cash:		// 캐쉬
				value = USER.cash - addValue;
				// Cash and coin are clamped only for display, to the caps read from
				// CfgSettingValue; the model keeps the full amount.
				if(value > maxCash) value = maxCash;
				txtCash.text = CommonHelper.GetThousandCommaText(value);
				break;
			case EAddingObj.Coin:		// 코인
				value = USER.coin - addValue;
				if(value > maxCoin) value = maxCoin;
				txtCoin.text = CommonHelper.GetThousandCommaText(value);
				break;
			case EAddingObj.Ticket:		// 행동력
				// Ticket text ignores pending amounts and shows the current count against the
				// level's maximum.
				txtTicket.text = string.Format("{0}/{1}" , USER.ticket , CfgLv.Get(USER.lv).max_action_ticket);
				break;
			case EAddingObj.Storage:		// 보관함
				value = StorageCount - addValue;
				StorageBar.setValue(value , this.StorageMaxCount , 0);
				break;
			case EAddingObj.Clover:		// 클로버
				value = USER.clover - addValue;
				// The clover cap is reread here, so a change in CfgSettingValue shows on the next
				// refresh.
				maxClover = CfgSettingValue.GetInt32("MaxClover");
				txtCloverCount.text = string.Format("{0}/{1}" , value , maxClover);
				break;
		}

		// Runs for every type, including types such as Post and Spirit that have no branch above,
		// so those refreshes only update the map buildings.
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
	}

	/// <summary> 경험치 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="startPos">시작 위치</param>
	public void IncreaseExp(int value , Vector3? startPos = null) {
		// Non-positive amounts are ignored and leave m_bNextLevelState unchanged.
		if(value <= 0) return;
		m_bNextLevelState = false;
		var checkNextLevel = 0;
		// calcExp starts as the requirement of the current level, before any level is added.
		var calcExp = CfgLv.LevelUpTotalExp(USER.lv);
		USER.exp += value;
		int maxLv = CfgSettingValue.GetInt32("MaxLv");
		// At or above MaxLv the experience is zeroed and the method returns before any effect or
		// HUD refresh.
		if(USER.lv >= maxLv) {
			USER.exp = 0;
			return;
		}

		// Carries leftover experience across several levels. For example, at level 3 with 80 exp,
		// gaining 200 (requirements 100 at level 3, 150 at level 4, 200 at level 5) gives 280 −
		// 100 = 180, then 180 − 150 = 30, and stops at level 5 with 30 exp.
		while(USER.exp >= calcExp) {
			USER.exp -= calcExp;
			checkNextLevel++;
			calcExp = CfgLv.LevelUpTotalExp(USER.lv + checkNextLevel);
			m_bNextLevelState = true;
		}

		USER.lv += checkNextLevel;

		// If the loop reached the maximum level, the leftover is dropped.
		if(USER.lv >= maxLv) {
			USER.exp = 0;
		}
		var msg = EAddingObj.Exp;
		if(startPos.HasValue) {
			// With a start position, the level-up popup waits until the effect lands. The previous
			// level is worked out from USER.lv at the moment the callback runs.
			if(checkNextLevel > 0) IncreaseEffect(startPos.Value , msg , value , true , false , () => {
				LevelUp(USER.lv - checkNextLevel , USER.lv);
			}
			);
			else IncreaseEffect(startPos.Value , msg , value , true , false);
		}
		else {
			// Without a start position, LevelUp runs before the experience bar refresh, so the bar
			// is drawn against the new level's requirement.
			if(checkNextLevel > 0) LevelUp(USER.lv - checkNextLevel , USER.lv);
			RefreshUIValue(msg);
		}
	}
	/// <summary> 레벨업
	/// </summary>
	/// <param name="prev">이전 레벨</param>
	/// <param name="next">변경 레벨</param>
	public void LevelUp(int prev , int next) {
		// Besides the popup, a level-up recomputes the next dragon threshold, re-checks
		// level-gated buttons through RefreshButtons and notifies observers of
		// USER_LEVEL_UP_REFRESH.
		UILevel.ShowLevelUp(prev , next);
		CheckNewDragonRepuataion();
		txtLevel.text = next.ToString();
		RefreshButtons();
		MessageManager.NotifyObservers<string>("USER_LEVEL_UP_REFRESH");
	}
	/// <summary> 클로버 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="MustAdd">강제로 추가여부</param>
	/// <param name="startPos">시작 위치</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseClover(int value , bool MustAdd = false , Vector3? startPos = null) {
		// Rejects non-positive amounts. Without MustAdd, an add that would pass MaxClover is
		// refused as a whole. With MustAdd it is accepted, but the result is still clamped: with a
		// cap of 30, holding 28 and adding 5 gives false normally, and 30 with MustAdd.
		if(value <= 0) return false;
		maxClover = CfgSettingValue.GetInt32("MaxClover");
		if(USER.clover + value > maxClover && MustAdd == false) return false;
		var msg = EAddingObj.Clover;
		// With a start position, the clover count changes only when the effect lands, not when this is called.
		if(startPos.HasValue) IncreaseEffect(startPos.Value , msg , value , true , false , () => {
			USER.clover += value;
			if(USER.clover > maxClover) USER.clover = maxClover;
		}
		);
		else {
			USER.clover += value;
			if(USER.clover > maxClover) USER.clover = maxClover;
			RefreshUIValue(msg);
		}
		return true;
	}
	/// <summary> 클로버 차감
	/// </summary>
	/// <param name="value">차감하는 값</param>
	/// <param name="bOver">None정상여부</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseClover(int value , bool bOver = false) {
		// With bOver set, more can be spent than is held and the result is clamped at 0. No clover
		// text is updated here; only map buildings are refreshed and the spend sound plays.
		if(USER.clover < value && bOver == false) return false;
		USER.clover -= value;
		if(USER.clover < 0) USER.clover = 0;
		var count = USER.clover;
		if(count > maxClover) count = maxClover;
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		SoundManager.Play(ESoundEffect.USE_CASH);
		return true;
	}

	/// <summary> 캐시 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="startPos">시작 위치</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseCash(int value , Vector3? startPos = null) {
		if(value <= 0) return false;
		// The model is credited before the effect starts; the pending-amount table in
		// IncreaseEffect only delays what the HUD shows.
		USER.cash += value;
		var msg = EAddingObj.Cash;
		if(startPos.HasValue) IncreaseEffect(startPos.Value , msg , value , true , false);
		else RefreshUIValue(msg);
		return true;
	}
	/// <summary> 캐쉬 차감
	/// </summary>
	/// <param name="value">차감하는 값</param>
	/// <param name="bOver">None정상여부</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseCash(int value , bool bOver = false) {
		// Unless bOver is set, a spend larger than the balance is refused with no change. With
		// bOver, the balance is floored at 0. The text is updated at once, with no effect.
		if(USER.cash < value && bOver == false) return false;
		USER.cash -= value;
		if(USER.cash < 0) USER.cash = 0;
		var count = USER.cash;
		if(count > maxCash) count = maxCash;
		txtCash.text = CommonHelper.GetThousandCommaText(count);
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		SoundManager.Play(ESoundEffect.USE_CASH);
		return true;
	}
	/// <summary> 캐쉬 차감
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseCash(int itemNo , int itemCnt) {
		// Charges cash_price × itemCnt through the single-value overload without bOver, so it
		// fails when cash is short. A call with two ints binds to this overload, not to the bool
		// one.
		var info = CfgProduct.Get(itemNo);
		return this.DecreaseCash(info.cash_price * itemCnt);
	}
	/// <summary> 부족한 캐시 갯수 리턴
	/// </summary>
	/// <param name="Price">구입 비용</param>
	/// <returns></returns>
	public int GetNeedCash(int Price) {
		// Returns how much cash is missing, which is zero or negative when the player can afford
		// it. For example, a price of 300 with 120 held gives 180.
		return Price - USER.cash;
	}

	/// <summary> 코인 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="startPos">시작 위치</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseCoin(int value , Vector3? startPos = null) {
		if(value <= 0) return false;
		USER.coin += value;
		var msg = EAddingObj.Coin;
		if(startPos.HasValue) IncreaseEffect(startPos.Value , msg , value , true , false);
		else RefreshUIValue(msg);
		return true;
	}
	/// <summary> 코인 차감
	/// </summary>
	/// <param name="value">차감하는 값</param>
	/// <param name="bOver">None정상여부</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseCoin(int value , bool bOver = false) {
		if(USER.coin < value && bOver == false) return false;
		USER.coin -= value;
		if(USER.coin < 0) USER.coin = 0;
		var count = USER.coin;
		if(count > maxCoin) count = maxCoin;
		txtCoin.text = CommonHelper.GetThousandCommaText(count);
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		return true;
	}

	public bool IncreaseSpirit(int no , int value , Vector3? startPos = null) {
		if(value <= 0) return false;
		// With a start position, the spirit image flies toward the dragon management button
		// through MoveItemEffect, which does not queue a pending amount, so the model change is
		// not hidden while it flies.
		USER.spirit[no] += value;
		var msg = EAddingObj.Spirit;
		if(startPos.HasValue) this.MoveItemEffect(startPos.Value , tsDragonManagement.transform.position , GameHelper.GetSpiritImageIndex(no) , value);
		else RefreshUIValue(msg);
		return true;
	}
	public bool DecreaseSpirit(int no , int value , bool bOver = false) {
		// Follows the same bOver rule as the other Decrease methods: refuse when short unless
		// bOver, then floor at 0.
		if(USER.spirit[no] < value && bOver == false) return false;
		USER.spirit[no] -= value;
		if(USER.spirit[no] < 0) USER.spirit[no] = 0;
		var count = USER.spirit[no];
		if(count > maxCoin) count = maxCoin;
		RefreshUIValue(EAddingObj.Coin);
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		return true;
	}

	/// <summary> 은행 코인 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseBankCoin(int value) {
		// Credits only a finished bank, and only while USER.bankCoin is below max_store. An amount
		// that would pass the cap is cut to the remaining room; for example, a cap of 1000 with
		// 950 held turns 100 into 50. The checks read USER.bankCoin, while the credit goes to
		// bankInfo.bCoin.
		if(USER.bankInfo == null || !USER.bankInfo.build_complete) return false;
		if(value <= 0 || USER.bankCoin >= USER.bankInfo.cfgBankLv.max_store) return false;
		if(USER.bankCoin + value > USER.bankInfo.cfgBankLv.max_store) value = USER.bankInfo.cfgBankLv.max_store - USER.bankCoin;
		USER.bankInfo.bCoin += value;
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		return true;
	}
	/// <summary> 은행 코인 타이밍 저장
	/// </summary>
	public void SaveBankCoin() {
		// Sends the bank save only when the bank exists, is below its cap and its coin value
		// differs from the last value sent, so repeated calls without a change send nothing.
		var bi = USER.bankInfo;
		if(bi == null) return;
		if(USER.bankCoin >= bi.cfgBankLv.max_store) return;
		if(this.lastSavedBankcoin == USER.bankCoin) return;
		this.lastSavedBankcoin = USER.bankCoin;
		Operation.BankSaveCoin();
	}

	/// <summary> 행동력 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="startPos">시작 위치</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseTicket(int value , Vector3? startPos = null) {
		if(value <= 0) return false;
		// Reaching the level maximum stops and hides the countdown. Staying below it restarts the
		// countdown from the current server time, which delays the next free ticket by a full
		// interval from now.
		USER.ticket += value;
		if(USER.ticket >= CfgLv.Get(USER.lv).max_action_ticket) {
			if(objTicketTimer.activeSelf == true) objTicketTimer.SetActive(false);
			if(coChargeTicket != null) {
				StopCoroutine(coChargeTicket);
				coChargeTicket = null;
			}
		}
		else {
			// Because ChargeTicket ends by calling IncreaseTicket(1), this branch starts the next
			// wait, so tickets refill one interval at a time until the maximum is reached.
			USER.ticketTime = WebManager.ServerTime;
			if(objTicketTimer.activeSelf == false) objTicketTimer.SetActive(true);
			if(coChargeTicket == null) {
				coChargeTicket = StartCoroutine(ChargeTicket());
			}
			else {
				StopCoroutine(coChargeTicket);
				coChargeTicket = StartCoroutine(ChargeTicket());
			}
		}
		var msg = EAddingObj.Ticket;
		if(startPos.HasValue) IncreaseEffect(startPos.Value , msg , value , true , false);
		else RefreshUIValue(msg);
		return true;
	}
	/// <summary> 행동력 차감
	/// </summary>
	/// <param name="value">차감하는 값</param>
	/// <param name="bOver">None정상여부</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseTicket(int value , bool bOver = false) {
		// The countdown is started only if none is running, and ticketTime is left unchanged, so
		// an ongoing wait keeps its original deadline.
		if(USER.ticket < value && bOver == false) return false;
		USER.ticket -= value;
		if(USER.ticket < CfgLv.Get(USER.lv).max_action_ticket) {
			if(objTicketTimer.activeSelf == false) objTicketTimer.SetActive(true);
			if(coChargeTicket == null) {
				coChargeTicket = StartCoroutine(ChargeTicket());
			}
		}
		if(USER.ticket < 0) USER.ticket = 0;
		txtTicket.text = string.Format("{0}/{1}" , USER.ticket , CfgLv.Get(USER.lv).max_action_ticket);
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		return true;
	}

	/// <summary> 명성 갱신
	/// </summary>
	/// <param name="value">명성 값</param>
	public void SetReputation(int value) {
		// Sets reputation with no effect and no popup. Any value at or above the stored threshold
		// recomputes it, and with the threshold at -1 every call recomputes.
		USER.Reputation = value;
		txtReputation.text = CommonHelper.GetThousandCommaText(value);

		if(value >= this.NewDragonReputation) {
			CheckNewDragonRepuataion();
		}
	}
	/// <summary> 명성 증가
	/// </summary>
	/// <param name="value">증가하를 값</param>
	/// <param name="startPos">시작 위치</param>
	/// <returns>지급 여부</returns>
	public bool IncreaseReputation(int value , Vector3? startPos = null) {
		if(value <= 0) return false;
		USER.Reputation += value;
		var msg = EAddingObj.Reputation;
		if(startPos.HasValue) IncreaseEffect(startPos.Value , msg , value , true , false);
		else RefreshUIValue(msg);
		return true;
	}
	/// <summary> 명성 차감
	/// </summary>
	/// <param name="value">차감하는 값</param>
	/// <returns>차감 정상여부</returns>
	public bool DecreaseReputation(int value) {
		// Refuses to go below the amount held; there is no bOver override for reputation.
		if(USER.Reputation < value) return false;
		USER.Reputation -= value;
		if(USER.Reputation < 0) USER.Reputation = 0;
		var count = USER.Reputation;
		txtReputation.text = CommonHelper.GetThousandCommaText(count);
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
		return true;
	}
	/// <summary> 명성 표시 갱신
	/// </summary>
	public void RefreshReputation() {
		txtReputation.text = CommonHelper.GetThousandCommaText(USER.Reputation);
	}

	/// <summary> 보관함 아이템 보유 갯수
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <returns>보관함 아이템 보유 갯수</returns>
	public int ContainsItem(int itemNo , int? itemCnt = null) {
		// Returns held minus itemCnt when itemCnt is given, so a negative result is the shortfall,
		// and 0 for an absent item. A call with only itemNo binds to the bool overload below, not
		// to this one.
		if(!USER.Storage.strg.ContainsKey(itemNo)) return 0;
		if(itemCnt.HasValue) return USER.Storage.strg[itemNo].cnt - itemCnt.Value;
		return USER.Storage.strg[itemNo].cnt;
	}
	/// <summary> 보관함 아이템 보유 여부
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <returns>보관함 아이템 보유 여부</returns>
	public bool ContainsItem(int itemNo) {
		if(USER.Storage == null) return false;
		return USER.Storage.strg.ContainsKey(itemNo);
	}
	/// <summary> 보관함 아이템 갯수
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <returns>보관함 아이템 갯수</returns>
	public int GetItemCount(int itemNo) {
		// ContainsItem(itemNo) here is the bool overload, which also returns false when Storage is
		// null, so GetItemCount gives 0 in that case.
		if(!ContainsItem(itemNo)) return 0;
		return USER.Storage.strg[itemNo].cnt;
	}
	/// <summary> 보관함 아이템 갯수
	/// </summary>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <returns> 보관함 아이템 갯수</returns>
	public bool CheckPosibleAddItem(int itemCnt) {
		// Zero is refused. Otherwise this compares the free room with the request: with a capacity
		// of 100 and 95 held, 5 fits and 6 does not.
		if(itemCnt == 0) return false;
		var info = CfgExtendStorage.Get(USER.Storage.strg_up);
		int maxCnt = info.max_cnt - this.StorageCount;
		return maxCnt >= itemCnt;
	}
	/// <summary> 우편물 타입으로 보관함에 아이템 추가
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="startPos">이펙트 시작 위치</param>
	public void AddPost(int itemNo , int itemCnt , Vector3? startPos = null , UnityAction callback = null) {

		// Without a start position, the callback runs and the refresh happens at once. Post has no
		// branch in RefreshUIValue, so that refresh only updates map buildings.
		var msg = EAddingObj.Post;
		if(startPos.HasValue == false) {
			if(callback != null) {
				callback();
			}
			RefreshUIValue(msg);
			return;
		}
		if(g_dtEffectValue.ContainsKey(msg) == false) {
			g_dtEffectValue.Add(msg , new ListQueue<int>());
		}
		// Each flying post effect queues a pending 1; its landing callback runs the caller's
		// callback, pops entry 0 and refreshes.
		g_dtEffectValue[msg].Push(1);
		var effect = this.PeekItemEffect;
		effect.Set(startPos.Value , rtBtnPost.transform , itemNo , itemCnt , true , () => {
			if(callback != null) {
				callback();
			}
			g_dtEffectValue[msg].Pop(0);
			RefreshUIValue(msg);
		}
		, ESoundEffect.PUTIN_PRODUCT);
		effect.ShowEffect(prevItemEffect);
		prevItemEffect = effect;
	}
	public bool isStorageMaxFull() {
		// Full means no free room; the result can also be true when bOver adds have pushed the
		// count above capacity.
		var info = CfgExtendStorage.Get(USER.Storage.strg_up);
		return (info.max_cnt - this.StorageCount <= 0);
	}
	/// <summary> 보관함에 아이템 추가
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="bOver">None추가여부</param>
	/// <param name="startPos">이펙트 시작 위치</param>
	/// <returns>아이템 추가 정상여부</returns>
	public bool AddItem(int itemNo , int itemCnt , bool bOver = false , Vector3? startPos = null) {
		// The storage entry is created before the capacity check.
		if(!ContainsItem(itemNo)) {
			ItemInfo newItem = new ItemInfo(itemNo);
			USER.Storage.strg.Add(itemNo , newItem);
		}
		// Without bOver, an add that does not fit is refused. bOver skips the check entirely, so
		// the storage can go above its capacity.
		if(bOver == false) {
			var info = CfgExtendStorage.Get(USER.Storage.strg_up);
			var maxCnt = info.max_cnt - this.StorageCount;
			if(maxCnt < itemCnt) return false;
			if(itemCnt > maxCnt) itemCnt = maxCnt;
		}

		// This refresh runs before cnt is increased, so the storage bar first shows the count from
		// before the add.
		RefreshUIValue(EAddingObj.Storage);
		USER.Storage.strg[itemNo].cnt += itemCnt;

		if(startPos.HasValue) {
			var msg = EAddingObj.Storage;
			if(g_dtEffectValue.ContainsKey(msg) == false) {
				g_dtEffectValue.Add(msg , new ListQueue<int>());
			}
			// The pending entry is 1 per effect, not itemCnt, so while effects fly the bar shows
			// StorageCount minus the number of effects in flight.
			g_dtEffectValue[msg].Push(1);
			var effect = this.PeekItemEffect;
			var scale = tsStorage;
			var pos = tpStorage;
			// Slides the storage bar from its current x to x = −width at its current height; the
			// landing callback slides it back to x 0 once no storage effect is pending.
			var posY = pos.rectTransform.anchoredPosition.y;
			// Clearing finished events and disabling the tween before retargeting lets a new add
			// restart the slide from wherever the bar is now.
			pos.ClearFinishedEvent();
			pos.enabled = false;
			pos.from = new Vector3(pos.rectTransform.anchoredPosition.x , posY , 0f);
			pos.to = new Vector3(-pos.rectTransform.sizeDelta.x , posY , 0f);
			pos.delay = 0f;
			pos.enabled = true;
			effect.Set(startPos.Value , scale.transform , itemNo , itemCnt , true , () => {
				g_dtEffectValue[msg].Pop(0);
				RefreshUIValue(msg);
				scale.enabled = true;
				// Only the last landing effect returns the bar, after a 0.5 second delay, so
				// overlapping adds do not make it bounce.
				if(g_dtEffectValue[msg].Count == 0) {
					pos.from = new Vector3(pos.rectTransform.anchoredPosition.x , posY , 0f);
					pos.to = new Vector3(0f , posY , 0f);
					pos.delay = 0.5f;
					pos.enabled = true;
				}
				if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorage>() == true) MessageManager.NotifyObservers<string>("UPDATE_STORAGE");
				MessageManager.NotifyObservers("UPDATE_UI_NEED_ITEM " , itemNo);
			}
			, ESoundEffect.PUTIN_PRODUCT);
			effect.ShowEffect(prevItemEffect);
			prevItemEffect = effect;
		}
		else {
			if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorage>() == true) MessageManager.NotifyObservers<string>("UPDATE_STORAGE");
			MessageManager.NotifyObservers("UPDATE_UI_NEED_ITEM " , itemNo);
		}
		// Storage contents can change which notices and buttons are shown, so buttons are
		// re-checked on every accepted add.
		RefreshButtons();
		return true;
	}
	/// <summary> 보관함에 아이템 차감
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="bOver">None추가여부</param>
	public void RemoveItem(int itemNo , int itemCnt , bool bOver = false) {
		// An absent item does nothing, and so does a shortfall without bOver. An entry that drops
		// to 0 or below is removed from the dictionary, so ContainsItem reports it as absent
		// afterwards.
		if(!ContainsItem(itemNo)) return;
		if(USER.Storage.strg[itemNo].cnt < itemCnt && bOver == false) return;
		USER.Storage.strg[itemNo].cnt -= itemCnt;
		if(USER.Storage.strg[itemNo].cnt < 0) USER.Storage.strg[itemNo].cnt = 0;
		if(USER.Storage.strg[itemNo].cnt <= 0) USER.Storage.strg.Remove(itemNo);
		RefreshButtons();
		SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
	}

	/// <summary> 아이템 구입
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="startPos">이펙트 시작 위치</param>
	public void BuyItem(int itemNo , int itemCnt , Vector3? startPos = null) {
		// A cash_price of 0 means the product cannot be bought, and the method returns with no
		// message.
		var cfgProduct = CfgProduct.Get(itemNo);
		if(cfgProduct.cash_price == 0) {
			return;
		}
		// After cash is taken, AddItem is called with bOver set, so a paid purchase is never
		// refused for lack of storage room. The server is told only after the local state changes.
		if(this.DecreaseCash(cfgProduct.cash_price * itemCnt)) {
			this.AddItem(itemNo , itemCnt , true);
			Operation.StorageBuyItem(itemNo , itemCnt);
			MessageManager.NotifyObservers("UPDATE_UI_NEED_ITEM " , itemNo);
			MessageManager.NotifyObservers<string>("UPDATE_STORAGE");
		}
		else {
			// On failure the lack-of-cash UI gets the shortfall from GetNeedCash for the full
			// price × count.
			SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(this.GetNeedCash(cfgProduct.cash_price * itemCnt));
		}
	}
	/// <summary> 아이템 판매
	/// </summary>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="startPos">이펙트 시작 위치</param>
	public void SellItem(int itemNo , int itemCnt , Vector3? startPos = null) {
		// A missing product logs an error and stops; a sell_price of 0 means the item cannot be
		// sold.
		var info = CfgProduct.Get(itemNo);
		if(info == null) {
			HDebug.SLogError("CfgProduct 값이 null이다.");
			return;
		}
		if(info.sell_price == 0) return;
		// Coins are credited, possibly with a flying effect from startPos, before the items are
		// removed and the server sell operation is sent.
		if(this.IncreaseCoin(info.sell_price * itemCnt , startPos)) {
			RemoveItem(itemNo , itemCnt);
			Operation.StorageSellItem(itemNo , itemCnt);
		}
	}
	public bool isStorageFull() {
		var info = CfgExtendStorage.Get(USER.Storage.strg_up);
		var maxCnt = info.max_cnt - this.StorageCount;
		return (maxCnt <= 0);
	}
	/// <summary> 화폐 이펙트 표현
	/// </summary>
	/// <param name="startPos">이펙트 시작 위치</param>
	/// <param name="eType">이펙트 타입</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="useCurve">Curver 트랙 사용여부</param>
	/// <param name="cameraLock">카메라 고정여부</param>
	/// <param name="callback">콜백</param>
	public void IncreaseEffect(Vector3 startPos , EAddingObj eType , int itemCnt , bool useCurve = false , bool cameraLock = false , UnityAction callback = null) {
		// The pooled effect is taken first, but unsupported types return at the default branch
		// without showing it, and it stays inactive in the pool.
		var uiObj = PeekItemEffect;

		uTools.uTweenScale uiScaleTrans = null;
		if(!g_dtEffectValue.ContainsKey(eType)) {
			g_dtEffectValue.Add(eType , new ListQueue<int>());
		}

		switch(eType) {
			case EAddingObj.Cash:
				uiScaleTrans = tsCash;
				g_dtEffectValue[eType].Push(itemCnt);
				// Each supported type queues its amount and appends a landing step that pops entry
				// 0 and refreshes that type. Delegates run in the order they were combined, so a
				// callback passed in by the caller runs before this step.
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			case EAddingObj.Coin:
				uiScaleTrans = tsCoin;
				g_dtEffectValue[eType].Push(itemCnt);
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			case EAddingObj.Exp:
				uiScaleTrans = tsExp;
				g_dtEffectValue[eType].Push(itemCnt);
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			case EAddingObj.Reputation:
				uiScaleTrans = tsReputation;
				g_dtEffectValue[eType].Push(itemCnt);
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			case EAddingObj.Ticket:
				uiScaleTrans = tsTicket;
				g_dtEffectValue[eType].Push(itemCnt);
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			case EAddingObj.Clover:
				uiScaleTrans = tsClover;
				g_dtEffectValue[eType].Push(itemCnt);
				callback += () => {
					g_dtEffectValue[eType].Pop(0);
					RefreshUIValue(eType);
				}; break;
			default: return;
		}
		// Appended last, so the HUD target's scale tween plays after the value has been refreshed.
		callback += () => {
			uiScaleTrans.enabled = true;
		};
		// SetCurve(true) is applied to every effect here, while useCurve is passed separately into
		// Set; the destination is the world position of the HUD element.
		uiObj.SetCurve(true);
		uiObj.Set(startPos , uiScaleTrans.transform.position , ( int ) eType , itemCnt , useCurve , callback);
		uiObj.ShowEffect(prevItemEffect);
		prevItemEffect = uiObj;
	}
	/// <summary>	구매 이펙트 표현
	/// </summary>
	/// <param name="startPos">이펙트 시작 위치</param>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="isUI">건설 상태 여부(UI)</param>
	/// <param name="callback">콜백</param>
	public void AddShop(Vector3 startPos , int itemNo , int itemCnt , bool isUI , UnityAction callback = null) {
		// Flies a building toward the shop effect anchor and enables the shop tween on landing. No
		// pending amount is queued, so nothing on the HUD waits for it.
		var uiObj = PeekItemEffect;
		var scaleTrans = tsShop;
		callback += () => {
			scaleTrans.enabled = true;
		};
		uiObj.SetTrailColor(Color.white);
		uiObj.SetBuilding(startPos , rtShopEffect , itemNo , itemCnt , isUI , callback);
		uiObj.ShowEffect(prevItemEffect);
		prevItemEffect = uiObj;
	}
	/// <summary>	데코 이펙트 표현
	/// </summary>
	/// <param name="startPos">이펙트 시작 위치</param>
	/// <param name="decoNo">데코 번호</param>
	/// <param name="count">갯수</param>
	/// <param name="callback">콜백</param>
	public void AddDeco(Vector3 startPos , int decoNo , int count , UnityAction callback = null) {
		// Targets the dragon management anchor, but the landing step enables tsShop.
		var decoEffect = PeekItemEffect;
		var decoScaleTrans = tsShop;
		callback += () => {
			decoScaleTrans.enabled = true;
		};
		decoEffect.SetTrailColor(Color.white);
		decoEffect.SetDeco(startPos , rtDragonManagementEffect , decoNo , count , callback);
		decoEffect.ShowEffect(prevItemEffect);
		prevItemEffect = decoEffect;

		// The skin is added to the DragonController when the effect starts, not when it lands.
		SingletoneObject<DragonController>.Instance.AddDecoSkin(decoNo);
	}
	/// <summary> 아이템 이펙트 이동 처리
	/// </summary>
	/// <param name="startPos">이펙트 시작 위치</param>
	/// <param name="endPos">이펙트 종료 위치</param>
	/// <param name="itemNo">아이템 아이디</param>
	/// <param name="itemCnt">아이템 갯수</param>
	/// <param name="itemSize">아이템 이미지 사이즈</param>
	/// <param name="InverseCurve">Curve 반전여부</param>
	/// <param name="scaleRatio">크기 배율</param>
	/// <param name="clear">None종료 이펙트 삭제</param>
	/// <param name="callback">콜백</param>
	/// <param name="eSound">효과음</param>
	public void MoveItemEffect(Vector3 startPos , Vector3 endPos , int itemNo , int? itemCnt = null , Vector2? itemSize = null , bool InverseCurve = true , float scaleRatio = 1.5f , bool clear = false , UnityAction callback = null , ESoundEffect eSound = ESoundEffect.PUTIN_PRODUCT) {
		// A general flying effect with no pending amount. Setting clear marks it so that
		// ClearMoveItemEffect can reset it early.
		var moveItem = PeekItemEffect;
		moveItem.Set(startPos , endPos , itemNo , itemCnt , true , callback , eSound);
		if(itemSize.HasValue) moveItem.SetSize(itemSize.Value);
		moveItem.clear = clear;
		moveItem.SetCurve(InverseCurve);
		moveItem.SetSacleRatio(scaleRatio);
		moveItem.ShowEffect(prevItemEffect);
		prevItemEffect = moveItem;
	}
	/// <summary> 클리어 이펙트
	/// </summary>
	public void ClearMoveItemEffect() {
		// Resets only pooled effects whose clear flag is set, leaving the others to finish.
		for(int i = 0; i < g_ltPool.Count; i++) {
			if(false == g_ltPool[i].clear)
				continue;
			g_ltPool[i].Init();
		}
	}

	/// <summary> 유니티 씬 로드 완료 이벤트
	/// </summary>
	/// <param name="scene"></param>
	/// <param name="SceneMode"></param>
	protected override void SceneLoadedEvent(Scene scene , LoadSceneMode SceneMode) {
		// After a scene change, both canvases are pointed at the new UI camera. The caps are
		// reread because the config can change between scenes.
		base.SceneLoadedEvent(scene , SceneMode);

		if(SingletoneObject<UIManager>.Instance != null) {
			if(canvasUI != null) canvasUI.worldCamera = SingletoneObject<UIManager>.Instance.UICamera;
			if(canvasUIItemEffect != null) canvasUIItemEffect.worldCamera = SingletoneObject<UIManager>.Instance.UICamera;
		}
		maxCash = CfgSettingValue.GetInt32("MaxCash");
		maxCoin = CfgSettingValue.GetInt32("MaxCoin");
		maxClover = CfgSettingValue.GetInt32("MaxClover");

		// The resting positions are captured only once, while they are still zero, so later scene
		// loads keep the first scene's positions.
		if(m_vecInitQuestObjectPos == Vector3.zero) m_vecInitQuestObjectPos = tpQuestObject.transform.localPosition;

		if(m_vecInitEventObjectPos == Vector3.zero) m_vecInitEventObjectPos = tpEventObject.transform.localPosition;
	}

	/// <summary> 하단 버튼 보이기
	/// </summary>
	public void ShowBottomButtons() {
		// blockBottomButton true means the bar is hidden. Showing is skipped while it is already
		// visible or a tutorial is playing. It slides up from one bar height below to 0 and fades
		// from 0.8 to 1.
		if(blockBottomButton == false) return;
		if(TutorialManager.IsPlaying) return;
		blockBottomButton = false;
		if(null != tpBottom) {
			tpBottom.delay = 0.2f;
			tpBottom.from = new Vector3(0f , tpBottom.rectTransform.sizeDelta.y , 0f);
			tpBottom.to = new Vector3(0f , 0f , 0f);
			tpBottom.easeType = EaseType.easeOutBack;
			tpBottom.enabled = true;
		}
		if(null != taBottom) {
			tpBottom.delay = 0.2f;
			taBottom.from = 0.8f;
			taBottom.to = 1f;
			taBottom.duration = 0.4f;
			taBottom.easeType = EaseType.easeOutSine;
			taBottom.enabled = true;
		}
	}
	/// <summary> 하단 버튼 숨기기
	/// </summary>
	public void HideBottomButtons() {
		// Hides only once. The flag also makes the bottom-bar button handlers ignore taps until
		// ShowBottomButtons clears it.
		if(blockBottomButton == true) return;
		blockBottomButton = true;
		if(null != tpBottom) {
			tpBottom.delay = 0f;
			tpBottom.from = new Vector3(0f , 0f , 0f);
			tpBottom.to = new Vector3(0f , tpBottom.rectTransform.sizeDelta.y , 0f);
			tpBottom.easeType = EaseType.easeInBack;
			tpBottom.enabled = true;
		}
		if(null != taBottom) {
			tpBottom.delay = 0f;
			taBottom.from = 1f;
			taBottom.to = 0f;
			taBottom.duration = 0.4f;
			taBottom.easeType = EaseType.easeInSine;
			taBottom.enabled = true;
		}
	}

	/// <summary> 버튼 이벤트 : 레벨 정보
	/// </summary>
	public void OnButtonLevelInfo() {
		UILevel.ShowLevelInfo();
	}

	/// <summary> 버튼 이벤트 : 명성 정보
	/// </summary>
	public void OnButtonReputationInfo() {
		UIReputation.ShowReputationInfo();
	}

	/// <summary> 버튼 이벤트 : 환경 설정
	/// </summary>
	public void OnButtonSetting() {
		// Ignored in map edit mode and before TouchManager reports that the game has started; the
		// post, coin and cash buttons below use the same guards.
		if(SingletoneObject<MapManager>.Instance.IsEditMode) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIOption>();
	}
	/// <summary>			우체통 열기
	/// </summary>
	public void OnButtonPost() {
		if(SingletoneObject<MapManager>.Instance.IsEditMode) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIPost>();
	}
	/// <summary> 상점 #1 버튼 이벤트 : 설정한 번호로 상점 오픈
	/// </summary>
	public void OnButtonAddCoin() {
		if(SingletoneObject<MapManager>.Instance.IsEditMode) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(3);
	}
	/// <summary> 상점 #2 버튼 이벤트 : 설정한 번호로 상점 오픈
	/// </summary>
	public void OnButtonAddCash() {
		if(SingletoneObject<MapManager>.Instance.IsEditMode) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(4);
	}
	/// <summary> 버튼 이벤트 : 발견하지 않은 영웅의 검 찾기
	/// </summary>
	public void OnButtonFindDragon() {
		if(SingletoneObject<MapManager>.Instance.IsEditMode) return;
		if(TouchManager.IsGameStartState == false) return;

		// While the action notice is shown, a tap takes the first dragon whose action ended (aNo
		// above 0 and aEt not after server time), moves the camera to it and completes it on
		// arrival. So each tap handles one dragon, and the notice goes off after the last.
		if(goActionNoti.activeSelf) {
			var ltEndedActionDragon = SingletoneObject<DragonController>.Instance.HaveDragonInfoList.FindAll(item => item.aNo > 0 && !(item.aEt > WebManager.ServerTime));
			if(ltEndedActionDragon == null || ltEndedActionDragon.Count <= 0) return;
			var curDragonInfo = ltEndedActionDragon[0];
			if(curDragonInfo == null) return;
			var curDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(curDragonInfo.dIdx);
			if(null != curDragon) {
				SingletoneObject<MapManager>.Instance.mapCamera.Move(curDragon.transform.position, callback: () => {
  					curDragon.DragonActionComplete();
					ltEndedActionDragon.Remove(curDragonInfo);
					goActionNoti.SetActive(ltEndedActionDragon.Count > 0);
				});
			}
		}
		else {
			NotFindActionDragon();
		}
	}

	/// <summary> 못 찾은 영웅의 검 찾아주기
	/// </summary>
	public MapDragon NotFindActionDragon() {
		// Moves the camera through unused dragons in shuffled order. A new order is drawn when
		// none exists, the cursor has run out or the number of dragons changed. An empty list
		// shows a toast and returns null.
		var summondragon = SingletoneObject<DragonController>.Instance.HaveDragonInfoList.FindAll(item => !item.IsUse);
		if(summondragon == null || summondragon.Count <= 0) {
			SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_NO_DRAGON" , toastSound: ESoundEffect.ACTION_CANNOT_SEARCH);
			return null;
		}

		if(ltData == null || index >= summondragon.Count || index >= ltData.Count || summondragon.Count != ltData.Count) {
			if(summondragon.Count > 1) {
				if(ltData != null) {
					// To avoid showing the same dragon twice in a row across a reshuffle, the
					// previously shown index is moved to the end if it would come first. For
					// example, after the order [2,0,1] ends on 1, a new order [1,2,0] becomes
					// [2,0,1].
					var prevNumber = ltData[index - 1];
					ltData = CommonHelper.RandomShuffle(0 , summondragon.Count);
					if(prevNumber == ltData[0]) {
						ltData.Remove(prevNumber);
						ltData.Add(prevNumber);
					}
				}
				else {
					ltData = CommonHelper.RandomShuffle(0 , summondragon.Count);
				}
			}
			else {
				// With one dragon the order is just [0], so every tap returns to it.
				ltData = new List<int>() { 0 };
			}
			index = 0;
		}

		// An open parent UI, or else an open map UI, is closed before the camera moves.
		if(SingletoneObject<UIManager>.Instance.IsOpeningUI) {
			if(null != SingletoneObject<UIManager>.Instance.OpenParentUI) {
				SingletoneObject<UIManager>.Instance.Hide();
			}
			else if(null != SingletoneObject<UIManager>.Instance.OpenManagedMapUI) {
				SingletoneObject<UIManager>.Instance.OpenManagedMapUI.Hide();
			}
		}

		var ndx = ltData[index++];
		SingletoneObject<MapManager>.Instance.mapCamera.Move(SingletoneObject<DragonController>.Instance.GetMapDragon(summondragon[ndx].dIdx).transform.position);
		return SingletoneObject<DragonController>.Instance.GetMapDragon(summondragon[ndx].dIdx);
	}

	public void RefreshButtonFindDragon() {
		// Uses the same ended-action rule as OnButtonFindDragon to decide whether the action
		// notice is shown.
		var finishActionDragon = SingletoneObject<DragonController>.Instance.HaveDragonInfoList.FindAll(item => item.aNo > 0 && !(item.aEt > WebManager.ServerTime));
		this.goActionNoti.SetActive(finishActionDragon.Count > 0);
	}

	/// <summary> 버튼 이벤트 : 소셜 창 열기
	/// </summary>
	public void OnButtonFriend() {
		if(blockBottomButton == true) return;
		if(TouchManager.IsGameStartState == false) return;
		// The social badge is cleared in the model and the notice refreshed before the friend
		// window opens.
		USER.badge_social = 0;
		RefreshButtons();

		UIFriendManagement.Show(0);

	}
	/// <summary> 버튼 이벤트 : 맵 편집기
	/// </summary>
	public void OnButtonEditor() {
		if(blockBottomButton == true) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIEditMap>();
	}

	public void OnButtonTradeEgg() {
		if(blockBottomButton) return;
		if(!TouchManager.IsGameStartState) return;

		// The camera is moved to the summon building first. If the ready merchant has any need
		// entry with is_help 1, a hatch request is sent, carrying the visited user's number only
		// during a friend visit. Otherwise the deal UI opens.
		SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapDragonSummon);
		var info = SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo();

		if(info != null) {
			if(SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo().need.FindIndex(d => d.is_help == 1) != -1) {
				Operation.Hatch(info.no , IsVisitingFriendVillage ? (int?)OTHER_USER.uNo : null);
			}
			else {
				SingletoneObject<UIManager>.Instance.Show<UIEggDeal>().SetData(info);
			}
		}
		else {
			SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_EGG_DEAL_NO_MERCHANT");
		}
	}
	public void OnButtonDelivery() {
		if(blockBottomButton) return;
		if(!TouchManager.IsGameStartState) return;

		SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapDelivery);
		SingletoneObject<BuildingController>.Instance.mapDelivery.ShowUI();
	}

	public void OnButtonAirport() {
		if(true == blockBottomButton) return;
		if(false == TouchManager.IsGameStartState) return;

		SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapAirport);
		// When the airport reports help, isClickShowUI is set and the airfield operation is sent
		// with the visited user's number during a visit; otherwise the airport UI opens.
		if(true == SingletoneObject<BuildingController>.Instance.mapAirport.GetAirportHelp()) {
			SingletoneObject<UIManager>.Instance.isClickShowUI = true;
			Operation.Airfield(IsVisitingFriendVillage ? ( int? )OTHER_USER.uNo : null);
		}
		else {
			SingletoneObject<BuildingController>.Instance.mapAirport.ShowUI();
		}
	}

	/// <summary> 버튼 이벤트(다른사람 마을) : 내 깃발로 이동
	/// </summary>
	public void OnButtonGoMyHome() {
		// Clearing OTHER_USER.uNo ends the visit state read by IsVisitingFriendVillage. Observers
		// registered on this object are removed before the village move.
		USER.merchants.Clear();
		OTHER_USER.uNo = 0;
		MainLoadingState = 2;
		MessageManager.RemoveObserver(this.gameObject);
		SingletoneObject<GameManager>.Instance.MoveVillage(USER.uNo);
	}
	/// <summary> 버튼 이벤트(다른사람 마을) : 친구신청
	/// </summary>
	public void OnButtonAddFriend() {
		Operation.SocialRequestFriend(OTHER_USER.uNo);
	}
	/// <summary> 버튼 이벤트(다른사람 마을) : 친구삭제
	/// </summary>
	public void OnButtonDeleteFriend() {
		// Deletion is sent only when the alert's OK button is pressed.
		UIAlert.Show("TXT_ALARM" , "TXT_DELETE_FRIEND" , "BTN_OK" , () => {
			Operation.SocialDeleteFriend(OTHER_USER.uNo , 1);
		} , isCancelButton: true);
	}
	/// <summary> 버튼 이벤트(다른사람 마을) : 드래곤 관리
	/// </summary>
	public void OnButtonDragonManagement() {
		if(blockBottomButton == true) return;
		if(TouchManager.IsGameStartState == false) return;
		var ui = SingletoneObject<UIManager>.Instance.Show<UIDragonManagement>();
		ui.SetData(null);
	}
	/// <summary> 버튼 이벤트(다른사람 마을) : 하단 상점
	/// </summary>
	public void OnButtonShop() {
		// The shop button also works while the bar is blocked if a tutorial is playing, and
		// opening it then ends the current tutorial sequence.
		if(blockBottomButton == true && false == TutorialManager.IsPlaying) return;
		if(TouchManager.IsGameStartState == false) return;
		SingletoneObject<UIManager>.Instance.Show<UIConstruction>().SetData();
		if(TutorialManager.IsPlaying) {
			SingletoneObject<TutorialManager>.Instance.EndSequence();
		}
	}
	/// <summary> 버튼 이벤트(다른사람 마을) : 좋아요
	/// </summary>
	public void OnButtonLike() {
		// The like button is hidden as soon as the request is sent, without waiting for a reply.
		Operation.SocialGiveLike(OTHER_USER.uNo);
		goBtnLike.SetActive(false);
	}
	public void HideFriendBtn() {
		goBtnFriendDelete.SetActive(false);
	}
	public void HideFriendAddBtn() {
		goBtnFriendAdd.SetActive(false);
	}

	public void OnButtonPackageShop() {
		SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(1);
	}

	/// <summary> 버튼 이벤트 : 통행 상점
	/// </summary>
	public void ShowADs() {
	}

	/// <summary> 버튼 갱신
	/// </summary>
	public void RefreshButtons() {
		// Skipped entirely in admin edit mode. Outside it, the two building buttons for configs
		// 1001 and 1003 appear once the player's level reaches open_lv, and a missing config hides
		// the button.
		if(SingletoneObject<MapManager>.Instance.IsEditModeForAdmin) return;

		// 버튼 활성화 설정
		if(USER != null) {
			// 물류
			var cfg = CfgBuild.Get(1001);
			if(cfg == null) goButtonDelivery.SetActive(false);
			else goButtonDelivery.SetActive(cfg.open_lv <= USER.lv);

			// 항만
			cfg = CfgBuild.Get(1003);
			if(cfg == null) goButtonDock.SetActive(false);
			else goButtonDock.SetActive(cfg.open_lv <= USER.lv);

			goEggDealNoti_Do.SetActive(USER.IsDoEggDeal);
			goAirportNoti_Result.SetActive(USER.IsAirportResult);
			// The airport "start" notice is suppressed while its result notice is shown, so only
			// one of the two appears.
			goAirportNoti_Do.SetActive(USER.IsDoAirportStart && !goAirportNoti_Result.activeSelf);
			goFriendNoti.SetActive(USER.badge_social == 1);
			// The post button is shown when there is any post or the new-post flag is set.
			rtBtnPost.SetActive((USER.PostList.Count > 0 || USER.PostNewState));
			goPostNoti.SetActive(USER.PostNewState);
		}
		// The new-mark sprite takes priority over the red point. goShopNew is updated only when
		// the DragonController has a Notification.
		if(SingletoneObject<DragonController>.Instance.Notification != null) {
			if(SingletoneObject<DragonController>.Instance.Notification.IsNew) {
				ImgDragonNoticeIcon.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth1/Depth1" , "noti_new");
				ImgDragonNoticeIcon.SetNativeSize();
				ImgDragonNoticeIcon.SetActive(true);
			}
			else if(SingletoneObject<DragonController>.Instance.Notification.IsRed) {
				ImgDragonNoticeIcon.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth1/Depth1" , "noti_redpoint");
				ImgDragonNoticeIcon.SetNativeSize();
				ImgDragonNoticeIcon.SetActive(true);
			}
			else {
				ImgDragonNoticeIcon.SetActive(false);
			}
			goShopNew.SetActive(SingletoneObject<BuildingController>.Instance.Notification.IsNew);
		}
	}

	/// <summary> 친구 정보 리스트에서 찾기
	/// </summary>
	/// <param name="ltFriendInfo"></param>
	/// <param name="iUserNo"></param>
	/// <returns></returns>
	public FriendInfo GetFindFriendInfoObject(List<FriendInfo> ltFriendInfo , int iUserNo) {
		// Returns null for a null or empty list, or when no entry has that user number.
		if(ltFriendInfo == null || ltFriendInfo.Count == 0) return null;
		return ltFriendInfo.Find(d => d.uNo == iUserNo);
	}
	/// <summary> 친구 정보 리스트에서의 인덱스
	/// </summary>
	/// <param name="ltFriendInfo"></param>
	/// <param name="iUserNo"></param>
	/// <returns></returns>
	public int GetFindFriendInfoIndex(List<FriendInfo> ltFriendInfo , int iUserNo) {
		if(ltFriendInfo == null || ltFriendInfo.Count == 0) return -1;
		return ltFriendInfo.FindIndex(d => d.uNo == iUserNo);
	}
	/// <summary>
	/// Returns true when not visiting. During a visit it returns false when NowVisitFriendNo equals
	/// the visited user, or when the visited user is not in USER's friend list. For example,
	/// visiting 42 with 42 among friends gives true for the default 0 and false for 42.
	/// </summary>
	public bool FindFriendshipState(int NowVisitFriendNo = 0) {
		if(IsVisitingFriendVillage) {
			if(NowVisitFriendNo == OTHER_USER.uNo) {
				return false;
			}
			if(GetFindFriendInfoObject(USER.friends.friends , OTHER_USER.uNo) == null) {
				return false;
			}
		}
		return true;
	}

	/// <summary> 유저 UI 갱신
	/// </summary>
	public void RefreshUserUI() {
		// Shows coin and cash clamped to the caps, like RefreshUIValue, but reads the model
		// directly without subtracting pending effect amounts.
		txtName.text = USER.nick;
		txtLevel.text = USER.lv.ToString();
		ExpBar.setValue(USER.exp , this.NextLevelUpTotalExp , 0);
		txtReputation.text = CommonHelper.GetThousandCommaText(USER.Reputation);
		StorageBar.setValue(this.StorageCount , this.StorageMaxCount , 0);
		var count = USER.coin;
		if(count > maxCoin) count = maxCoin;
		txtCoin.text = CommonHelper.GetThousandCommaText(count);
		count = USER.cash;
		if(count > maxCash) count = maxCash;
		txtCash.text = CommonHelper.GetThousandCommaText(count);
		txtTicket.text = string.Format("{0}/{1}" , USER.ticket , CfgLv.Get(USER.lv).max_action_ticket);

		RefreshButtons();
		this.goUser.SetActive(true);
		this.goOtherUser.SetActive(false);
	}
	/// <summary> 다른사람 마을 UI 갱신
	/// </summary>
	public void RefreshOtherUserUI() {
		txtOtherUserLevel.text = OTHER_USER.lv.ToString();
		// Already liked users get the count display instead of the button; both like texts show
		// the same total.
		var bLiked = USER.myLovelyUser.Contains(OTHER_USER.uNo);
		goBtnLike.SetActive(!bLiked);
		goLikeCount.SetActive(bLiked);

		txtBtnLikeCount.text = txtLikeCount.text = OTHER_USER.lovely.ToString();

		OtherUserPic.StopAllCoroutines();
		// User number 1 is handled apart: its nick is looked up as a localization key, a fixed
		// profile image id is used, and both friend buttons stay hidden further down.
		if(OTHER_USER.uNo == 1) {
			txtOtherUserName.text = Localize.GetValue(OTHER_USER.nick);
			GameHelper.GetProfileImage(GameHelper.EProfileAtlas.FriendManagement , "5049" , OtherUserPic);
		}
		else {
			txtOtherUserName.text = OTHER_USER.nick;
			GameHelper.GetProfileImage(GameHelper.EProfileAtlas.FriendManagement , OTHER_USER.thumbnail , OtherUserPic);
		}

		goBtnAirport.SetActive(false);
		goBtnDragonSummon.SetActive(false);

		// Help buttons are shown only when FindFriendshipState allows it. A help entry of type 1
		// enables the summon button and type 2 the airport button.
		if(FindFriendshipState()) {
			for(int i = 0; i < OTHER_USER.help.Count; i++) {
				if(OTHER_USER.help[i].type == 1) {
					goBtnDragonSummon.SetActive(true);
				}
				else if(OTHER_USER.help[i].type == 2) {
					goBtnAirport.SetActive(true);
				}
			}
		}

		var maxHelp = CfgSettingValue.GetInt32("MaxHelp");
		// Shows the help still available, MaxHelp minus hCnt. For example, a MaxHelp of 10 with 3
		// used reads 7/10.
		txtHelpCount.text = $"{maxHelp - USER.friends.hCnt}/{maxHelp}";
		maxClover = CfgSettingValue.GetInt32("MaxClover");
		txtCloverCount.text = $"{USER.clover}/{maxClover}";
		txtDragonPer.text = $"{USER.GetUserDragonPer(OTHER_USER.uNo)}%";
		txtHonor.text = $"{USER.GetUserHonor(OTHER_USER.uNo)}";

		var data = GetFindFriendInfoObject(USER.friends.friends , OTHER_USER.uNo);
		if(OTHER_USER.uNo == 1) {
			goBtnFriendAdd.SetActive(false);
			goBtnFriendDelete.SetActive(false);
		}
		else if(data != null) {
			// 친구면
			goBtnFriendAdd.SetActive(false);
			goBtnFriendDelete.SetActive(false);
		}
		else {
			// 친구가 아니면
			var isMax = USER.friends.fCnt >= CfgSettingValue.GetInt32("MaxFriend");
			goBtnFriendAdd.SetActive(!isMax);
			goBtnFriendDelete.SetActive(false);
		}

		goUser.SetActive(false);
		goOtherUser.SetActive(true);
	}

	#region 행동력 회복
	/// <summary> 행동력 충전
	/// </summary>
	/// <returns></returns>
	public IEnumerator ChargeTicket(int? IncreaseTicketCount = null) {
		// The deadline is ticketTime plus ActTicketTime, and the countdown text is updated each
		// frame from server time. For example, with ticketTime 1000 and an interval of 300, the
		// deadline is 1300, and at 1250 the clock shows 50 seconds left.
		int nRemainTime = 0;
		int nNeedTime = USER.ticketTime + CfgSettingValue.GetInt32("ActTicketTime");//차감된 시간

		while(WebManager.ServerTime < nNeedTime) {
			yield return null;
			nRemainTime = nNeedTime - WebManager.ServerTime;
			txtTicketTimer.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}" , nRemainTime);

		}

		// The grant goes through IncreaseTicket, which starts the next wait when still below the
		// maximum. If the deadline had already passed at start, the loop is skipped and the ticket
		// is granted on the first step.
		if(IncreaseTicketCount != null) {
			IncreaseTicket(( int ) IncreaseTicketCount);
		}
		else {
			IncreaseTicket(1);
		}
	}
	#endregion

	#region 퀘스트 아이템 지급 코드
	/// <summary> 아이템 퀘스트 스크롤 UI 초기화
	/// </summary>
	public void MakeQuestItemInfo() {
		// The item prefab is loaded only once, and the ScrollRect is cached before CreateQuestItem
		// runs, because SetQuestScrollSize uses it.
		if(m_QuestReuseableScroller.itemPreset == null) {
			var preset = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Depth2/UIQuest/UIQuestItem");
			m_QuestReuseableScroller.itemPreset = preset;
		}
		if(m_QuestScrollRect == null) m_QuestScrollRect = m_QuestReuseableScroller.GetComponent<ScrollRect>();
		CreateQuestItem();
	}
	/// <summary> 아이템 퀘스트 스크롤 UI 데이터 초기화
	/// </summary>
	public void InitQuestItemInfo() {
		// Clears both quest lists. The scroller is skipped when missing, but the data is still
		// cleared.
		if(USER.ResQuest != null) {
			if(USER.ResQuest.quest != null) {
				if(m_QuestReuseableScroller != null) {
					// ReuseableScroller API를 사용해 제거 안하면 Item UI Count가 0이 되고
					// GameObject는제거되지 않은채로 Scroller API에서 insert 하면 비어있는 Count만큼 생성되고
					// GameObject는 중복 생성 되는 문제가 발생한다.
					foreach(var info in USER.ResQuest.quest) {
						m_QuestReuseableScroller.Remove(info);
					}
				}
				USER.ResQuest.quest.Clear();
			}

			if(USER.ResQuest.add_quest != null) {
				USER.ResQuest.add_quest.Clear();
			}
		}
	}

	private void CreateQuestItem() {
		if(USER.ResQuest == null) return;

		SetQuestScrollSize();
		m_QuestReuseableScroller.FocusIndex(0);
		m_QuestReuseableScroller.Clear();

		// Sorts completed quests first, then by ascending number within each group, using the key
		// (completed ? 1000000 : 0) − no in descending order. For example, completed 5, open 2 and
		// open 7 become 5, 2, 7. complete_state must have a value for every quest.
		USER.ResQuest.quest.Sort((x , y) => {
			var result_X = (x.complete_state.Value ? 1000000 : 0) - x.no;
			var result_Y = (y.complete_state.Value ? 1000000 : 0) - y.no;
			return result_Y - result_X;
		});

		int _ndx = 0;
		UIQuestItemInfo _uiQuestItemInfo = null;
		for(int i = 0; i < USER.ResQuest.quest.Count; i++) {
			if(_ndx >= USER.ResQuest.quest.Count) break;
			_uiQuestItemInfo = new UIQuestItemInfo();
			_uiQuestItemInfo.QuestInfo = USER.ResQuest.quest[_ndx];
			_uiQuestItemInfo.OnButtonClick = SelectQuestItem;
			m_QuestReuseableScroller.Add(_uiQuestItemInfo);
			_ndx++;
		}

		if(m_QuestReuseableScroller.Count > 0) {
			m_QuestReuseableScroller.FocusIndex(0);
		}
	}

	private void SetQuestScrollSize() {
		if(USER.ResQuest == null) return;
		// Shows up to three rows of 120 units each; masking and scrolling are enabled only beyond
		// three. For example, 2 quests give a height of 240 with no scroll, and 5 give 360 with
		// scrolling.
		int nSize = USER.ResQuest.quest.Count;
		var CurrentMask = m_QuestScrollRect.GetComponent<RectMask2D>();
		CurrentMask.enabled = false;
		m_QuestScrollRect.enabled = false;
		if(nSize > 3f) {
			nSize = 3;
			CurrentMask.enabled = true;
			m_QuestScrollRect.enabled = true;
		}
		m_QuestScrollBG.sizeDelta = new Vector2(m_QuestScrollBG.sizeDelta.x , nSize * 120);
	}
	public void SelectQuestItem(UIQuestItem uIQuestItemInfo) {
	}

	/// <summary> 퀘스트 오브젝트 보이기
	/// </summary>
	public void ShowQuestObject() {
		// blockLeftButton true means the quest panel is hidden. Showing is skipped while any UI is
		// open, and the panel slides from x −150 back to its captured resting position.
		if(SingletoneObject<UIManager>.Instance.IsOpeningUI) return;
		if(blockLeftButton == false) return;
		blockLeftButton = false;
		if(null != tpQuestObject) {
			tpQuestObject.delay = 0.2f;
			tpQuestObject.from = new Vector3(-150f , m_vecInitQuestObjectPos.y , m_vecInitQuestObjectPos.z);
			tpQuestObject.to = new Vector3(m_vecInitQuestObjectPos.x , m_vecInitQuestObjectPos.y , m_vecInitQuestObjectPos.z);
			tpQuestObject.easeType = EaseType.easeOutBack;
			tpQuestObject.enabled = true;
		}
		if(null != taQuestObject) {
			taQuestObject.delay = 0.2f;
			taQuestObject.from = 0.8f;
			taQuestObject.to = 1f;
			taQuestObject.duration = 0.4f;
			taQuestObject.easeType = EaseType.easeOutSine;
			taQuestObject.enabled = true;
		}
	}
	/// <summary> 퀘스트 오브젝트 숨기기
	/// </summary>
	public void HideQuestObject() {
		if(blockLeftButton == true) return;
		blockLeftButton = true;
		if(null != tpQuestObject) {
			tpQuestObject.delay = 0f;
			tpQuestObject.from = new Vector3(m_vecInitQuestObjectPos.x , m_vecInitQuestObjectPos.y , m_vecInitQuestObjectPos.z);
			tpQuestObject.to = new Vector3(-150f , m_vecInitQuestObjectPos.y , m_vecInitQuestObjectPos.z);
			tpQuestObject.easeType = EaseType.easeInBack;
			tpQuestObject.enabled = true;
		}
		if(null != taQuestObject) {
			taQuestObject.delay = 0f;
			taQuestObject.from = 1f;
			taQuestObject.to = 0f;
			taQuestObject.duration = 0.4f;
			taQuestObject.easeType = EaseType.easeInSine;
			taQuestObject.enabled = true;
		}
	}
	#endregion 퀘스트 아이템 지급 코드

	#region 이벤트 퀘스트 아이템 지급 코드
	/// <summary> 이벤트 스크롤 UI 초기화
	/// </summary>
	public void MakeEventItemInfo() {
		// Mirrors MakeQuestItemInfo for events: the prefab is loaded once and the ScrollRect
		// cached before building.
		if(m_EventReuseableScroller.itemPreset == null) {
			var preset = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Depth2/UIEvent/EventItem");
			m_EventReuseableScroller.itemPreset = preset;
		}
		if(m_EventScrollRect == null) m_EventScrollRect = m_EventReuseableScroller.GetComponent<ScrollRect>();
		CreateEventItem();
	}
	/// <summary> 이벤트 스크롤 UI 데이터 초기화
	/// </summary>
	public void InitEventItemInfo() {
		// Clears the event list after removing its entries through the scroller API, and skips the
		// scroller when it is missing.
		if(USER.m_Event != null && USER.m_Event.event_data != null) {
			if(m_EventReuseableScroller != null) {
				// ReuseableScroller API를 사용해 제거 안하면 Item UI Count가 0이 되고
				// GameObject는제거되지 않은채로 Scroller API에서 insert 하면 비어있는 Count만큼 생성되고
				// GameObject는 중복 생성 되는 문제가 발생한다.
				foreach(var info in USER.m_Event.event_data) {
					m_EventReuseableScroller.Remove(info);
				}
			}
			USER.m_Event.event_data.Clear();
		}
	}

	private void CreateEventItem() {
		if(USER.m_Event == null) return;
		SetEventScrollSize();
		m_EventReuseableScroller.FocusIndex(0);
		m_EventReuseableScroller.Clear();

		EventItemInfo _uiEventItemInfo = null;
		// A leading entry with no event data is added before the events, so the scroller holds one
		// more entry than event_data.
		m_EventReuseableScroller.Add(_uiEventItemInfo);
		for(int i = 0; i < USER.m_Event.event_data.Count; i++) {
			_uiEventItemInfo = new EventItemInfo();
			_uiEventItemInfo.EventInfo = USER.m_Event.event_data[i];
			m_EventReuseableScroller.Add(_uiEventItemInfo);
		}

		if(m_EventReuseableScroller.Count > 0) {
			m_EventReuseableScroller.FocusIndex(0);
		}
	}

	private void SetEventScrollSize() {
		if(USER.m_Event == null) return;
		// Counts that leading entry as a row, with rows of 135 units capped at three. For example,
		// 1 event gives 2 rows and a height of 270.
		int nSize = USER.m_Event.event_data.Count + 1;
		var CurrentMask = m_EventScrollRect.GetComponent<RectMask2D>();
		CurrentMask.enabled = false;
		m_EventScrollRect.enabled = false;
		if(nSize > 3f) {
			nSize = 3;
			CurrentMask.enabled = true;
			m_EventScrollRect.enabled = true;
		}
		m_EventScrollBG.sizeDelta = new Vector2(m_EventScrollBG.sizeDelta.x , nSize * 135);
	}

	/// <summary> 이벤트 오브젝트 보이기
	/// </summary>
	public void ShowEventObject() {
		// blockRightButton true means the event panel is hidden. It slides in from 155 units right
		// of its resting position, and showing is skipped while any UI is open.
		if(SingletoneObject<UIManager>.Instance.IsOpeningUI) return;
		if(blockRightButton == false) return;
		blockRightButton = false;
		if(null != tpEventObject) {
			tpEventObject.delay = 0.2f;
			tpEventObject.from = new Vector3(m_vecInitEventObjectPos.x + 155f , m_vecInitEventObjectPos.y , m_vecInitEventObjectPos.z);
			tpEventObject.to = new Vector3(m_vecInitEventObjectPos.x , m_vecInitEventObjectPos.y , m_vecInitEventObjectPos.z);
			tpEventObject.easeType = EaseType.easeOutBack;
			tpEventObject.enabled = true;
		}
		if(null != taBottom) {
			taEventObject.delay = 0.2f;
			taEventObject.from = 0.8f;
			taEventObject.to = 1f;
			taEventObject.duration = 0.4f;
			taEventObject.easeType = EaseType.easeOutSine;
			taEventObject.enabled = true;
		}
	}
	/// <summary> 이벤트 오브젝트 숨기기
	/// </summary>
	public void HideEventObject() {
		if(blockRightButton == true) return;
		blockRightButton = true;
		if(null != tpEventObject) {
			tpEventObject.delay = 0f;
			tpEventObject.from = new Vector3(m_vecInitEventObjectPos.x , m_vecInitEventObjectPos.y , m_vecInitEventObjectPos.z);
			tpEventObject.to = new Vector3(m_vecInitEventObjectPos.x + 155f , m_vecInitEventObjectPos.y , m_vecInitEventObjectPos.z);
			tpEventObject.easeType = EaseType.easeInBack;
			tpEventObject.enabled = true;
		}
		if(null != taBottom) {
			taEventObject.delay = 0f;
			taEventObject.from = 1f;
			taEventObject.to = 0f;
			taEventObject.duration = 0.4f;
			taEventObject.easeType = EaseType.easeInSine;
			taEventObject.enabled = true;
		}
	}
	#endregion 이벤트 퀘스트 아이템 지급 코드

	#region 맵 확장 데이터

	/// <summary> 확장진행중인 맵 추가
	/// </summary>
	/// <param name="extendMapInfo">맵 확장 정보</param>
	public void AddExtendMap(ExtendMapInfo extendMapInfo) {
		// An entry that is already present is not added again, so the list holds each map
		// extension once.
		if(!USER.extendMapInfo.Contains(extendMapInfo)) USER.extendMapInfo.Add(extendMapInfo);
	}
	/// <summary> 확장진행중인 맵 제거
	/// </summary>
	/// <param name="extendMapInfo">맵 확장 정보</param>
	public void RemoveExtendMap(ExtendMapInfo extendMapInfo) {
		if(USER.extendMapInfo.Contains(extendMapInfo)) USER.extendMapInfo.Remove(extendMapInfo);
	}

	#endregion

	/// <summary> 소멸자</summary>
	public override void OnDestroyObject() {
		// The bank coin is saved before teardown, and the visit marker is cleared so that no stale
		// visit state remains for a new instance.
		SaveBankCoin();
		UserManager.OTHER_USER.uNo = 0;
		base.OnDestroyObject();
	}
}
