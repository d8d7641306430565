// Stand-in for the Google Play Games plug-in (PlayGamesPlatform, PlayGamesClientConfiguration, PlayGamesLocalUser): nobody is ever signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform sInstance;
		private PlayGamesClientConfiguration mConfiguration;
		private readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null)
				{
					InitializeInstance(new PlayGamesClientConfiguration());
				}
				return sInstance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			sInstance = new PlayGamesPlatform();
			sInstance.mConfiguration = configuration;
		}

		/// <summary>
		/// Makes this platform the one UnityEngine.Social talks to.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return mLocalUser; }
		}

		public void SignOut()
		{
			Debug.Log("PlayGamesPlatform.SignOut");
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGamesPlatform.ShowAchievementsUI: not signed in");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("PlayGamesPlatform.ShowLeaderboardUI " + leaderboardId + ": not signed in");
		}

		// The rest of ISocialPlatform: with nobody signed in, every request fails or comes back empty.
		public void Authenticate(ILocalUser user, Action<bool> callback) { mLocalUser.Authenticate(callback); }
		public void ShowLeaderboardUI() { ShowLeaderboardUI(null); }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		/// <summary>
		/// This stub returns null here and at CreateLeaderboard, where the plug-in hands back a new
		/// achievement or leaderboard object.
		/// </summary>
		public IAchievement CreateAchievement() { return null; }
		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public ILeaderboard CreateLeaderboard() { return null; }
		public void LoadFriends(ILocalUser user, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
		public bool GetLoading(ILeaderboard board) { return false; }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated
		{
			get { return false; }
		}

		public string userName { get { return string.Empty; } }
		public string id { get { return string.Empty; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Offline; } }
		public Texture2D image { get { return null; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool underage { get { return false; } }
		public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }

		/// <summary>
		/// There are no Play services here, so sign-in always fails.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			// The answer comes at once, inside the call, where the plug-in first tries to sign in.
			if (callback != null)
			{
				callback(false);
			}
		}

		public class PlayerStats
		{
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				// An empty configuration every time, where the plug-in's Build returns one holding
				// the options set on the builder.
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
