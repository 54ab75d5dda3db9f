using UnityEngine;

namespace uTools
{
	/// <summary>
	/// The easing equations of the ease types: Robert Penner's sine, exponential and back curves,
	/// and the overshooting spring. Each maps a progress value from 0 to 1 onto the range from
	/// start to end; back and spring pass beyond end on the way.
	/// </summary>
	public static class EaseManager
	{
		#region Constant
		/// <summary>
		/// Penner's back overshoot (about 10 % past the end).
		/// </summary>
		private const float BACK_OVERSHOOT = 1.70158f;
		#endregion

		#region Easing
		/// <summary>
		/// The value between start and end at progress value (0..1) for the ease type. custom has no
		/// equation here (the tween reads its curve) and is treated as linear.
		/// </summary>
		public static float EasingFromType(float start, float end, float value, EaseType type)
		{
			switch (type)
			{
				case EaseType.spring:
					return Spring(start, end, value);
				case EaseType.easeInSine:
					return EaseInSine(start, end, value);
				case EaseType.easeOutSine:
					return EaseOutSine(start, end, value);
				case EaseType.easeInExpo:
					return EaseInExpo(start, end, value);
				case EaseType.easeOutExpo:
					return EaseOutExpo(start, end, value);
				case EaseType.easeInBack:
					return EaseInBack(start, end, value);
				case EaseType.easeOutBack:
					return EaseOutBack(start, end, value);
				default:
					return Linear(start, end, value);
			}
		}

		private static float Linear(float start, float end, float value)
		{
			return start + (end - start) * value;
		}

		/// <summary>
		/// Overshoots the end and settles back on it with a damped wobble.
		/// </summary>
		private static float Spring(float start, float end, float value)
		{
			value = Mathf.Clamp01(value);
			value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
			return start + (end - start) * value;
		}

		private static float EaseInSine(float start, float end, float value)
		{
			end -= start;
			return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
		}

		private static float EaseOutSine(float start, float end, float value)
		{
			end -= start;
			return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
		}

		/// <summary>
		/// Exponential in; exactly start at 0.
		/// </summary>
		private static float EaseInExpo(float start, float end, float value)
		{
			if (value <= 0f)
			{
				return start;
			}
			end -= start;
			return end * Mathf.Pow(2f, 10f * (value - 1f)) + start;
		}

		/// <summary>
		/// Exponential out; exactly end at 1.
		/// </summary>
		private static float EaseOutExpo(float start, float end, float value)
		{
			if (value >= 1f)
			{
				return end;
			}
			end -= start;
			return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
		}

		/// <summary>
		/// Pulls back below start first, then runs to end.
		/// </summary>
		private static float EaseInBack(float start, float end, float value)
		{
			end -= start;
			return end * value * value * ((BACK_OVERSHOOT + 1f) * value - BACK_OVERSHOOT) + start;
		}

		/// <summary>
		/// Runs past end, then comes back to it.
		/// </summary>
		private static float EaseOutBack(float start, float end, float value)
		{
			end -= start;
			value -= 1f;
			return end * (value * value * ((BACK_OVERSHOOT + 1f) * value + BACK_OVERSHOOT) + 1f) + start;
		}
		#endregion
	}
}
