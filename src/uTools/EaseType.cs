namespace uTools
{
	/// <summary>
	/// How a tween's 0..1 progress is shaped before it is applied (see EaseManager). custom reads
	/// the tween's animationCurve instead.
	/// </summary>
	public enum EaseType
	{
		linear,
		spring,
		easeInSine,
		easeOutSine,
		easeInExpo,
		easeOutExpo,
		easeInBack,
		easeOutBack,
		custom,
	}
}
