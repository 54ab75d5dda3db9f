using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Tweens the object's local scale from 'from' to 'to'.
	/// </summary>
	public class uTweenScale : uTweener
	{
		#region Variable
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;
		#endregion

		#region Properties
		/// <summary>
		/// The local scale being tweened.
		/// </summary>
		public Vector3 value
		{
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}
		#endregion

		#region Begin
		/// <summary>
		/// Restarts the tween from 'from' to 'to' with its current duration.
		/// </summary>
		public void Begin(Vector3 _from, Vector3 _to)
		{
			from = _from;
			to = _to;
			RePlay();
		}

		/// <summary>
		/// Restarts the tween from 'from' to 'to' over _duration seconds.
		/// </summary>
		public void Begin(Vector3 _from, Vector3 _to, float _duration)
		{
			duration = _duration;
			Begin(_from, _to);
		}
		#endregion

		#region uTweener
		/// <summary>
		/// Unclamped, so spring and back eases overshoot the end scale.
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
