using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Tweens the object's position from 'from' to 'to'. On a RectTransform the position is the
	/// anchored position (x, y) with the local z, so UI values read from anchoredPosition fit;
	/// on a plain transform it is the local position.
	/// </summary>
	public class uTweenPosition : uTweener
	{
		#region Variable
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;
		#endregion

		#region Properties
		/// <summary>
		/// The object's RectTransform (null on a plain transform).
		/// </summary>
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>
		/// The position being tweened.
		/// </summary>
		public Vector3 value
		{
			get
			{
				RectTransform rt = rectTransform;
				return (rt != null) ? rt.anchoredPosition3D : transform.localPosition;
			}
			set
			{
				RectTransform rt = rectTransform;
				if (rt != null)
				{
					rt.anchoredPosition3D = value;
				}
				else
				{
					transform.localPosition = value;
				}
			}
		}
		#endregion

		#region uTweener
		/// <summary>
		/// Unclamped, so back eases pass the end position and come back.
		/// </summary>
		protected override void OnUpdate(float _factor, bool _isFinished)
		{
			value = from + (to - from) * _factor;
		}

		public override void SetStartToCurrentValue() { from = value; }
		public override void SetEndToCurrentValue() { to = value; }
		public override void SetCurrentValueToStart() { value = from; }
		public override void SetCurrentValueToEnd() { value = to; }
		#endregion
	}
}
