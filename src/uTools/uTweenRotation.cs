using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Tweens the object's local rotation through Euler angles from 'from' to 'to', so (0, 0, 0) to
	/// (0, 360, 0) makes a full turn.
	/// </summary>
	public class uTweenRotation : uTweener
	{
		#region Variable
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;
		#endregion

		#region Properties
		/// <summary>
		/// The local rotation being tweened.
		/// </summary>
		public Quaternion value
		{
			get { return transform.localRotation; }
			set { transform.localRotation = value; }
		}
		#endregion

		#region uTweener
		protected override void OnUpdate(float _factor, bool _isFinished)
		{
			value = Quaternion.Euler(from + (to - from) * _factor);
		}

		public override void SetStartToCurrentValue() { from = value.eulerAngles; }
		public override void SetEndToCurrentValue() { to = value.eulerAngles; }
		public override void SetCurrentValueToStart() { value = Quaternion.Euler(from); }
		public override void SetCurrentValueToEnd() { value = Quaternion.Euler(to); }
		#endregion
	}
}
