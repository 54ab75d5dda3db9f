/// <summary>
/// Sequence numbers of the main tutorial (ETutorial.MAIN_TUTORIAL) that other objects act on.
/// </summary>
public enum EMainTutorialSeq
{
	VILLAGE_SOLO_EGG_PART2 = 13,	// 상인의 알 버튼 개방
	HATCH_SOLO_EGG = 14,			// 상인의 알 버튼 누르기
}
