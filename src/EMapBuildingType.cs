/// <summary>
/// Building numbers (CfgBuild no) of the buildings the main tutorial points at: the six starting
/// fields, numbered in a row, and the capsule house (the factory list's row that the tutorial
/// builds).
/// </summary>
public enum EMapBuildingType
{
	Eden01 = 3001,
	Eden02 = 3002,
	Eden03 = 3003,
	Eden04 = 3004,
	Eden05 = 3005,
	Eden06 = 3006,
	CapsuleHouse = 1200,
}
