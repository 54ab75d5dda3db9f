/// <summary>
/// Sub-keys of the Initialize opcode that are answered by name.
/// </summary>
public enum InitApi
{
	BundleInfo = 5,		// 번들 목록 (Operation.BundleList)
}
