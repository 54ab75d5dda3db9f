// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredBool (the plug-in can't be had here): holds the plain value, converts to and from bool.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A bool kept by the toolkit in memory. It converts implicitly to and from bool; equality, hash
	/// and text are the value's.
	/// </summary>
	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		#region Fields
		private bool hiddenValue;
		#endregion

		#region Constructors
		private ObscuredBool(bool value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.hiddenValue; }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			if (obj is ObscuredBool) return Equals((ObscuredBool)obj);
			if (obj is bool) return hiddenValue == (bool)obj;
			return false;
		}
		public bool Equals(ObscuredBool obj) { return hiddenValue == obj.hiddenValue; }
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue.ToString(); }
		#endregion
	}
}
