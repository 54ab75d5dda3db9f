/// <summary>
/// Tutorial numbers (CfgTutorial no). The main tutorial is the first one, run for every new user.
/// </summary>
public enum ETutorial
{
	MAIN_TUTORIAL = 10000,
	TEST_1 = 10000,		// 메인 튜토리얼
	TEST_2 = 10010,		// 배송
	TEST_3 = 10020,		// 항구
	TEST_5 = 10040,		// 금지/개방 지역
}
