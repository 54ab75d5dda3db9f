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
