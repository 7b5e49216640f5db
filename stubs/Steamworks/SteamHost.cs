// Host side of the Steamworks stand-in, for the tests and the example only (the game never calls it): sets up Steam and reads what was stored.
using System;

namespace Steamworks {
	public static class SteamHost {
		/// <summary>When false, SteamAPI.Init fails as it does without a Steam client. Default true.</summary>
		public static bool SteamRunning {
			get { return SteamState._steamRunning; }
			set { SteamState._steamRunning = value; }
		}

		/// <summary>What SteamUtils.GetAppID answers and what callbacks carry as game id. Default 0.</summary>
		public static uint AppId {
			get { return SteamState._appId; }
			set { SteamState._appId = value; }
		}

		/// <summary>What SteamApps.GetCurrentGameLanguage answers. Default "english".</summary>
		public static string Language {
			get { return SteamState._language; }
			set { SteamState._language = value; }
		}

		/// <summary>The signed-in user's name. Default "Player".</summary>
		public static string UserName {
			get { return SteamState.LocalUser._name; }
			set { SteamState.LocalUser._name = value; }
		}

		/// <summary>Creates a board that FindLeaderboard can find (times: lowerIsBetter true).</summary>
		public static void AddLeaderboard(string name, bool lowerIsBetter) {
			var board = SteamState.FindBoard(name);
			if (board == null) {
				board = new SteamBoard { _name = name };
				SteamState._boards.Add(board);
			}
			board._lowerIsBetter = lowerIsBetter;
		}

		/// <summary>Sets another user's score on an existing board; the user is created on first use, as a friend of the local user or not.</summary>
		public static void AddScore(string leaderboard, string userName, int score, bool friend = false) {
			var board = SteamState.FindBoard(leaderboard);
			if (board == null) {
				throw new ArgumentException("No leaderboard named " + leaderboard + "; call AddLeaderboard first.");
			}
			var user = SteamState._users.Find(u => u != SteamState.LocalUser && u._name == userName) ?? SteamState.AddUser(userName, friend);
			user._friend = friend;
			SteamState.Post(board, user, score, null, false);
		}

		/// <summary>Opens or closes the overlay: a GameOverlayActivated_t is queued for the next SteamAPI.RunCallbacks.</summary>
		public static void SetOverlayActive(bool active) {
			SteamState.Queue(() => new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
		}

		/// <summary>A stat's value as last stored on the server (0 if never stored).</summary>
		public static int GetStoredStat(string name) {
			int value;
			SteamState._storedStats.TryGetValue(name, out value);
			return value;
		}

		/// <summary>Whether the achievement is unlocked on the server.</summary>
		public static bool IsAchievementStored(string name) {
			return SteamState._storedAchievements.Contains(name);
		}

		/// <summary>Back to a fresh start: not initialised, defaults, no stats, boards, other users, listeners or queued callbacks.</summary>
		public static void Reset() {
			SteamState.Reset();
		}
	}
}
