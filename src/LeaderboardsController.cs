/*
 * Uploads a score to, and downloads entries from, Steam leaderboards named after a LeaderboardId.
 * Each operation runs as a coroutine that first finds the board through FindLeaderboardRoutine,
 * then issues the Steam request; Uploading and Downloading let only one of each kind run at a time
 * and are cleared when the coroutine reports a state change. Downloaded entries arrive in a Steam
 * call result that fills shared fields, which the download routine polls with a timeout before
 * building LeaderboardEntry objects and raising OnLeaderboardEntriesReceived. Nothing happens
 * unless SteamManager is initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Edelweiss.Coroutine;
using Steamworks;
using UnityEngine;

public class LeaderboardsController : MonoBehaviour
{
    public static LeaderboardsController _controller;

    /// <summary>
    /// Raised only after a successful download; failures are logged and leave subscribers uncalled.
    /// </summary>
    public System.Action<LeaderboardEntry[]> OnLeaderboardEntriesReceived;

    /// <summary>
    /// Created in OnEnable only while Steam is up; the public methods check the same condition
    /// before using them.
    /// </summary>
    private CallResult<LeaderboardScoresDownloaded_t> _onLeaderboardScoresDownloaded;
    private CallResult<LeaderboardScoreUploaded_t> _onLeaderboardScoreUploaded;

    /// <summary>
    /// Set by OnLeaderboardScoreDownloaded and polled by the download routine; the handle and count
    /// below come from the same callback.
    /// </summary>
    private bool _leaderboardEntriesAvailable;

    private SteamLeaderboardEntries_t _leaderboardEntries;
    private int _leaderboardEntriesCount;

    public bool Uploading { get; private set; }
    public bool Downloading { get; private set; }

    private void Awake()
    {
        _controller = this;
        DontDestroyOnLoad(this);
    }

    private void OnEnable()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        _onLeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create();
        _onLeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create();
    }

    public void SetLeaderboardScore(LeaderboardId leaderboardId, int score)
    {
        // A call made while an upload is in progress is dropped, not queued.
        if (!SteamManager.Initialized || Uploading)
        {
            return;
        }

        Uploading = true;
        // The first state change the safe coroutine reports clears Uploading and unsubscribes this
        // handler.
        this.StartSafeCoroutine(SetLeaderboardScoreRoutine(leaderboardId, score)).StateChangeNotifier.Subscribe(
            OnSetLeaderboardScoreRoutineStateChanged);
    }

    private void OnSetLeaderboardScoreRoutineStateChanged(SafeCoroutine coroutine, SafeCoroutineState state)
    {
        Uploading = false;
        coroutine.StateChangeNotifier.Unsubscribe(OnSetLeaderboardScoreRoutineStateChanged);
    }


    private IEnumerator SetLeaderboardScoreRoutine(LeaderboardId leaderboardId, int score)
    {
        // The LeaderboardId's ToString text is the Steam board name.
        var leaderboardName = leaderboardId.ToString();
        // Each lookup hands its own board back, so a download looking up another board at the same
        // time cannot change it.
        SteamLeaderboard_t? leaderboard = null;
        yield return StartCoroutine(FindLeaderboardRoutine(leaderboardName, o => leaderboard = o));

        if (leaderboard == null)
        {
            Debug.LogError("Uploading score " + score + " to " + leaderboardName + " failed!");
            yield break;
        }

        // KeepBest lets Steam keep whichever of the stored and new score ranks better on that
        // board.
        var handle =
            SteamUserStats.UploadLeaderboardScore(leaderboard.Value,
                ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);

        // The routine ends right after registering this, so Uploading clears before Steam answers;
        // the answer is only logged.
        _onLeaderboardScoreUploaded.Set(handle, OnLeaderboardScoreUploaded);
    }

    public void GetLeaderboardScores(LeaderboardId leaderboardId, LeaderboardType leaderboardType)
    {
        if (!SteamManager.Initialized || Downloading)
        {
            return;
        }

        Downloading = true;
        this.StartSafeCoroutine(GetLeaderboardScoresRoutine(leaderboardId, leaderboardType)).StateChangeNotifier
            .Subscribe(OnGetLeaderboardScoresRoutineStateChanged);
    }

    private void OnGetLeaderboardScoresRoutineStateChanged(SafeCoroutine coroutine, SafeCoroutineState state)
    {
        Downloading = false;
        coroutine.StateChangeNotifier.Unsubscribe(OnGetLeaderboardScoresRoutineStateChanged);
    }

    private IEnumerator GetLeaderboardScoresRoutine(LeaderboardId leaderboardId, LeaderboardType leaderboardType)
    {
        var leaderboardName = leaderboardId.ToString();
        SteamLeaderboard_t? leaderboard = null;
        yield return StartCoroutine(FindLeaderboardRoutine(leaderboardName, o => leaderboard = o));

        if (leaderboard == null)
        {
            Debug.LogError("Downloading scores from " + leaderboardName + " failed!");
            yield break;
        }

        // Default request is global ranks 1 to 50.
        var dataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
        var minUsers = 1;
        var maxUsers = 50;

        switch (leaderboardType)
        {
            case LeaderboardType.GlobalAroundUser:
                dataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
                // Around the user the range is relative to the user's rank: 10 above to 10 below,
                // at most 21 entries.
                minUsers = -10;
                maxUsers = 10;
                break;
            case LeaderboardType.Friends:
                dataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
                break;
        }

        // Cleared before the request so a flag left from an earlier download cannot end the wait
        // below at once.
        _leaderboardEntriesAvailable = false;

        var handle = SteamUserStats.DownloadLeaderboardEntries(leaderboard.Value, dataRequest, minUsers, maxUsers);
        _onLeaderboardScoresDownloaded.Set(handle, OnLeaderboardScoreDownloaded);

        // Unscaled time, so a paused time scale does not stop the 10 second timeout.
        var timeOut = 10f;
        while (!_leaderboardEntriesAvailable && timeOut > 0f)
        {
            timeOut -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (!_leaderboardEntriesAvailable)
        {
            Debug.LogError("Downloading scores from " + leaderboardName + " failed!");
            yield break;
        }

        List<LeaderboardEntry> leaderboardEntries = new List<LeaderboardEntry>();

        // Reads the handle and count the callback stored, one entry per index.
        for (var i = 0; i < _leaderboardEntriesCount; i++)
        {
            LeaderboardEntry_t leaderboardEntry_t;
            SteamUserStats.GetDownloadedLeaderboardEntry(_leaderboardEntries, i, out leaderboardEntry_t, null, 0);

            // Rank is Steam's global rank even for friend and around-user requests; name and
            // avatar are looked up per user.
            var leaderboardEntry = new LeaderboardEntry
            {
                _avatar = GetAvatar(leaderboardEntry_t.m_steamIDUser),
                _name = SteamFriends.GetFriendPersonaName(leaderboardEntry_t.m_steamIDUser),
                _rank = leaderboardEntry_t.m_nGlobalRank,
                _score = leaderboardEntry_t.m_nScore
            };
            leaderboardEntries.Add(leaderboardEntry);
        }

        OnLeaderboardEntriesReceived?.Invoke(leaderboardEntries.ToArray());
    }

    private IEnumerator FindLeaderboardRoutine(string leaderboardName, Action<SteamLeaderboard_t> onFound)
    {
        // Set from inside the call result handler, which ends the wait loop below.
        var leaderboardAvailable = false;

        var handle = SteamUserStats.FindLeaderboard(leaderboardName);
        // A call result of its own for each lookup, so a second lookup cannot replace this one's
        // pending result.
        CallResult<LeaderboardFindResult_t>.Create().Set(handle, (pCallback, failure) =>
        {
            leaderboardAvailable = OnLeaderboardFound(pCallback, failure);
            if (leaderboardAvailable)
            {
                // onFound runs only for a found board, so on timeout the caller's variable stays
                // null.
                onFound(pCallback.m_hSteamLeaderboard);
            }
        });

        // Gives up after about 10 seconds; callers then have no board and log a failure.
        var timeOut = 10f;
        while (!leaderboardAvailable && timeOut > 0f)
        {
            timeOut -= Time.unscaledDeltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Copies the user's medium Steam avatar into an RGBA32 texture, four bytes per pixel, so 64 by
    /// 64 needs 16384 bytes.
    /// </summary>
    private Texture2D GetAvatar(CSteamID user)
    {
        var friendAvatar = SteamFriends.GetMediumFriendAvatar(user);
        if (SteamUtils.GetImageSize(friendAvatar, out var width, out var height) && width > 0 && height > 0)
        {
            var raw = new byte[width * height * 4];
            var image = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);

            // If the copy fails the texture is still returned, without the raw data loaded.
            if (SteamUtils.GetImageRGBA(friendAvatar, raw, (int)(width * height * 4)))
            {
                image.LoadRawTextureData(raw);
                image.Apply();
            }

            return image;
        }

        Debug.LogError("Couldn't get avatar");
        // When Steam gives no usable size a 0 by 0 texture is returned instead of null.
        return new Texture2D(0, 0);
    }

    private bool OnLeaderboardFound(LeaderboardFindResult_t pCallback, bool failure)
    {
        try
        {
            // The result is true only when Steam is up and reports the board as found; exceptions
            // are logged and count as not found.
            if (!SteamManager.Initialized)
            {
                return false;
            }

            // Zero means Steam answered but no board has this name; the lookup stays unanswered
            // and its wait runs to timeout.
            if (pCallback.m_bLeaderboardFound == 0)
            {
                Debug.Log("Leaderboard could not be found");
                return false;
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }
    }

    private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        try
        {
            if (!SteamManager.Initialized)
            {
                return;
            }

            // Only a value of 1 means success; anything else is logged as a failed upload.
            if (pCallback.m_bSuccess != 1)
            {
                Debug.LogError("Uploading score failed");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void OnLeaderboardScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        try
        {
            // If Steam is down the flag stays false and the download routine times out.
            if (!SteamManager.Initialized)
            {
                return;
            }

            _leaderboardEntriesAvailable = true;
            _leaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
            _leaderboardEntriesCount = pCallback.m_cEntryCount;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
