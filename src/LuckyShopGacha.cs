/// <summary>
/// State of the lucky shop's box, kept in User.firstLucky: the first open of the day is free
/// (the daily reset sets it back to Free), every later open costs clovers.
/// </summary>
public enum LuckyShopGacha
{
	Free = 0,		// 오늘 첫 뽑기 (무료)
	Normal = 1,		// 클로버 뽑기
}
