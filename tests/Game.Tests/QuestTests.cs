using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Quests and levels: the daily attendance, the quest bar, a quest's reward, the level info, a
	/// level-up and an achievement, as the HUD opens them.
	/// </summary>
	[Collection("game")]
	public class QuestTests
	{
		private readonly GameFixture game;

		public QuestTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>
		/// The quest bar's row of a finished or unfinished quest, scrolled into view.
		/// </summary>
		private static UIQuestItem Row(ReuseableScroller list, bool finished)
		{
			int i = Enumerable.Range(0, list.Count).First(n => ((UIQuestItemInfo)list[n]).QuestInfo.complete_state == finished);
			list.FocusIndex(i);
			return list.GetObject<UIQuestItem>(i);
		}

		[Fact]
		public void TheAttendanceAFinishedQuestAndALevelUpPayTheirRewards()
		{
			// The day's attendance, taken by the fixture's player after the tutorial, paid its cash.
			Assert.False(UserManager.USER.IsDailyReward);
			Assert.True(game.CashAfterAttendance > game.CashBeforeAttendance);

			ReuseableScroller list = UserManager.Instance.m_QuestReuseableScroller;
			Assert.True(EngineLoop.RunUntil(() => list.Count == 2, 300), "the quest bar holds " + list.Count);

			// The unfinished quest shows its goals only: its reward can't be tapped.
			int coin = UserManager.USER.coin, claims = game.Server.Answered.Count(a => a == "Quest_3");
			Row(list, false).OnButtonClick();
			UIQuest quest = UIManager.Instance.GetUI<UIQuest>();
			GameFixture.Tap("OnButtonGetReward");
			EngineLoop.RunFrames(30);
			Assert.Equal(coin, UserManager.USER.coin);
			Assert.Equal(claims, game.Server.Answered.Count(a => a == "Quest_3"));
			GameFixture.Tap("UIQuest/OnButtonClose");
			Assert.True(EngineLoop.RunUntil(() => !GameFixture.IsOpen<UIQuest>(), 300));

			UIQuestItem done = Row(list, true);
			int reward = done.QuestItemInfo.CfgQuest.reward1_cnt;
			done.OnButtonClick();
			Assert.True(quest.m_rtCompleteMainBG.gameObject.activeSelf);
			EngineLoop.RunFrames(10);
			GameFixture.Tap("OnButtonGetReward");
			EngineLoop.RunFrames(30);
			Assert.Equal(coin + reward, UserManager.USER.coin);
			Assert.Contains("Quest_3", game.Server.Answered);
			Assert.Equal(1, list.Count);

			int lv = UserManager.USER.lv;
			int before = UserManager.USER.coin;
			UserManager.Instance.IncreaseExp(UserManager.Instance.NextLevelRequireExp - 1);
			GameFixture.Tap("OnButtonLevelInfo");
			EngineLoop.RunFrames(5);
			Assert.Equal((UserManager.USER.exp) + "/" + UserManager.Instance.NextLevelUpTotalExp, UIManager.Instance.GetUI<UILevel>().expBar.txtValue.text);
			GameFixture.Tap("UILevel/OnButtonClose");
			EngineLoop.RunFrames(30);
			UserManager.Instance.IncreaseExp(1);
			EngineLoop.RunFrames(30);
			Assert.Equal(lv + 1, UserManager.USER.lv);
			Assert.Equal((lv + 1).ToString(), UIManager.Instance.GetUI<UILevel>().txtLevel.text);
			Assert.Equal(before + CfgLv.Get(lv).reward_cnt, UserManager.USER.coin);
			GameFixture.Tap("UILevel/OnButtonOK");
			EngineLoop.RunFrames(30);

			UIManager.Instance.Show<UIDragonHall>().SetData(BuildingController.Instance.mapDragonHall);
			GameFixture.Tap("UIDragonHall/OnButtonAchieve");
			EngineLoop.RunFrames(5);
			Assert.Contains(Object.FindObjectsOfType<UIDragonHallAchieveItem>(), item => item.isActiveAndEnabled);
			// The new user's achievement 2 waits for its rank 1 reward, two items: with room for one
			// only, the storage-full screen opens and nothing is claimed.
			UIDragonHallAchieveItem waiting = Object.FindObjectsOfType<UIDragonHallAchieveItem>().First(item => item.isActiveAndEnabled && item.goButtonReward.activeSelf);
			string claim = waiting.name + "[" + waiting.transform.GetSiblingIndex() + "]/OnButtonReward";
			int cash = UserManager.USER.cash, errors = EngineLoop.Exceptions.Count, filler = UserManager.Instance.StorageMaxCount - UserManager.Instance.StorageCount - 1;
			UserManager.Instance.AddItem(102, filler, true);
			GameFixture.Tap(claim);
			EngineLoop.RunFrames(30);
			Assert.True(GameFixture.IsOpen<UIStorageFull>());
			Assert.Equal(cash, UserManager.USER.cash);
			Assert.Equal(1, UserManager.USER.ResAchieve.achieve.Find(item => item.acNo == 2).rank);
			Assert.DoesNotContain("Achieve_2", game.Server.Answered);
			UIManager.Instance.Hide<UIStorageFull>();
			UserManager.Instance.RemoveItem(102, filler);
			EngineLoop.RunFrames(30);

			// With room, claimed, it pays and goes on to rank 2.
			int items = UserManager.Instance.GetItemCount(101);
			GameFixture.Tap(claim);
			EngineLoop.RunFrames(30);
			Assert.Equal(errors, EngineLoop.Exceptions.Count);
			Assert.Equal(cash + CfgAchievements.Get(2, 1).reward_cash, UserManager.USER.cash);
			Assert.Equal(items + 2, UserManager.Instance.GetItemCount(101));
			Assert.Equal(2, UserManager.USER.ResAchieve.achieve.Find(item => item.acNo == 2).rank);
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);
		}
	}
}
