// Stands in for the Steam client and servers behind Steamworks.NET: users, stats, achievements, leaderboards and the callback queue, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks {
	internal class SteamAccount {
		public ulong _id;
		public string _name;
		public bool _friend;
		public int _avatar;
	}

	internal class SteamBoardRow {
		public SteamAccount _user;
		public int _score;
		public int[] _details;
		public long _order;
	}

	internal class SteamBoard {
		public string _name;
		public bool _lowerIsBetter;
		public List<SteamBoardRow> _rows = new List<SteamBoardRow>();

		/// <summary>Rows best first; equal scores keep the order they were posted in.</summary>
		public List<SteamBoardRow> Ranked() {
			return (_lowerIsBetter ? _rows.OrderBy(r => r._score) : _rows.OrderByDescending(r => r._score))
				.ThenBy(r => r._order).ToList();
		}

		public bool IsBetter(int score, int than) {
			return _lowerIsBetter ? score < than : score > than;
		}
	}

	internal static class SteamState {
		public const int AVATAR_SIZE = 64;
		private const ulong FIRST_STEAM_ID = 76561197960265729;

		// Settings of the host (see SteamHost).
		public static bool _steamRunning;
		public static uint _appId;
		public static string _language;

		// Server side: kept across Init/Shutdown.
		public static List<SteamAccount> _users;
		public static Dictionary<string, int> _storedStats;
		public static HashSet<string> _storedAchievements;
		public static List<SteamBoard> _boards;
		public static long _postCount;

		// Client side: dropped by Init and Shutdown.
		public static bool _initialized;
		public static bool _statsReceived;
		public static Dictionary<string, int> _stats;
		public static HashSet<string> _achievements;
		public static Dictionary<ulong, LeaderboardEntry_t[]> _downloads;
		public static Dictionary<ulong, int[][]> _downloadDetails;
		public static List<Action> _queue;
		public static ulong _lastHandle;

		// Listeners: Callback<T> objects and the CallResult<T> waiting for each call handle.
		public static List<object> _callbacks;
		public static Dictionary<ulong, object> _callResults;

		static SteamState() {
			Reset();
		}

		public static void Reset() {
			_steamRunning = true;
			_appId = 0;
			_language = "english";
			_users = new List<SteamAccount>();
			_storedStats = new Dictionary<string, int>();
			_storedAchievements = new HashSet<string>();
			_boards = new List<SteamBoard>();
			_postCount = 0;
			_callbacks = new List<object>();
			_callResults = new Dictionary<ulong, object>();
			_lastHandle = 0;
			AddUser("Player", false);
			ResetClient();
			_initialized = false;
		}

		public static void ResetClient() {
			_statsReceived = false;
			_stats = new Dictionary<string, int>();
			_achievements = new HashSet<string>();
			_downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
			_downloadDetails = new Dictionary<ulong, int[][]>();
			_queue = new List<Action>();
			_callResults.Clear();
		}

		public static SteamAccount LocalUser { get { return _users[0]; } }

		public static SteamAccount AddUser(string name, bool friend) {
			var user = new SteamAccount {
				_id = FIRST_STEAM_ID + (ulong)_users.Count,
				_name = name,
				_friend = friend,
				_avatar = _users.Count + 1
			};
			_users.Add(user);
			return user;
		}

		public static SteamAccount FindUser(CSteamID id) {
			return _users.FirstOrDefault(u => u._id == id.m_value);
		}

		public static SteamAccount FindUserByAvatar(int avatar) {
			return _users.FirstOrDefault(u => u._avatar == avatar);
		}

		public static SteamBoard FindBoard(string name) {
			return _boards.FirstOrDefault(b => b._name == name);
		}

		public static SteamBoard FindBoard(SteamLeaderboard_t handle) {
			var index = (long)handle.m_value - 1;
			return index >= 0 && index < _boards.Count ? _boards[(int)index] : null;
		}

		public static SteamLeaderboard_t HandleOf(SteamBoard board) {
			return new SteamLeaderboard_t((ulong)(_boards.IndexOf(board) + 1));
		}

		/// <summary>Puts a score on a board: a user's row is replaced when forced or when the score is better.</summary>
		public static bool Post(SteamBoard board, SteamAccount user, int score, int[] details, bool keepBest) {
			var row = board._rows.FirstOrDefault(r => r._user == user);
			if (row != null && keepBest && !board.IsBetter(score, row._score)) {
				return false;
			}
			if (row == null) {
				row = new SteamBoardRow { _user = user };
				board._rows.Add(row);
			}
			row._score = score;
			row._details = details ?? new int[0];
			row._order = ++_postCount;
			return true;
		}

		public static void RequireInit() {
			if (!_initialized) {
				throw new InvalidOperationException("Steamworks is not initialized.");
			}
		}

		public static ulong NextHandle() {
			return ++_lastHandle;
		}

		/// <summary>Queues a callback for every Callback&lt;T&gt; alive when SteamAPI.RunCallbacks delivers it.</summary>
		public static void Queue<T>(Func<T> makeResult) {
			_queue.Add(() => {
				var result = makeResult();
				foreach (var callback in _callbacks.OfType<Callback<T>>().ToList()) {
					callback.Dispatch(result);
				}
			});
		}

		/// <summary>Starts an asynchronous call: its result goes to the CallResult&lt;T&gt; set on the handle when SteamAPI.RunCallbacks runs.</summary>
		public static SteamAPICall_t Call<T>(T result) {
			var handle = NextHandle();
			_queue.Add(() => {
				object waiting;
				if (_callResults.TryGetValue(handle, out waiting)) {
					_callResults.Remove(handle);
					((CallResult<T>)waiting).Dispatch(handle, result);
				}
			});
			return new SteamAPICall_t(handle);
		}

		/// <summary>Delivers what was queued before this run; if a listener throws, the rest stays queued for the next run.</summary>
		public static void RunQueue() {
			var due = _queue;
			_queue = new List<Action>();
			for (var i = 0; i < due.Count && _initialized; i++) {
				try {
					due[i]();
				}
				catch {
					_queue.InsertRange(0, due.Skip(i + 1));
					throw;
				}
			}
		}
	}
}
