/// <summary>
/// Google Play Games ids of the achievements, one array a game achievement with one id a rank
/// (index rank - 1; ranks 1 to 4, as UIDragonHallAchieveItem.MAX_RANK). The real ids are the
/// Play Console's and are not held here: each id is its own name with the rank appended, e.g.
/// "achievement_pioneer_2" for rank 2 of achievement_pioneer.
/// </summary>
public static class GPGSIds
{
	#region Rank
	/// <summary>
	/// Number of ranks an achievement has.
	/// </summary>
	private const int RANK_COUNT = 4;

	/// <summary>
	/// The ids of ranks 1 to RANK_COUNT of the named achievement.
	/// </summary>
	private static string[] Ranks(string name)
	{
		string[] ids = new string[RANK_COUNT];
		for (int i = 0; i < RANK_COUNT; i++)
		{
			ids[i] = name + "_" + (i + 1);
		}
		return ids;
	}
	#endregion

	#region Achievement
	public static readonly string[] achievement_master_of_deliveries = Ranks("achievement_master_of_deliveries");
	public static readonly string[] achievement_most_popular_village = Ranks("achievement_most_popular_village");
	public static readonly string[] achievement_industrial_revolution = Ranks("achievement_industrial_revolution");
	public static readonly string[] achievement_flying_girl = Ranks("achievement_flying_girl");
	public static readonly string[] achievement_money_its_all_about_the_money = Ranks("achievement_money_its_all_about_the_money");
	public static readonly string[] achievement_picturesque_village = Ranks("achievement_picturesque_village");
	public static readonly string[] achievement_master_manufacturer = Ranks("achievement_master_manufacturer");
	public static readonly string[] achievement_construction_mogul = Ranks("achievement_construction_mogul");
	public static readonly string[] achievement_got_milk = Ranks("achievement_got_milk");
	public static readonly string[] achievement_egg_collector = Ranks("achievement_egg_collector");
	public static readonly string[] achievement_wool_collector = Ranks("achievement_wool_collector");
	public static readonly string[] achievement_everythings_better_with_bacon = Ranks("achievement_everythings_better_with_bacon");
	public static readonly string[] achievement_hide_and_seek = Ranks("achievement_hide_and_seek");
	public static readonly string[] achievement_infinite_fields = Ranks("achievement_infinite_fields");
	public static readonly string[] achievement_diligent_farmer = Ranks("achievement_diligent_farmer");
	public static readonly string[] achievement_connected = Ranks("achievement_connected");
	public static readonly string[] achievement_roll_call = Ranks("achievement_roll_call");
	public static readonly string[] achievement_fastest_of_them_all = Ranks("achievement_fastest_of_them_all");
	public static readonly string[] achievement_pioneer = Ranks("achievement_pioneer");
	public static readonly string[] achievement_edison = Ranks("achievement_edison");
	public static readonly string[] achievement_take_it_to_the_bank = Ranks("achievement_take_it_to_the_bank");
	public static readonly string[] achievement_i_like_nice_things_okay = Ranks("achievement_i_like_nice_things_okay");
	public static readonly string[] achievement_high_roller = Ranks("achievement_high_roller");
	public static readonly string[] achievement_tradesman = Ranks("achievement_tradesman");
	#endregion
}
