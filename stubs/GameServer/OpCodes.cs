// Stand-in for the game server (it can't be had here): the op code numbers of the protocol, named
// as the client's EOpCode names them, so the data files can be named after them.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Op code number to name (the client's EOpCode). Data/api/&lt;name&gt;_&lt;sub-key&gt;.json holds
	/// the answer of each op and sub-key.
	/// </summary>
	public static class OpCodes
	{
		#region Constants
		public const int Initialize = 1;
		public const int Account = 2;

		private static readonly Dictionary<int, string> g_dtName = new Dictionary<int, string>
		{
			{ 1, "Initialize" }, { 2, "Account" }, { 3, "UserBase" }, { 4, "Map" }, { 5, "Storage" },
			{ 6, "Building" }, { 7, "Field" }, { 8, "Farm" }, { 9, "Factory" }, { 10, "Mine" },
			{ 12, "Delivery" }, { 13, "Airfield" }, { 16, "Bank" }, { 17, "Market" }, { 18, "SpiritShop" },
			{ 20, "Dragon" }, { 21, "DragonSummon" }, { 22, "Battle" }, { 23, "Hatch" }, { 24, "Animal" },
			{ 29, "Post" }, { 30, "Achieve" }, { 31, "Tutorial" }, { 32, "Event" }, { 33, "Social" },
			{ 34, "Quest" }, { 35, "Daily" }, { 40, "Purchase" }, { 99, "Edit" }, { 255, "Test" },
		};
		#endregion

		/// <summary>
		/// The op's name, or its number as text for an unknown op.
		/// </summary>
		public static string Name(int op)
		{
			string name;
			return g_dtName.TryGetValue(op, out name) ? name : op.ToString();
		}
	}
}
