/*
 * Drives DataManager's table sync directly rather than through scenes. Check turns a JSON answer
 * into a CheckDBList, asserts that CheckDB accepts it, and returns the tables CheckDB asks for,
 * each mapped to its drop stamp. UpdateDB then applies one table answer at a time and removes it
 * from that dictionary. Every test starts from the state the constructor leaves, with memory
 * cleared.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Config tables as MainScene hands them to DataManager: CheckDB with the server's table list,
	/// then UpdateDB with each downloaded table, read back through the Cfg classes' own lookups.
	/// </summary>
	public class DataManagerTests : EngineTest
	{
		public DataManagerTests()
		{
			// What an earlier test kept in memory goes, as when the game quits.
			DataManager.Instance.OnDestroyObject();
		}

		private static Dictionary<string, object> Answer(string json)
		{
			return JsonHelper.Deserialize<Dictionary<string, object>>(json);
		}

		/// <summary>
		/// CheckDB fills the dictionary passed by ref. A table already kept at the same drop stamp
		/// is left out, so an empty result means nothing needs downloading.
		/// </summary>
		private static Dictionary<string, int> Check(string json)
		{
			Dictionary<string, int> download = new Dictionary<string, int>();
			CheckDBList info = CommonHelper.ObjectToGenericType<CheckDBList>(Answer(json));
			Assert.True(DataManager.CheckDB(info.data, ref download));
			return download;
		}

		[Fact]
		public void DownloadedTablesAreReadThroughTheirClasses()
		{
			Dictionary<string, int> download = Check("{\"last\":20,\"data\":[{\"name\":\"t_cfg_lv\",\"drop\":11},{\"name\":\"t_cfg_animal_group\",\"drop\":12}]}");
			Assert.Equal(new Dictionary<string, int> { { "t_cfg_lv", 11 }, { "t_cfg_animal_group", 12 } }, download);

			// Each successful UpdateDB removes its table from download, which is why the
			// dictionary is empty once both tables are applied.
			Assert.True(DataManager.UpdateDB(Answer("{\"name\":\"t_cfg_lv\",\"last\":11,\"data\":[{\"lv\":1,\"exp\":0},{\"lv\":2,\"exp\":120},{\"lv\":3,\"exp\":300}]}"), ref download));
			Assert.True(DataManager.UpdateDB(Answer("{\"name\":\"t_cfg_animal_group\",\"last\":12,\"data\":[{\"no\":7,\"goal\":3}]}"), ref download));

			Assert.Empty(download);
			Assert.Equal(120, CfgLv.Get(2).exp);
			// The total for level 3 equals that row's exp value of 300. Level 9 has no row and
			// gives 0 rather than failing.
			Assert.Equal(300, CfgLv.LevelUpTotalExp(3));
			Assert.Equal(0, CfgLv.LevelUpTotalExp(9));
			Assert.Equal(7, CfgAnimalGroup.Get(7).no);
			Assert.Null(CfgAnimalGroup.Get(8));
		}

		[Fact]
		public void AKeptTableIsNotAskedForAgainUntilItsStampChanges()
		{
			Dictionary<string, int> download = Check("{\"last\":20,\"data\":[{\"name\":\"t_cfg_lv\",\"drop\":11}]}");
			// This answer has no "last" field. The stamp is set by hand below, as a caller would
			// do after every table has arrived.
			DataManager.UpdateDB(Answer("{\"name\":\"t_cfg_lv\",\"data\":[{\"lv\":1,\"exp\":50}]}"), ref download);
			DataManager.DBUpdateTime = 20;

			// The table and the stamp must survive both the restart and the clearing of memory.
			// The checks below read them back from wherever DataManager kept them.
			Restart();
			DataManager.Instance.OnDestroyObject();

			Assert.Equal(20, DataManager.DBUpdateTime);
			Assert.Equal(50, CfgLv.Get(1).exp);
			Assert.Empty(Check("{\"last\":20,\"data\":[{\"name\":\"t_cfg_lv\",\"drop\":11}]}"));
			// A newer "last" of 25 with a new drop of 13 makes the same table due again, this time
			// at the new stamp.
			Assert.Equal(new Dictionary<string, int> { { "t_cfg_lv", 13 } }, Check("{\"last\":25,\"data\":[{\"name\":\"t_cfg_lv\",\"drop\":13}]}"));
		}

		[Fact]
		public void ATableThatCannotBeAppliedFailsTheUpdate()
		{
			Dictionary<string, int> download = Check("{\"last\":20,\"data\":[{\"name\":\"t_cfg_lv\",\"drop\":11}]}");

			// A row whose lv is a string cannot be applied, and a table name with no Cfg class is
			// refused as well. Neither call removes t_cfg_lv from download, and no CfgLv list is
			// left loaded.
			Assert.False(DataManager.UpdateDB(Answer("{\"name\":\"t_cfg_lv\",\"data\":[{\"lv\":\"first\",\"exp\":0}]}"), ref download));
			Assert.False(DataManager.UpdateDB(Answer("{\"name\":\"t_cfg_unknown\",\"data\":[]}"), ref download));
			Assert.Equal(new Dictionary<string, int> { { "t_cfg_lv", 11 } }, download);
			Assert.Null(DataManager.GetCfgList<CfgLv>(false));
		}
	}
}
