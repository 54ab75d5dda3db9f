// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredByte (the plug-in can't be had here): holds the plain value, converts to and from byte.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A byte kept by the toolkit in memory. It converts implicitly to and from byte, so arithmetic,
	/// comparison and switch work through the plain value; equality, hash and text are the value's.
	/// </summary>
	[Serializable]
	public struct ObscuredByte : IEquatable<ObscuredByte>, IComparable<ObscuredByte>, IComparable<byte>, IComparable, IFormattable
	{
		#region Fields
		private byte hiddenValue;
		#endregion

		#region Constructors
		private ObscuredByte(byte value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Operators
		public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }
		public static implicit operator byte(ObscuredByte value) { return value.hiddenValue; }
		public static ObscuredByte operator ++(ObscuredByte input) { return new ObscuredByte((byte)(input.hiddenValue + 1)); }
		public static ObscuredByte operator --(ObscuredByte input) { return new ObscuredByte((byte)(input.hiddenValue - 1)); }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			if (obj is ObscuredByte) return Equals((ObscuredByte)obj);
			if (obj is byte) return hiddenValue == (byte)obj;
			return false;
		}
		public bool Equals(ObscuredByte obj) { return hiddenValue == obj.hiddenValue; }
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue.ToString(); }
		public string ToString(string format) { return hiddenValue.ToString(format); }
		public string ToString(IFormatProvider provider) { return hiddenValue.ToString(provider); }
		public string ToString(string format, IFormatProvider provider) { return hiddenValue.ToString(format, provider); }
		#endregion

		#region Comparison
		public int CompareTo(ObscuredByte other) { return hiddenValue.CompareTo(other.hiddenValue); }
		public int CompareTo(byte other) { return hiddenValue.CompareTo(other); }
		public int CompareTo(object obj)
		{
			if (obj is ObscuredByte) return CompareTo((ObscuredByte)obj);
			return hiddenValue.CompareTo(obj);
		}
		#endregion
	}
}
