/// <summary>
/// Sub-keys of the Dragon opcode that the dragon controller handles, as Operation sends them.
/// </summary>
public class EOpSubKeyUnitDragon
{
	/// <summary>
	/// 액션 종료 (Operation.DragonActionEnd)
	/// </summary>
	public const int ActionEnd = 4;
	/// <summary>
	/// 스킨 변경 (Operation.DragonSkin)
	/// </summary>
	public const int Skin = 9;
}
