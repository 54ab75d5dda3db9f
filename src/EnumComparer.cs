using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The constraints only approximate an enum; any struct meeting them also compiles.
/// </summary>
public static class EnumComparer
{
    /// <summary>
    /// int형 사용해야하나 enum형으로 사용할때, unit 변환 줄여볼까 하는 시도
    /// </summary>
    public static EnumComparer<TEnum> For<TEnum>() where TEnum : struct, System.IComparable, System.IConvertible, System.IFormattable
    {
        return EnumComparer<TEnum>.Instance;
    }
}

/// <summary>
/// Compares enum values by their integer value through IConvertible, so a dictionary keyed by an
/// enum does not box its keys.
/// </summary>
public sealed class EnumComparer<TEnum> : IEqualityComparer<TEnum> where TEnum : struct, System.IComparable, System.IConvertible, System.IFormattable
{
    public static readonly EnumComparer<TEnum> Instance = new EnumComparer<TEnum>();

    private EnumComparer()
    {
    }

    public bool Equals(TEnum x, TEnum y)
    {
        return x.ToInt64(CultureInfo.InvariantCulture) == y.ToInt64(CultureInfo.InvariantCulture);
    }

    public int GetHashCode(TEnum obj)
    {
        return obj.ToInt64(CultureInfo.InvariantCulture).GetHashCode();
    }
}
