public delegate void AnimationEventDelegate();

public enum BATTLE_STATE {
  ATTACK1 = 0,
  DIE = 1,
  END,
}

public enum BugReportingState
{
    Idle,
    CreatingBugReport,
    ShowingForm,
    SubmittingForm
}

public enum EAnimationType {
  One,
  Loop,
  PingPong
}

public enum EBoxInsertObj {
  Box,
  BoxTop,
  Item
}

public enum EBuffKind {
  None = 0,
  Time = 1,
  Treasure = 2
}

public enum EBuildState {
  N,
  D,
  B,
  P
}

public enum EConstructionType {
  None = -1,
  /// <summary>
  /// Shop type 0: buildings the shop does not sell, whose art lies under "Building/special". The
  /// same value as Basic, declared first so that the value's name is "special".
  /// </summary>
  special = 0,
  Basic = 0,
  Public = 1,
  Factory = 2,
  Agriculture = 3,
  Decoration = 4,
  Special = 5,
  Collection = 6,
}

public enum ECursorMode {
  NORMAL,
  PLANT,
  HARVEST,
  PRODUCTION,
  DRAGON,
  /// <summary>
  /// No special touch mode; the same value as NORMAL.
  /// </summary>
  NONE = NORMAL,
  /// <summary>
  /// No special touch mode; the same value as NORMAL.
  /// </summary>
  EMPTY = NORMAL,
}

public enum EDecoType {
  All = -1,

  Storage, // 창고류
  Fence, // 울타리
  Flower, // 꽃
  Tree, // 나무
  Light, // 조명
  Water, // 물
  Relic, // 유적
  Unexposed, // 비활성
  Max,
}

public enum EDeliveryAnimation {
  NewSelect,
  New,
  Select,
  SelectCancel,
}

/// <summary>
/// MAX equals the count of real directions, so it can size arrays indexed by TOP to RIGHT.
/// </summary>
public enum EDirection {
  NONE = -1,

  TOP = 0,
  BOTTOM = 1,
  LEFT = 2,
  RIGHT = 3,

  MAX = 4
}
public enum EDockTabBtnState {
  OpenLevel = -1,
  InsertItem = 0, //아이템넣기
  Ready, //준비 버튼
  Sailing, //출항 버튼
  Complete, //완료 버튼
  Add,  //추가버튼
};
public enum EDragonAttribute {
  LIGHT,
  DARK,
  AQUA,
  FIRE,
  EARTH,
  WIND,
  ALL,
  /// <summary>
  /// Mixed-case names of the same values.
  /// </summary>
  Light = LIGHT,
  Dark = DARK,
  Aqua = AQUA,
  Fire = FIRE,
  Earth = EARTH,
  Wind = WIND,
}

/// <summary>
/// Rarity starts at 1, so default(EDragonRarity) is 0 and names no rarity.
/// </summary>
public enum EDragonRarity {
  Normal = 1,
  NormalPlus,
  Rare,
  RarePlus,
  SuperRare,
}

/// <summary>
/// Stats start at 1, so a zero value names no stat.
/// </summary>
public enum EDragonStat
{
  BATTLE = 1,
  ADVENTURE,
  WORK,
  LUCKY
}

public enum EEffect {
  None = 0,
  Building_Dust_2_1,
  Building_Dust_2_2,
  Building_Dust_3_2,
  Building_Dust_3_3,
  Dragon_Action_Warp,
  Eff_Building_Finish,
  Eff_CloudParticle,
  Eff_Complete,
  Eff_Dragon_Boom,
  Eff_Firework_1,
  Eff_Firework_2,
  Field_Action_Harvest,
  UI_Star_Effect,
}

public enum EFriendSort {
  None = -1,

  Level = 0,
  Honor,
  Collection,
  Name,
  Clover
}
public enum EGoalType {
  B,
  C,
  D,
  I,
  N,
}
public enum EInsertItemUI {
  DragonSummon, //용소환
  Dock,         //도크
  EggDeal,      //알거래
}
public enum EInsertType {
  Item,   //아이템 선택하는 곳
  Cash,   //캐쉬 구입하는 곳
  Help,   //도움 요청 하는 곳 (레벨업)
}

public enum EItemType {
  C,  //재료
  I, // 사은품
  P,  //설계도
  S,  // 카드팩
  T,  // 티켓
}

public enum ELackOfItemKind {
  Base = 0,
  ItemBuy = 1,
}

/// <summary>
/// Values are explicit and not consecutive, so a language must be added with its own fixed number
/// rather than by position.
/// </summary>
public enum ELanguageCode {
  DE = 9,
  EN = 10,
  ES = 11,
  FR = 14,
  JA = 22,
  KO = 23,
  PT = 28,
  SC = 40,
  TC = 41,
}

public enum EMainLoadingDest {
  Home,
  Other
}

public enum EMapDockNpcAni {
  idle_b,
  idle_f,
  sit_f,
  walk_b,
  walk_f,
}

/// <summary>
/// Money kinds start at 11 with explicit values; casting 0 to 10 into this type gives no named
/// member.
/// </summary>
public enum EMoneyType {
  Cash = 11,
  Coin = 12,
  SCoin = 13,
  Ticket = 14,
}

public enum ENationCode {
  KR,
}

public enum EPushType {
  PUSH_NIGHT,		//야간시간 설정 (22시~ 다음날 7시)
  PUSH_DRAGON,		//부화,  친밀도 최대일때
  PUSH_HARVEST,		//수확
  PUSH_PRODUCT,		//제작
  PUSH_BUILD,		  // 건설
  PUSH_EXPAND,		//섬확장
  PUSH_FLIGHT,		//출항
  PUSH_HATCH,		  //부화기
  PUSH_BANK,		  //은행

  Max
}

/// <summary>
/// Values are stored as short, so every return code must stay within the short range; the gaps
/// between codes are kept, so existing values must not be renumbered.
/// </summary>
public enum EReturnCode : short {
  Ok = 1,

  ParameterError = 2, // 매개변수 오류
  ServerError = 3, // 서버에러
  DBError = 4, // DB에러
  CodeLock = 5, // 데이터 코드락
  MarketUpdate = 8, // 마켓 업데이트
  Session = 9,
  UnregisteredUser = 11, // 유저 미등록
  UnregisteredCfgData = 12, // 설정 데이터 미등록
  UnregisteredUserData = 13, // 유저 데이터 미등록
  InvaildUserData = 14, // 유저 데이터에서 파싱 중 에러.

  LackOfStorage = 31,
  StarageExtendError = 32,
  LackOfGold = 41, // 골드 부족
  LackOfLevel = 42, // 레벨 부족
  LackOfTime = 43, // 시간 부족
  LackOfItem = 44, // 아이템 부족
  RegisteredBuilding = 63, // 이미 배치된 건물
}

/// <summary>
/// 보상 타입.
/// </summary>
public enum ERewardType {
  A = 0,  // asset
  B = 1,  // base
  C = 2,  // craft
  D = 3,  // drop
  E = 4,  // egg
  G = 5,  // gold
  I = 6,  // item
  M = 7,  // Mail
  P = 8,  // Parts
  EG = 9, // Exp Gold
  S = 10, // Spirit Item

  NONE = 11,
}

public enum ESceneName {
  NONE,

  [SceneNameAttribute("00.Splash")]
  SPLASH,

  [SceneNameAttribute("01.Intro")]
  INTRO,

  [SceneNameAttribute("02.Main")]
  MAIN,

  [SceneNameAttribute("03.Game")]
  GAME,

  [SceneNameAttribute("-MapEditor")]
  MAP_EDITOR,

  MAX,
}

public enum EServer {
  NONE,

  DEV,
  QA,
  ASIA,
  NA,
}

public enum ESocial {
  Guest = 1,
  Google,
  GameCenter,
  FaceBook,
}

/// <summary>
/// Values 0 to 10 match ERewardType member for member, so a cast between the two keeps the meaning
/// there; NONE sits at 12 here but 11 in ERewardType, so NONE must not be cast across.
/// </summary>
public enum ESpiritItemType {
  A = 0,
  B = 1,
  C = 2,
  D = 3,
  E = 4,
  G = 5,
  I = 6,
  M = 7,
  P = 8,
  EG = 9,
  S = 10,
  T = 11,
  NONE = 12
}

public enum ESummonResultKind {
  Dragon,
  Animal
}

public enum ETilePavementType {
  CLEAR,
  /// <summary>
  /// No pavement; the same value as CLEAR.
  /// </summary>
  EMPITY = CLEAR,
  A,
  B,
  C,
  D,
  E
}

public enum ETileRoadType {
  CLEAR,
  A,
  B,
  C
}

/// <summary>
/// 타일이 어떤 상태인지 지정한다.
/// </summary>
public enum ETileState {
  /// <summary>
  /// Values 0 to 4 are tiles something can still stand on or pass; blocked and built states start
  /// at 10, so comparisons against 10 split the two groups.
  /// </summary>
  EMPTY = 0, // 아무것도 지어지지 않은 빈 타일.
  DRAGON = 1,
  ROAD = 2, // 도로
  PAVEMENT = 3, // 포장
  FULL_MOVABLE = 4, // 개체만 깔린 상태

  FULL = 10, // 건물 등이 지어진 상태.
  LOCK = 11, // 땅잠금 엔 땅을 잠근 상태.
  BLOCK = 12, // 차단 구간.
  BLOCK_CLEAR = 13, // 제거 예정 구간
  BLOCK_BATTLE = 14, // 용이 배틀 중인 구간.

  /// <summary>
  /// Bounds for comparisons, not states of their own: from UNAVAILABLE up a tile is taken or
  /// blocked, and from TARGETED up it may hold a building. Both equal FULL.
  /// </summary>
  UNAVAILABLE = FULL,
  TARGETED = FULL,
}

public enum ETileTerrainType {
  CLEAR,
  GRASS,
  SAND,
  MUD,
  SNOW,
  WATER
}

/// <summary>
/// Milliseconds sits after minutes at 2, so values do not rise with unit size.
/// </summary>
public enum ETimeTable {
  SECONDS = 0,
  MINUTES = 1,
  MILLISECONDS = 2,

  HOURS = 3,
  DAYS = 4
}

/// <summary>
/// MAX equals the number of canvas layers and can size per-layer arrays.
/// </summary>
public enum EUICanvasType {
  FRONT = 0,
  MIDDLE = 1,
  BACK = 2,

  MAX = 3,

  UI = 4,   // layer under the popups: toasts shown under the UI
  NONE = 5  // top layer of no popup depth: toasts, loading, fade
}

public enum EUIOverlapType {
  UNIQUE = 0,        // 하나만 띄울 수 있으며 다른 창이 오픈되면 닫는다.
  UNIQUE_UPDATE = 1, // 하나만 띄울 수 있으며 다른 창이 오픈되면 갱신 호출된다.
  OVERLAP = 2        // 여러 개를 띄울 수 있으며, 다른 창이 오픈되도 상관 없다.
}
