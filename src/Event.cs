/*
 * Builds the events active at the current server time from CfgEvent config rows on the first read
 * of event_data, which also asks UserManager to build its event item info. CheckEventInfoList
 * later drops entries whose window has closed. Each EventInfo holds only an event number and
 * fetches its config row lazily.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Event
{
		private List<EventInfo> _event_data;

		public List<EventInfo> event_data {
				get {
						// If the config list is missing, the list stays null, so the next read
						// tries again.
						if (_event_data == null) {
								_event_data = MakeEventInfoList ();			
								SingletoneObject<UserManager>.Instance.MakeEventItemInfo ();
						}

						return _event_data;
				}

				set {
						_event_data = value;
				}
		}

		private List<EventInfo> MakeEventInfoList ()
		{
				List<CfgEvent> cfgData = DataManager.GetCfgList<CfgEvent> (false);
				if (cfgData == null) {
						return null;
				}

				//기간이 지나지는 않았지만 아직 시작하지도 않은 이벤트 있는지 확인									
				List<CfgEvent> filteredCfgData = new List<CfgEvent> ();
				foreach (CfgEvent ce in cfgData) {
						// A start date of zero or less means no start limit, but an end date after
						// server time is then required. For example, start 0 and end 100 at time
						// 50 is kept, while start 0 and end 0 is dropped.
						if (ce.start_date <= 0 && ce.end_date > WebManager.ServerTime) {
								filteredCfgData.Add (ce);
						} else if (ce.start_date > 0 && ce.start_date <= WebManager.ServerTime) {
								// Once an event has started, an end date of zero or less means it
								// is open-ended.
								if ((ce.end_date <= 0) || ce.end_date > WebManager.ServerTime) {
										filteredCfgData.Add (ce);
								}
						}
				}

				List<EventInfo> newEventInfo = new List<EventInfo> ();
				for (int i = 0; i < filteredCfgData.Count; i++) {
						newEventInfo.Add (new EventInfo (filteredCfgData [i].no));
				}

				// Sorting reads each entry's CfgEvent, which triggers its config lookup.
				newEventInfo.Sort ((EventInfo x, EventInfo y) => x.CfgEvent.start_date.CompareTo (y.CfgEvent.start_date));

				return newEventInfo;
		}

		public void CheckEventInfoList ()
		{
				List<EventInfo> newEventInfo = new List<EventInfo> ();
				//기간이 지난 이벤트들은 다시 생성시 빠져야 함.
				foreach (EventInfo ei in event_data) {
						if (ei.CfgEvent.start_date <= 0 && ei.CfgEvent.end_date > WebManager.ServerTime) {
								newEventInfo.Add (ei);
						} else if (ei.CfgEvent.start_date > 0 && ei.CfgEvent.start_date <= WebManager.ServerTime) {
								if ((ei.CfgEvent.end_date <= 0) || ei.CfgEvent.end_date > WebManager.ServerTime) {
										newEventInfo.Add (ei);
								}
						}
				}

				// Clear empties the old list object, so any other reference to it also sees it
				// empty.
				event_data.Clear ();
				event_data = null;

				event_data = newEventInfo;
				event_data.Sort ((EventInfo x, EventInfo y) => x.CfgEvent.start_date.CompareTo (y.CfgEvent.start_date));
		}
}

public class EventInfo
{
		private ObscuredInt _eNo;

		public int eNo {
				get { return _eNo; }
				set { _eNo = value; }
		}

		private ObscuredInt _day;

		public int day {
				get { return _day; }
				set { _day = value; }
		}

		private ObscuredInt _stat;

		public int stat {
				get { return _stat; }
				set { _stat = value; }
		}

		private CfgEvent cfgEvent;

		public CfgEvent CfgEvent {
				get {
						// The row is fetched once by eNo and cached; assigning null forces a new
						// lookup.
						if (cfgEvent == null) {
								cfgEvent = global::CfgEvent.Get (eNo);
						}
						return cfgEvent;
				}

				set {
						cfgEvent = value;
				}
		}

		public EventInfo (int _iENo)
		{
				eNo = _iENo;
		}
}
