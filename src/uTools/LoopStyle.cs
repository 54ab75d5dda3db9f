namespace uTools
{
	/// <summary>
	/// What a tween does at the end: Once stops (and fires onFinished), Loop starts again from
	/// the beginning, PingPong runs back and forth.
	/// </summary>
	public enum LoopStyle
	{
		Once,
		Loop,
		PingPong,
	}
}
