// Stands in for Steamworks.NET's SteamUserStats: the local user's stats, achievements and leaderboards, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks {
	public static class SteamUserStats {
		/// <summary>Answers with UserStatsReceived_t; stats can be read and written once it has been delivered.</summary>
		public static bool RequestCurrentStats() {
			SteamState.RequireInit();
			SteamState.Queue(() => {
				SteamState._stats = new Dictionary<string, int>(SteamState._storedStats);
				SteamState._achievements = new HashSet<string>(SteamState._storedAchievements);
				SteamState._statsReceived = true;
				return new UserStatsReceived_t { m_nGameID = SteamState._appId, m_eResult = EResult.k_EResultOK };
			});
			return true;
		}

		public static bool GetStat(string pchName, out int pData) {
			SteamState.RequireInit();
			pData = 0;
			if (!SteamState._statsReceived || string.IsNullOrEmpty(pchName)) {
				return false;
			}
			SteamState._stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData) {
			SteamState.RequireInit();
			if (!SteamState._statsReceived || string.IsNullOrEmpty(pchName)) {
				return false;
			}
			SteamState._stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved) {
			SteamState.RequireInit();
			pbAchieved = false;
			if (!SteamState._statsReceived || string.IsNullOrEmpty(pchName)) {
				return false;
			}
			pbAchieved = SteamState._achievements.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName) {
			SteamState.RequireInit();
			if (!SteamState._statsReceived || string.IsNullOrEmpty(pchName)) {
				return false;
			}
			SteamState._achievements.Add(pchName);
			return true;
		}

		/// <summary>Sends the local stats and achievements as they are now; UserStatsStored_t follows.</summary>
		public static bool StoreStats() {
			SteamState.RequireInit();
			if (!SteamState._statsReceived) {
				return false;
			}
			SteamState._storedStats = new Dictionary<string, int>(SteamState._stats);
			SteamState._storedAchievements = new HashSet<string>(SteamState._achievements);
			SteamState.Queue(() => new UserStatsStored_t { m_nGameID = SteamState._appId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>Zeroes every stat (and removes every achievement if asked) and stores the result.</summary>
		public static bool ResetAllStats(bool bAchievementsToo) {
			SteamState.RequireInit();
			if (!SteamState._statsReceived) {
				return false;
			}
			SteamState._stats.Clear();
			if (bAchievementsToo) {
				SteamState._achievements.Clear();
			}
			return StoreStats();
		}

		/// <summary>Answers with LeaderboardFindResult_t; only boards that exist are found.</summary>
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) {
			SteamState.RequireInit();
			var board = SteamState.FindBoard(pchLeaderboardName);
			return SteamState.Call(new LeaderboardFindResult_t {
				m_bLeaderboardFound = (byte)(board != null ? 1 : 0),
				m_hSteamLeaderboard = board != null ? SteamState.HandleOf(board) : new SteamLeaderboard_t(0)
			});
		}

		/// <summary>Puts the local user's score on the board now (KeepBest keeps a better earlier score); answers with LeaderboardScoreUploaded_t.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) {
			SteamState.RequireInit();
			var board = SteamState.FindBoard(hSteamLeaderboard);
			if (board != null) {
				var details = pScoreDetails == null ? new int[0] : pScoreDetails.Take(Math.Max(0, cScoreDetailsCount)).ToArray();
				var keepBest = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
				SteamState.Post(board, SteamState.LocalUser, nScore, details, keepBest);
			}
			return SteamState.Call(new LeaderboardScoreUploaded_t { m_bSuccess = (byte)(board != null ? 1 : 0) });
		}

		/// <summary>
		/// Takes the rows as they are now and answers with LeaderboardScoresDownloaded_t. Global: ranks nRangeStart..nRangeEnd
		/// (from 1); around the user: offsets from the user's rank (nothing when the user has no score); friends: the user and
		/// their friends, range ignored. Ranks are always the global ones.
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) {
			SteamState.RequireInit();
			var board = SteamState.FindBoard(hSteamLeaderboard);
			var ranked = board != null ? board.Ranked() : new List<SteamBoardRow>();
			var picked = new List<int>();
			switch (eLeaderboardDataRequest) {
				case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
					for (var rank = Math.Max(1, nRangeStart); rank <= Math.Min(ranked.Count, nRangeEnd); rank++) {
						picked.Add(rank - 1);
					}
					break;
				case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
					var own = ranked.FindIndex(r => r._user == SteamState.LocalUser);
					if (own >= 0) {
						for (var i = Math.Max(0, own + nRangeStart); i <= Math.Min(ranked.Count - 1, own + nRangeEnd); i++) {
							picked.Add(i);
						}
					}
					break;
				case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
					for (var i = 0; i < ranked.Count; i++) {
						if (ranked[i]._user == SteamState.LocalUser || ranked[i]._user._friend) {
							picked.Add(i);
						}
					}
					break;
			}

			var handle = SteamState.NextHandle();
			SteamState._downloads[handle] = picked.Select(i => new LeaderboardEntry_t {
				m_steamIDUser = new CSteamID(ranked[i]._user._id),
				m_nGlobalRank = i + 1,
				m_nScore = ranked[i]._score
			}).ToArray();
			SteamState._downloadDetails[handle] = picked.Select(i => ranked[i]._details).ToArray();
			return SteamState.Call(new LeaderboardScoresDownloaded_t {
				m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle),
				m_cEntryCount = picked.Count
			});
		}

		/// <summary>Reads row index of a download; the score details are copied into pDetails up to cDetailsMax.</summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax) {
			SteamState.RequireInit();
			pLeaderboardEntry = default(LeaderboardEntry_t);
			LeaderboardEntry_t[] entries;
			if (!SteamState._downloads.TryGetValue(hSteamLeaderboardEntries.m_value, out entries) || index < 0 || index >= entries.Length) {
				return false;
			}
			pLeaderboardEntry = entries[index];
			if (pDetails != null) {
				var details = SteamState._downloadDetails[hSteamLeaderboardEntries.m_value][index];
				Array.Copy(details, pDetails, Math.Min(details.Length, Math.Min(pDetails.Length, Math.Max(0, cDetailsMax))));
			}
			return true;
		}
	}
}
