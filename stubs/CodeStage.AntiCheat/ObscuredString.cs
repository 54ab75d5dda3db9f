// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredString (the plug-in can't be had here): holds the plain text, converts to and from string.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A string kept by the toolkit in memory. Like the toolkit's, it is a class: a null string
	/// converts to a null ObscuredString and back. Equality, hash and text are the string's.
	/// </summary>
	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable<string>, IComparable
	{
		#region Fields
		private string hiddenValue;
		#endregion

		#region Constructors
		private ObscuredString(string value)
		{
			hiddenValue = value;
		}
		#endregion

		#region Properties
		/// <summary>Number of characters in the text.</summary>
		public int Length { get { return hiddenValue.Length; } }
		#endregion

		#region Operators
		public static implicit operator ObscuredString(string value)
		{
			if (value == null) return null;
			return new ObscuredString(value);
		}
		public static implicit operator string(ObscuredString value)
		{
			if (value == null) return null;
			return value.hiddenValue;
		}
		public static bool operator ==(ObscuredString a, ObscuredString b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return string.Equals(a.hiddenValue, b.hiddenValue);
		}
		public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
		#endregion

		#region Object
		public override bool Equals(object obj)
		{
			ObscuredString other = obj as ObscuredString;
			if ((object)other != null) return Equals(other);
			string text = obj as string;
			return text != null && string.Equals(hiddenValue, text);
		}
		public bool Equals(ObscuredString value)
		{
			if ((object)value == null) return false;
			return string.Equals(hiddenValue, value.hiddenValue);
		}
		public override int GetHashCode() { return hiddenValue.GetHashCode(); }
		public override string ToString() { return hiddenValue; }
		#endregion

		#region Comparison
		public int CompareTo(ObscuredString other) { return string.CompareOrdinal(hiddenValue, (object)other == null ? null : other.hiddenValue); }
		public int CompareTo(string other) { return string.CompareOrdinal(hiddenValue, other); }
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			return CompareTo(obj.ToString());
		}
		#endregion
	}
}
