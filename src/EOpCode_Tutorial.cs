/// <summary>
/// Sub-keys of the Tutorial opcode that are answered by name.
/// </summary>
public enum EOpCode_Tutorial
{
	Reward = 2,		// 튜토리얼 완료 보상 (Operation.TutorialComplete)
}
