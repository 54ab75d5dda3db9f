using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The HUD's event list: each event opens its own screen; a day of the five-day event is taken.
	/// </summary>
	[Collection("game")]
	public class EventTests
	{
		public EventTests(GameFixture game)
		{
		}

		[Fact]
		public void EachEventOfTheListOpensItsScreen()
		{
			ReuseableScroller list = UserManager.Instance.m_EventReuseableScroller;
			Assert.Equal(UserManager.USER.m_Event.event_data.Count + 1, list.Count);

			// The list's first row is the package shop; each event row opens its own screen.
			for (int i = 1; i < list.Count; i++)
			{
				list.FocusIndex(i);
				list.GetObject<EventItem>(i).OnButtonClick();
			}
			EngineLoop.RunFrames(60);
			Assert.True(GameFixture.IsOpen<UIEventFive>());
			Assert.True(GameFixture.IsOpen<UIEventEight>());

			// The five-day event's slot of today (the days taken, counted from 1, and one more)
			// gives its day once.
			EventInfo five = Object.FindObjectOfType<UIEventFive>().m_EventInfo;
			int day = five.day;
			GameFixture.Tap("UIEventFive/ListItem[" + day + "]/ListItem[" + day + "]/OnButtonClick", () => day + 1 == five.day && 1 == five.stat);
			// Its white flash, shown then (the window open two seconds, longer than a flash), closes it at its end.
			Assert.True(EngineLoop.RunUntil(() => !GameFixture.IsOpen<UIEventFive>(), 300), "the five-day window stays open");
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);
		}
	}
}
