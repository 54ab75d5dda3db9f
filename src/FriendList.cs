/*
 * Holds a friend list and several counters, each kept in an ObscuredInt and read or written as a
 * plain int.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendList
{
		/// <summary>
		/// Starts as an empty list, so it is never null unless reassigned.
		/// </summary>
		public List<FriendInfo> friends = new List<FriendInfo> ();

		private ObscuredInt _fCnt;

		public int fCnt {
				get { return _fCnt; }
				set { _fCnt = value; }
		}

		private ObscuredInt _hCnt;

		public int hCnt {
				get { return _hCnt; }
				set { _hCnt = value; }
		}

		private ObscuredInt _gCnt;

		public int gCnt {
				get { return _gCnt; }
				set { _gCnt = value; }
		}

		private ObscuredInt _clover;

		public int clover {
				get { return _clover; }
				set { _clover = value; }
		}

		private ObscuredInt _cloverVisitCnt;

		public int cloverVisitCnt {
				get { return _cloverVisitCnt; }
				set { _cloverVisitCnt = value; }
		}
}
