// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat (the plug-in can't be had here): holds the plain value, converts to and from float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A float kept by the toolkit in memory. It converts implicitly to and from float, so arithmetic,
	/// comparison work through the plain value; equality, hash and text are the value's.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
	{
		#region Fields
		private float hiddenValue;
		#endregion

		#region Constructors
		private ObscuredFloat(float value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.hiddenValue; }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.hiddenValue + 1); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.hiddenValue - 1); }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			if (obj is ObscuredFloat) return Equals((ObscuredFloat)obj);
			if (obj is float) return hiddenValue == (float)obj;
			return false;
		}
		public bool Equals(ObscuredFloat obj) { return hiddenValue == obj.hiddenValue; }
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue.ToString(); }
		public string ToString(string format) { return hiddenValue.ToString(format); }
		public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
		#endregion

		#region Comparison
		public int CompareTo(ObscuredFloat other) { return hiddenValue.CompareTo(other.hiddenValue); }
		public int CompareTo(float other) { return hiddenValue.CompareTo(other); }
		public int CompareTo(object obj)
		{
			if (obj is ObscuredFloat) return CompareTo((ObscuredFloat)obj);
			return hiddenValue.CompareTo(obj);
		}
		#endregion
	}
}
