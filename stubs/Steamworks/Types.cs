// Stands in for Steamworks.NET's handle structs, enums and callback structs (the Steam API's plain data types).
namespace Steamworks {
	public struct AppId_t {
		internal uint m_value;
		internal AppId_t(uint value) { m_value = value; }
	}

	public struct CGameID {
		internal ulong m_value;

		public CGameID(AppId_t appId) { m_value = appId.m_value; }

		public static explicit operator ulong(CGameID gameId) { return gameId.m_value; }
	}

	public struct CSteamID {
		internal ulong m_value;
		internal CSteamID(ulong value) { m_value = value; }
	}

	/// <summary>Handle of an asynchronous call; 0 is no call.</summary>
	public struct SteamAPICall_t {
		internal ulong m_value;
		internal SteamAPICall_t(ulong value) { m_value = value; }
	}

	public struct SteamLeaderboard_t {
		internal ulong m_value;
		internal SteamLeaderboard_t(ulong value) { m_value = value; }
	}

	public struct SteamLeaderboardEntries_t {
		internal ulong m_value;
		internal SteamLeaderboardEntries_t(ulong value) { m_value = value; }
	}

	/// <summary>OK is 1 so that a result nobody set (0) is not a success.</summary>
	public enum EResult {
		k_EResultOK = 1,
		/// <summary>
		/// Gets 2 in this stub; in Steamworks k_EResultInvalidParam is 8, and 2 is k_EResultFail.
		/// </summary>
		k_EResultInvalidParam
	}

	public enum ELeaderboardDataRequest {
		k_ELeaderboardDataRequestGlobal,
		k_ELeaderboardDataRequestGlobalAroundUser,
		k_ELeaderboardDataRequestFriends
	}

	public enum ELeaderboardUploadScoreMethod {
		/// <summary>
		/// KeepBest is 0 and the only member here; in Steamworks it is 1, after None 0, with
		/// ForceUpdate 2.
		/// </summary>
		k_ELeaderboardUploadScoreMethodKeepBest
	}

	public struct UserStatsReceived_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct GameOverlayActivated_t {
		public byte m_bActive;
	}

	public struct LeaderboardFindResult_t {
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoreUploaded_t {
		public byte m_bSuccess;
	}

	public struct LeaderboardScoresDownloaded_t {
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardEntry_t {
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}
}
