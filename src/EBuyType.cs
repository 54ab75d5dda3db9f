/// <summary>
/// The shop page to open for a currency, by its page number (3 the coin page, 4 the cash page).
/// </summary>
public enum EBuyType
{
	Coin = 3,
	Gem = 4,
}
