/// <summary>
/// Sub-keys of the Hatch opcode for the hatchery, as Operation sends them.
/// </summary>
public enum EHatchType
{
	ATTACH = 4,		// 알 등록/해제 (Operation.AttachEgg)
	START = 5,		// 부화 시작 (Operation.StartIncubate)
	OPEN = 6,		// 알 열기 (Operation.OpenEgg)
	DELETE = 7,		// 알 버리기 (Operation.DeleteEgg)
}
