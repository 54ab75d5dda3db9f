// Stand-in for the Unity engine's UnityEngine.SocialPlatforms (the engine can't be had here): the
// engine's interface shapes, and a default platform with no social service on this machine.
using System;

namespace UnityEngine.SocialPlatforms
{
	#region Interfaces

	/// <summary>
	/// A social platform (Game Center, Google Play Games...).
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
		void Authenticate(ILocalUser user, Action<bool, string> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		bool GetLoading(ILeaderboard board);
	}

	/// <summary>
	/// A user's public profile.
	/// </summary>
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	/// <summary>
	/// The user signed in on this device.
	/// </summary>
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	/// <summary>
	/// The user's progress on one achievement.
	/// </summary>
	public interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	/// <summary>
	/// Description of an achievement.
	/// </summary>
	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	/// <summary>
	/// One score on a leaderboard.
	/// </summary>
	public interface IScore
	{
		void ReportScore(Action<bool> callback);
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	/// <summary>
	/// A leaderboard and the scores loaded from it.
	/// </summary>
	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	#endregion

	#region Enums and structs

	public enum UserState
	{
		Online = 0,
		OnlineAndAway = 1,
		OnlineAndBusy = 2,
		Offline = 3,
		Playing = 4,
	}

	public enum UserScope
	{
		Global = 0,
		FriendsOnly = 1,
	}

	public enum TimeScope
	{
		Today = 0,
		Week = 1,
		AllTime = 2,
	}

	/// <summary>
	/// A range of leaderboard ranks.
	/// </summary>
	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	#endregion

	#region Default platform

	/// <summary>
	/// The platform in force before a plug-in activates its own: this machine has no social
	/// service, so sign-in fails, loads find nothing and reports are not accepted. Answers come at
	/// once.
	/// </summary>
	internal sealed class NoSocialPlatform : ISocialPlatform
	{
		const string NoService = "No social platform is available on this device";
		readonly NoLocalUser user = new NoLocalUser();

		public ILocalUser localUser { get { return user; } }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public IAchievement CreateAchievement() { return null; }
		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public ILeaderboard CreateLeaderboard() { return null; }
		public void ShowAchievementsUI() { Debug.Log("[Social] " + NoService); }
		public void ShowLeaderboardUI() { Debug.Log("[Social] " + NoService); }
		public void Authenticate(ILocalUser user, Action<bool> callback) { if (callback != null) callback(false); }
		public void Authenticate(ILocalUser user, Action<bool, string> callback) { if (callback != null) callback(false, NoService); }
		public void LoadFriends(ILocalUser user, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
		public bool GetLoading(ILeaderboard board) { return false; }

		/// <summary>
		/// The local user of a device with no social service: never signed in.
		/// </summary>
		sealed class NoLocalUser : ILocalUser
		{
			public string userName { get { return string.Empty; } }
			public string id { get { return string.Empty; } }
			public bool isFriend { get { return false; } }
			public UserState state { get { return UserState.Offline; } }
			public Texture2D image { get { return null; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
			public void Authenticate(Action<bool, string> callback) { if (callback != null) callback(false, NoService); }
			public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }
		}
	}

	#endregion
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	/// <summary>
	/// Entry point to the active social platform, as the engine's Social. A plug-in (Google Play
	/// Games) makes itself active; until then the platform has no service.
	/// </summary>
	public static class Social
	{
		static ISocialPlatform active;

		/// <summary>The platform calls go to.</summary>
		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
					active = new NoSocialPlatform();
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, System.Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, System.Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
