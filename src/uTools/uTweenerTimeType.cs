namespace uTools
{
	/// <summary>
	/// The clock a tween runs on: scaled game time (Time.deltaTime), unscaled time that ignores
	/// Time.timeScale (Time.unscaledDeltaTime), or the fixed step (Time.fixedDeltaTime).
	/// </summary>
	public enum uTweenerTimeType
	{
		Scaled,
		Unscaled,
		Fixed,
	}
}
