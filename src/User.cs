using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's own data. UserBase 1 fills the profile and goods by name (a new User each time);
/// the other answers of the loading step fill their parts through the Set methods. The Is... and
/// Check... members read live state (server time, the platform list, the friend list), so their
/// answers change while this object does not. Collections start empty; the Res... parts stay null
/// until their answer.
/// </summary>
public class User : UserBase
{
	#region Fields
	private ObscuredInt _exp;
	private ObscuredInt _coin;
	private ObscuredInt _cash;
	private ObscuredInt _sCoin;
	private ObscuredInt _ticket;
	private ObscuredInt _ticketTime;
	private ObscuredInt _clover;
	private ObscuredInt _Reputation;
	private ObscuredInt _badge_social;
	private ObscuredInt _firstLucky;
	private ObscuredBool _isDoAd;
	private ObscuredInt _SaveAt;
	private ObscuredString _SaveAid;

	/// <summary>
	/// Set when the quests changed since the quest panel was last drawn.
	/// </summary>
	private bool bQuestChanged;

	/// <summary>
	/// 속성별 정령 수, indexed by EDragonAttribute (Light to Wind)
	/// </summary>
	public int[] spirit = new int[(int)EDragonAttribute.ALL];
	/// <summary>
	/// 좋아요를 보낸 유저 번호
	/// </summary>
	public List<int> myLovelyUser = new List<int>();
	/// <summary>
	/// 튜토리얼 진행 정보
	/// </summary>
	public TutorialInfo tutorial;

	/// <summary>
	/// 창고
	/// </summary>
	public StorageInfo Storage;
	/// <summary>
	/// 친구 목록과 도움/선물 횟수
	/// </summary>
	public FriendList friends = new FriendList();
	/// <summary>
	/// 퀘스트
	/// </summary>
	public QuestListInfo ResQuest;
	/// <summary>
	/// 출석
	/// </summary>
	public DailyInfo ResDaily;
	/// <summary>
	/// 업적
	/// </summary>
	public AchieveInfo ResAchieve;
	/// <summary>
	/// 통계
	/// </summary>
	public StatisticsInfo ResStatistics;
	/// <summary>
	/// 시장
	/// </summary>
	public MarketInfo ResMarketInfo;
	/// <summary>
	/// 우편함
	/// </summary>
	public List<PostInfo> PostList = new List<PostInfo>();
	/// <summary>
	/// Set when the server announces new mail, cleared when the post box answers.
	/// </summary>
	public bool PostNewState;
	/// <summary>
	/// 배송 주문
	/// </summary>
	public List<DeliveryInfo> Deliverys = new List<DeliveryInfo>();
	/// <summary>
	/// 광고 배송 보상
	/// </summary>
	public DeliveryADInfo m_DeliveryAdInfo = new DeliveryADInfo();
	/// <summary>
	/// 이벤트
	/// </summary>
	public Event m_Event = new Event();
	#endregion

	#region Properties
	/// <summary>
	/// 경험치
	/// </summary>
	public int exp
	{
		get { return _exp; }
		set { _exp = value; }
	}

	/// <summary>
	/// 코인
	/// </summary>
	public int coin
	{
		get { return _coin; }
		set { _coin = value; }
	}

	/// <summary>
	/// 캐쉬
	/// </summary>
	public int cash
	{
		get { return _cash; }
		set { _cash = value; }
	}

	/// <summary>
	/// 소셜 코인
	/// </summary>
	public int sCoin
	{
		get { return _sCoin; }
		set { _sCoin = value; }
	}

	/// <summary>
	/// 행동력
	/// </summary>
	public int ticket
	{
		get { return _ticket; }
		set { _ticket = value; }
	}

	/// <summary>
	/// 행동력이 마지막으로 충전(차감)된 서버 시각
	/// </summary>
	public int ticketTime
	{
		get { return _ticketTime; }
		set { _ticketTime = value; }
	}

	/// <summary>
	/// 클로버
	/// </summary>
	public int clover
	{
		get { return _clover; }
		set { _clover = value; }
	}

	/// <summary>
	/// 명성
	/// </summary>
	public int Reputation
	{
		get { return _Reputation; }
		set { _Reputation = value; }
	}

	/// <summary>
	/// 소셜 알림 (1 새 소식)
	/// </summary>
	public int badge_social
	{
		get { return _badge_social; }
		set { _badge_social = value; }
	}

	/// <summary>
	/// 럭키샵 상태 (LuckyShopGacha)
	/// </summary>
	public int firstLucky
	{
		get { return _firstLucky; }
		set { _firstLucky = value; }
	}

	/// <summary>
	/// 광고 보상을 받을 수 있는지 여부
	/// </summary>
	public bool isDoAd
	{
		get { return _isDoAd; }
		set { _isDoAd = value; }
	}

	/// <summary>
	/// The platform (ESocial) being linked, kept until the server answers.
	/// </summary>
	public int SaveAt
	{
		get { return _SaveAt; }
		set { _SaveAt = value; }
	}

	/// <summary>
	/// The platform account id being linked.
	/// </summary>
	public string SaveAid
	{
		get { return _SaveAid; }
		set { _SaveAid = value; }
	}

	/// <summary>
	/// The coins in the bank, 0 without bank data.
	/// </summary>
	public int bankCoin { get { return bankInfo == null ? 0 : bankInfo.bCoin; } }

	/// <summary>
	/// The egg in the hatchery (et 0 waiting, later incubating), or null.
	/// </summary>
	public EggInfo AttachEgg { get { return eggs.Find(item => item.et >= 0); } }

	/// <summary>
	/// An egg merchant is waiting for a deal (its et has passed).
	/// </summary>
	public bool IsDoEggDeal { get { return merchants.Exists(item => item.et <= WebManager.ServerTime); } }

	/// <summary>
	/// A ship is back from its voyage with its result to collect (stat 1, et passed).
	/// </summary>
	public bool IsAirportResult { get { return airfieldInfo.Exists(item => item.stat == 1 && item.et <= WebManager.ServerTime); } }

	/// <summary>
	/// A ship is in port, ready to be loaded and sent (stat 0, et passed).
	/// </summary>
	public bool IsDoAirportStart { get { return airfieldInfo.Exists(item => item.stat == 0 && item.et <= WebManager.ServerTime); } }

	/// <summary>
	/// Today's attendance reward is still to be taken.
	/// </summary>
	public bool IsDailyReward { get { return ResDaily != null && ResDaily.stat == 0; } }

	/// <summary>
	/// A guest account, or one linked to no platform at all.
	/// </summary>
	public bool IsGuest
	{
		get
		{
			if (UserManager.UserLoginPlatformList == null || UserManager.UserLoginPlatformList.Count == 0)
				return true;
			return GetLoginPlatform(ESocial.Guest) != null;
		}
	}
	public bool IsGooglePlay { get { return GetLoginPlatform(ESocial.Google) != null; } }
	public bool IsGameCenter { get { return GetLoginPlatform(ESocial.GameCenter) != null; } }
	public bool IsFacebook { get { return GetLoginPlatform(ESocial.FaceBook) != null; } }

	/// <summary>
	/// The linked Facebook account id, or null.
	/// </summary>
	public string FacebookID
	{
		get
		{
			LoginPlatform platform = GetLoginPlatform(ESocial.FaceBook);
			return platform == null ? null : platform.aId;
		}
	}
	#endregion

	#region Init
	/// <summary>
	/// Forgets the player: the profile, goods and every part the loading step fills.
	/// </summary>
	public override void Init()
	{
		base.Init();
		exp = 0;
		coin = 0;
		cash = 0;
		sCoin = 0;
		ticket = 0;
		ticketTime = 0;
		clover = 0;
		Reputation = 0;
		badge_social = 0;
		firstLucky = 0;
		isDoAd = false;
		spirit = new int[(int)EDragonAttribute.ALL];
		myLovelyUser.Clear();
		tutorial = null;
		Storage = null;
		friends = new FriendList();
		ResQuest = null;
		ResDaily = null;
		ResAchieve = null;
		ResStatistics = null;
		ResMarketInfo = null;
		PostList.Clear();
		PostNewState = false;
		Deliverys.Clear();
		m_DeliveryAdInfo = new DeliveryADInfo();
		m_Event = new Event();
		bQuestChanged = false;
	}
	#endregion

	#region Account
	/// <summary>
	/// The login platform entry of the given kind, or null.
	/// </summary>
	private LoginPlatform GetLoginPlatform(ESocial eSocial)
	{
		if (UserManager.UserLoginPlatformList == null)
			return null;
		return UserManager.UserLoginPlatformList.Find(item => item.at == (int)eSocial);
	}
	#endregion

	#region Friend
	/// <summary>
	/// The clovers the friend's village still gives, 0 for a user who is not a friend.
	/// </summary>
	public int CheckFriendClover(int uNo)
	{
		FriendInfo friend = SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(friends.friends, uNo);
		return friend == null ? 0 : friend.clover;
	}

	/// <summary>
	/// The friend's dragon collection rate in percent, 0 for a user who is not a friend.
	/// </summary>
	public int GetUserDragonPer(int uNo)
	{
		FriendInfo friend = SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(friends.friends, uNo);
		return friend == null ? 0 : friend.skinRate;
	}

	/// <summary>
	/// The friend's reputation, 0 for a user who is not a friend.
	/// </summary>
	public int GetUserHonor(int uNo)
	{
		FriendInfo friend = SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(friends.friends, uNo);
		return friend == null ? 0 : friend.reputation;
	}
	#endregion

	#region Server data
	/// <summary>
	/// Storage 1: "strg_up" and "strg" (the items keyed by item no).
	/// </summary>
	public void SetUserStorage(Dictionary<string, object> data)
	{
		Storage = CommonHelper.ObjectToGenericType<StorageInfo>(data);
	}

	/// <summary>
	/// Social 1: "friends" with the counters "fCnt", "hCnt", "gCnt", "clover", "cloverVisitCnt".
	/// </summary>
	public void SetFriendList(Dictionary<string, object> data)
	{
		friends = CommonHelper.ObjectToGenericType<FriendList>(data);
	}

	/// <summary>
	/// Daily 1: "no", "day", "stat".
	/// </summary>
	public void SetDaily(Dictionary<string, object> data)
	{
		ResDaily = CommonHelper.ObjectToGenericType<DailyInfo>(data);
	}

	/// <summary>
	/// Post 1: "post"; an empty post box may leave it out.
	/// </summary>
	public void SetPost(Dictionary<string, object> data)
	{
		if (data.ContainsKey("post"))
			PostList = CommonHelper.ObjectToGenericType<List<PostInfo>>(data["post"]);
		else
			PostList = new List<PostInfo>();
	}

	/// <summary>
	/// Achieve 1: "achieve".
	/// </summary>
	public void SetAchieve(Dictionary<string, object> data)
	{
		ResAchieve = CommonHelper.ObjectToGenericType<AchieveInfo>(data);
	}

	/// <summary>
	/// Achieve 4: "statistics".
	/// </summary>
	public void SetStatistics(Dictionary<string, object> data)
	{
		ResStatistics = CommonHelper.ObjectToGenericType<StatisticsInfo>(data);
	}

	/// <summary>
	/// Delivery 1: "delivery", the orders on the board.
	/// </summary>
	public void SetDelivery(Dictionary<string, object> data)
	{
		Deliverys = CommonHelper.ObjectToGenericType<List<DeliveryInfo>>(data["delivery"]);
	}

	/// <summary>
	/// Market 1 and 2: "r_et", "sCnt", "fCnt" and "BoxInfo".
	/// </summary>
	public void SetMarketInfo(Dictionary<string, object> data)
	{
		ResMarketInfo = CommonHelper.ObjectToGenericType<MarketInfo>(data);
	}

	/// <summary>
	/// Market 5 answers the new slot count ("sCnt"), Market 6 the new friend slot count ("fCnt").
	/// </summary>
	public void SetMarketAddSlot(Dictionary<string, object> data, int subKey)
	{
		switch (subKey)
		{
			case 5:
				ResMarketInfo.sCnt = System.Convert.ToInt32(data["sCnt"]);
				break;
			case 6:
				ResMarketInfo.fCnt = System.Convert.ToInt32(data["fCnt"]);
				break;
		}
	}
	#endregion

	#region Quest
	/// <summary>
	/// Quest 1: "quest", the quests in progress. The quest panel is redrawn at the next
	/// CheckNewQuest.
	/// </summary>
	public void SetQuest(Dictionary<string, object> data)
	{
		ResQuest = new QuestListInfo();
		ResQuest.quest = CommonHelper.ObjectToGenericType<List<QuestInfo>>(data["quest"]);
		bQuestChanged = true;
	}

	/// <summary>
	/// Quest 2: "quest", quests given while playing. They wait in add_quest, marked new, until
	/// CheckNewQuest moves them into the panel.
	/// </summary>
	public void AddQuest(Dictionary<string, object> data)
	{
		if (ResQuest == null)
			ResQuest = new QuestListInfo();

		List<QuestInfo> ltQuest = CommonHelper.ObjectToGenericType<List<QuestInfo>>(data["quest"]);
		for (int i = 0; i < ltQuest.Count; i++)
		{
			ltQuest[i].response_new_quest_state = true;
			ResQuest.add_quest.Add(ltQuest[i]);
		}
		bQuestChanged = true;
	}

	/// <summary>
	/// Quest 4: "quest", the quests whose goals moved. Each one's goals replace those of the held
	/// quest with the same no.
	/// </summary>
	public void UpdateQuest(Dictionary<string, object> data)
	{
		if (ResQuest == null)
			return;

		List<QuestInfo> ltQuest = CommonHelper.ObjectToGenericType<List<QuestInfo>>(data["quest"]);
		for (int i = 0; i < ltQuest.Count; i++)
		{
			int no = ltQuest[i].no;
			QuestInfo info = ResQuest.quest.Find(item => item.no == no);
			if (info == null)
				info = ResQuest.add_quest.Find(item => item.no == no);
			if (info != null)
				info.goal = ltQuest[i].goal;
		}
		bQuestChanged = true;
	}

	/// <summary>
	/// Drops a quest whose reward was taken.
	/// </summary>
	public void RemoveQuest(QuestInfo questInfo)
	{
		if (ResQuest == null)
			return;

		ResQuest.quest.Remove(questInfo);
		bQuestChanged = true;
	}

	/// <summary>
	/// Moves the quests given while playing into the quest list and redraws the quest panel when
	/// anything changed since it was last drawn.
	/// </summary>
	public void CheckNewQuest()
	{
		if (ResQuest == null)
			return;

		for (int i = 0; i < ResQuest.add_quest.Count; i++)
		{
			int no = ResQuest.add_quest[i].no;
			if (!ResQuest.quest.Exists(item => item.no == no))
				ResQuest.quest.Add(ResQuest.add_quest[i]);
		}
		ResQuest.add_quest.Clear();

		if (bQuestChanged)
		{
			bQuestChanged = false;
			SingletoneObject<UserManager>.Instance.MakeQuestItemInfo();
		}
	}
	#endregion

	#region Event
	/// <summary>
	/// Drops a finished event and redraws the event panel.
	/// </summary>
	public void RemoveEventItem(EventInfo eventInfo)
	{
		m_Event.event_data.Remove(eventInfo);
		SingletoneObject<UserManager>.Instance.MakeEventItemInfo();
	}
	#endregion
}
