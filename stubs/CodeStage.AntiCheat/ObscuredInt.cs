// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (the plug-in can't be had here): holds the plain value, converts to and from int.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An int kept by the toolkit in memory. It converts implicitly to and from int, so arithmetic,
	/// comparison and switch work through the plain value; equality, hash and text are the value's.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
	{
		#region Fields
		private int hiddenValue;
		#endregion

		#region Constructors
		private ObscuredInt(int value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.hiddenValue + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.hiddenValue - 1); }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			if (obj is ObscuredInt) return Equals((ObscuredInt)obj);
			if (obj is int) return hiddenValue == (int)obj;
			return false;
		}
		public bool Equals(ObscuredInt obj) { return hiddenValue == obj.hiddenValue; }
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue.ToString(); }
		public string ToString(string format) { return hiddenValue.ToString(format); }
		public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
		#endregion

		#region Comparison
		public int CompareTo(ObscuredInt other) { return hiddenValue.CompareTo(other.hiddenValue); }
		public int CompareTo(int other) { return hiddenValue.CompareTo(other); }
		public int CompareTo(object obj)
		{
			if (obj is ObscuredInt) return CompareTo((ObscuredInt)obj);
			return hiddenValue.CompareTo(obj);
		}
		#endregion
	}
}
