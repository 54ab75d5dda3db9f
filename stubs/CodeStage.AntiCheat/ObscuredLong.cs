// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredLong (the plug-in can't be had here): holds the plain value, converts to and from long.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A long kept by the toolkit in memory. It converts implicitly to and from long, so arithmetic,
	/// comparison and switch work through the plain value; equality, hash and text are the value's.
	/// </summary>
	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable<long>, IComparable, IFormattable
	{
		#region Fields
		private long hiddenValue;
		#endregion

		#region Constructors
		private ObscuredLong(long value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.hiddenValue; }
		public static ObscuredLong operator ++(ObscuredLong input) { return new ObscuredLong(input.hiddenValue + 1); }
		public static ObscuredLong operator --(ObscuredLong input) { return new ObscuredLong(input.hiddenValue - 1); }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			if (obj is ObscuredLong) return Equals((ObscuredLong)obj);
			if (obj is long) return hiddenValue == (long)obj;
			return false;
		}
		public bool Equals(ObscuredLong obj) { return hiddenValue == obj.hiddenValue; }
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue.ToString(); }
		public string ToString(string format) { return hiddenValue.ToString(format); }
		public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
		#endregion

		#region Comparison
		public int CompareTo(ObscuredLong other) { return hiddenValue.CompareTo(other.hiddenValue); }
		public int CompareTo(long other) { return hiddenValue.CompareTo(other); }
		public int CompareTo(object obj)
		{
			if (obj is ObscuredLong) return CompareTo((ObscuredLong)obj);
			return hiddenValue.CompareTo(obj);
		}
		#endregion
	}
}
