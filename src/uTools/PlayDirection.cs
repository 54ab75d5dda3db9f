namespace uTools
{
	/// <summary>
	/// The direction uTweener.Play runs a tween: from 'from' to 'to' (Forward) or back (Reverse).
	/// </summary>
	public enum PlayDirection
	{
		Forward,
		Reverse,
	}
}
