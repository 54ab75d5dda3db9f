/// <summary>
/// Device data type
/// </summary>
public enum EDevicePrefs : int
{
	// Device data
	APP_FIRST_RUN = 0,
	/// <summary>
	/// Entries before the testing block count up from 0 in declaration order, so inserting one
	/// renumbers everything after it.
	/// </summary>
	APP_PAUSE_TIME,
	DB_UPDATE_TIME,
	LANGUAGE_CODE,
	LANGUAGE_CODE_CHANGED,
	NATION_CODE,
	SERVER,
	SERVER_URL,
	SERVER_INITIALIZE_TIME,
	SOUND_MASTER_VOLUME,
	SOUND_MASTER_MUTE,
	SOUND_BGM_VOLUME,
	SOUND_BGM_MUTE,
	SOUND_EFFECT_VOLUME,
	SOUND_EFFECT_AMBIENCE_VOLUME,
	SOUND_EFFECT_MUTE,
	ANIMATION_QUALITY,
	TERMS,

	// Testing
	BUNDLE_BUILD_LOCAL = 10000,	///< 리소스 파일 로컬버전
	/// <summary>
	/// Testing entries continue from 10000, so device entries can grow without colliding with them.
	/// </summary>
	BUNDLE_USE_IN_EDITOR,		///< 유니티에셋으로 번들파일을 대체(에디터 한정.)
	BUNDLE_USE_LOCAL,			///< 로컬 번들을 서버번들 대신 사용

	USE_DEV,
	USE_QA,
	USE_RELEASE,

	USE_DEV_SYMBOL,
	USE_QA_SYMBOL,
	USE_ASIA_SYMBOL,
	USE_RELEASE_SYMBOL,

	USE_LOG_SYMBOL,
	USE_EDIT_SYMBOL,
	USE_SYNC_SCENE,

	/// <summary>
	/// One past USE_SYNC_SCENE. Because of the jump to 10000 it is not a count of entries.
	/// </summary>
	MAX,
}


/// <summary>
/// 패킷 opcode
/// </summary>
public enum EOpCode : byte
{
	// 계정 관련
	Initialize = 1,       // 초기화. 최초 접속.
	/// <summary>
	/// The byte type limits opcodes to 0–255, and Test already holds 255. Gaps such as 11, 14, 15
	/// and 19 are unassigned here.
	/// </summary>
	Account = 2,          // 로그인, 계정생성
	UserBase = 3,		  // 유저 주요정보(닉네임, 캐시, 코인)

	Map = 4,               // 섬데이타
    Storage = 5,            // 창고 인밴토리
    Building = 6,			// 건물 데이타
    Field = 7,              // 밭
    Farm = 8,               // 목장
    Factory = 9,            // 공장
    Mine = 10,               // 광산

	Delivery = 12,          // 배달
	Airfield = 13,			// 공항
	Bank = 16,              // 은행
	Market = 17,            // 시장
	SpiritShop = 18,        // 정령상점

	// 드래곤 관련
	Dragon = 20,            // 드래곤 데이타
	DragonSummon = 21,      // 드래곤 소환
	Battle = 22,			// PVE모드/드래곤 전투

	Hatch = 23,				// 부화
	Animal = 24,            // 동물 데이타

	Post = 29,				// 우편

	Achieve = 30,			// 업적
	Tutorial = 31,          // 튜토리얼

	Event = 32,				// 이벤트

	Social = 33,            // 소셜
	Quest = 34,				// 퀘스트
	Daily = 35,				// 매일의 보상

	Purchase = 40,          // 인앱 구매

	Edit = 99,				// 에디터
	Test = 255,				// 테스터

	/// <summary>
	/// The last opcode sent before login: requests above it carry the stored user number and
	/// token. The same value as Initialize.
	/// </summary>
	CHECK_VERSION = Initialize,
}

/// <summary>
/// Color palette type
/// </summary>
public enum EColorTable : int
{
	/// <summary>
	/// -1 marks no palette entry. The values are sparse, so they cannot be walked as a range.
	/// </summary>
	None = -1,
	Title = 0,

	Color10 = 10,
	Color11 = 11,
	Color12 = 12,
	Color13 = 13,
	Color14 = 14,
	Color15 = 15,
	Color16 = 16,
	Color17 = 17,
	Color18 = 18,
	Color19 = 19,
	Color20 = 20,
	Color21 = 21,

	Color100 = 100,
	Color101 = 101,
	Color102 = 102,
	Color103 = 103,
	Color104 = 104,
	Color105 = 105,
	Color106 = 106,
	Color107 = 107,
	Color108 = 108,
	Color109 = 109,
	Color110 = 110,
	Color111 = 111,
	Color112 = 112,
	Color113 = 113,
	Color114 = 114,
	Color115 = 115,

	Color200 = 200,
	Color300 = 300,

	Color1000 = 1000,
};


/// <summary>
/// Ranges group the kinds: 0–2 normal, 3–6 construct, 7–24 decoration, and 100 and up unique
/// buildings. The numbers are explicit and skip 8, 11–19, 113 and 114, so place new kinds by value,
/// not by position.
/// </summary>
public enum EBuildingType : int
{
	// NORMAL
	TERRAIN = 0,
	ROAD = 1,
	TILE = 2,

	// CONSTRUCT
	FIELD = 3,
	MINE = 4,
	FARM = 5,
	FACTORY = 6,

	// DECO
	DECORATION = 7,
	COLLECTION = 9,
	PUBLIC = 10,
	FENCE = 20,
	FENCE_THICK = 21,
	FENCE_WATER = 22,
	FENCE_LIGHT = 23,
	ALPHABET_DECO = 24,

	// UNIQUE_BUILDING
	DRAGON_HALL = 100,
	DELIVERY = 101,
	STORAGE = 102,
	AIRPORT = 103,
	SUMMON = 104,
	ADVENTURE = 105,
	RADE = 106,
	FESTIVAL = 107,
	BANK = 108,
	POST = 109,
	MARKET = 110,
	GARRISON = 111,
	ANIMAL_CENTER = 112,
	LUCKY_SHOP = 115,

	/// <summary>
	/// Bounds of the fence kinds, not kinds of their own: every fence lies from CLOSE_FENCE
	/// (FENCE) to NATURAL_FENCE (FENCE_LIGHT).
	/// </summary>
	CLOSE_FENCE = FENCE,
	NATURAL_FENCE = FENCE_LIGHT,
};

// 획득한 코지물 타입
public enum EAddingObj : int
{
	Exp = 1,
	Reputation = 2,
	Cash = 11,
	Coin = 12,
	SCoin = 13,
	Ticket = 14,
	Spirit = 15,
	Shop = 16,
	Storage = 17,
	Post = 18,
	Clover = 29,
	/// <summary>
	/// One past Clover, not a count; the values are sparse.
	/// </summary>
	Max = 30
};

/// <summary>
/// Sound effect
/// </summary>
public enum ESoundEffect : int
{
	/// <summary>
	/// -1 marks no sound.
	/// </summary>
	NONE = -1,

	TAP_BTN = 0,        ///< Button touch
	ACHIEVEMENT_COMPLETE = 1,
	ACTION_CANNOT_SEARCH = 2,
	ACTION_COMPLETE = 3,
	ACTION_DRAGON_TAP = 4,
	ACTION_ING = 5,
	ACTION_SELECT = 6,
	ACTION_START = 7,
	AIRPORT_AIRDRAGON_BUY = 8,
	AIRPORT_AIRDRAGON_CANNOT = 9,
	AIRPORT_AIRDRAGON_SELECT = 10,
	AIRPORT_BOX_COMPLETE = 11,
	AIRPORT_BOX_MATERIAL = 12,
	AIRPORT_BOX_TAP = 13,
	AIRPORT_DRAGON_IN = 14,
	AIRPORT_DRAGON_OUT = 15,
	AIRPORT_FLAP_MAP = 16,
	AIRPORT_FLAP_POPUP = 17,
	AIRPORT_RETURN = 18,
	AIRPORT_REWARD = 19,
	AIRPORT_REWARD_ADDITIONAL = 20,
	AIRPORT_ROAR = 21,
	AIRPORT_SOCIAL = 22,
	AMBIENT_FOREST = 23,
	AMBIENT_WATER_WAVE = 24,
	ANIMAL_CASH = 25,
	ANIMAL_FIRST_CASH = 26,
	ANIMAL_LEVELUP = 27,
	ANIMAL_NOT_HAVE = 28,
	ANIMAL_TAP = 29,
	BANK_COLLECT = 30,
	BANK_TAP = 31,
	BANK_UPGRADE = 32,
	BATTLE_ATTACKED_DRAGON = 33,
	BATTLE_ATTACKED_MONSTER = 34,
	BATTLE_GET_ITEM = 35,
	BGM_MAIN = 36,
	BGM_TITLE_SHORT = 37,
	BOOK_CHANGE_DECO = 38,
	BOOK_CHANGE_SKIN = 39,
	BOOK_DRAGON_LEVELUP = 40,
	BOOK_DRAGON_TAP = 41,
	BOOK_FIRST_CASH = 42,
	BOOK_POPUP = 43,
	BOOK_SELECT = 44,
	BOOK_SPIRIT_IN = 45,
	BUILD_COMPLETE = 46,
	BUILD_ING = 47,
	BUILD_SELL = 48,
	BUILD_START = 49,
	BUILD_TAKE_IN_1 = 50,
	BUILD_TAKE_IN_2 = 51,
	BUILD_TAKE_OUT = 52,
	COLLECTION_UPGRADE = 53,
	COMMUNITY_PROFIT = 54,
	DAILY_BONUS_BOX = 55,
	DAILY_EVALUATION_BONUS = 56,
	DAILY_EVALUATION_STAR = 57,
	DAILY_SPEECH_NEXT = 58,
	DELIVERY_BUFF_IN = 59,
	DELIVERY_BUFF_OUT = 60,
	DELIVERY_CANCEL = 61,
	DELIVERY_DRAGON_IN = 62,
	DELIVERY_DRAGON_OUT = 63,
	DELIVERY_FLY = 64,
	DELIVERY_JUMP = 65,
	DELIVERY_NEW_ORDER = 66,
	DELIVERY_SELECT = 67,
	DELIVERY_START = 68,
	EDIT_CANNOT = 69,
	EDIT_LAND = 70,
	EDIT_PUT_CANNOT = 71,
	EDIT_PUT_DOWN = 72,
	EDIT_PUT_UP = 73,
	EDIT_WATER = 74,
	EGGTRADE_BOX_COMPLETE = 75,
	EGGTRADE_BOX_TAP = 76,
	EGGTRADE_GET_EGG = 77,
	EGGTRADE_MATERIAL = 78,
	EGGTRADE_SOCIAL = 79,
	EPISODE_SPEECH_NEXT = 80,
	EPISODE_TITLE = 81,
	ESSENCE_DRAGON_EXP_UP = 82,
	ESSENCE_DRAGON_LV_UP = 83,
	EXPAND_CANNOT = 84,
	EXPAND_COMPLETE = 85,
	EXPAND_ING = 86,
	EXPAND_START = 87,
	FACTORY_DRAG = 88,
	FACTORY_GET = 89,
	FACTORY_LANDINGBOX = 90,
	FACTORY_MATERIAL = 91,
	FARM_BOAR_EAT = 92,
	FARM_BOAR_FEED = 93,
	FARM_BOAR_GET = 94,
	FARM_BOAR_OPEN = 95,
	FARM_BOAR_RANDOM = 96,
	FARM_BOAR_TAP = 97,
	FARM_CHICKEN_EAT = 98,
	FARM_CHICKEN_FEED = 99,
	FARM_CHICKEN_GET = 100,
	FARM_CHICKEN_OPEN = 101,
	FARM_CHICKEN_RANDOM = 102,
	FARM_CHICKEN_TAP = 103,
	FARM_COMMON_DRAG = 104,
	FARM_COW_EAT = 105,
	FARM_COW_FEED = 106,
	FARM_COW_GET = 107,
	FARM_COW_OPEN = 108,
	FARM_COW_RANDOM = 109,
	FARM_COW_TAP = 110,
	FARM_PIG_EAT = 111,
	FARM_PIG_FEED = 112,
	FARM_PIG_GET = 113,
	FARM_PIG_OPEN = 114,
	FARM_PIG_RANDOM = 115,
	FARM_PIG_TAP = 116,
	FARM_SHEEP_EAT = 117,
	FARM_SHEEP_FEED = 118,
	FARM_SHEEP_OPEN = 119,
	FARM_SHEEP_RANDOM = 120,
	/// <summary>
	/// Sheep lists OPEN and RANDOM before GET, unlike the other animals, so the per-animal offsets
	/// differ.
	/// </summary>
	FARM_SHEEP_GET = 121,
	FARM_SHEEP_TAP = 122,
	FIELD_DRAG = 123,
	FIELD_HARVESTING = 124,
	FIELD_PLANTING = 125,
	FIELD_SICKLE = 126,
	FIELD_TAP = 127,
	HATCH_EGG_IN = 128,
	HATCH_EGG_OUT = 129,
	HATCH_ANIMAL = 130,
	HATCH_DRAGON = 131,
	HATCH_DRAGON_HIGH = 132,
	HATCH_DROP_EGG = 133,
	HATCH_EFFECT_1 = 134,
	HATCH_EFFECT_2 = 135,
	HATCH_EFFECT_3 = 136,
	HATCH_ESSENCE = 137,
	MARKET_BUY = 138,
	MARKET_POPUP = 139,
	MARKET_REFRESH = 140,
	MARKET_TAP = 141,
	MERCHANT_TAP = 142,
	MINE_DRAG = 143,
	MINE_GET = 144,
	MINE_ING = 145,
	MINE_ORE = 146,
	POPUP_CLOSE = 147,
	POPUP_COMMON = 148,
	PUTIN_ACTION_TICKET = 149,
	PUTIN_CASH = 150,
	PUTIN_COIN = 151,
	PUTIN_PRODUCT = 152,
	PUTIN_REPUTATION = 153,
	PUTIN_USER_EXP = 154,
	QUEST_COMPLETE = 155,
	QUEST_NEW = 156,
	QUEST_SATISFY = 157,
	SOCIAL_AIRPORT_COMPLETE = 158,
	SOCIAL_EGGTRADE_COMPLETE = 159,
	SOCIAL_FRIEND_ADD = 160,
	SOCIAL_FRIEND_DEL = 161,
	STORAGE_ITEM_TAP = 162,
	STORAGE_OVER = 163,
	STORAGE_UPGRADE = 164,
	TAP_BUILDING = 165,
	TAP_DIALOG = 166,
	USE_CASH = 167,
	USER_LV_UP = 168,
	HATCH_EFFECT_4 = 169,
	HATCH_EFFECT_5 = 170,

	/// <summary>
	/// Equals 171, the number of effects 0–170. The values are contiguous, so it can size an array.
	/// </summary>
	MAX // Do not use!
}


/// <summary>
/// SpeechBubble type
/// </summary>
public enum ESpeechBubbleID : int
{
	TOWN = 0,						// 일상 대사 1
	TOWN_TC = 1,					// 일상 대사 1 TC연동
	ACTION_START = 2,				// 일상 대사 2 액션 시작
	BATTLE_START = 3,				// 일상 대사 3 배틀 시작
	BATTLE_END = 4,					// 일상 대사 4 배틀 종료
	/// <summary>
	/// Equals 5, the number of bubble types.
	/// </summary>
	MAX,							// Do not use!
	/// <summary>
	/// The same value as MAX.
	/// </summary>
	MAX_COUNT = MAX,
}
