/*
 * Caches this game's Steam achievements and integer stats in memory, mirrors every change to Steam
 * and to GameController's saved Achievements object, and batches uploads. Once Steam is running,
 * Update asks for the user's current stats until the request is accepted. The received callback
 * then fills the caches and sets _receivedStats, which every unlock and stat write requires.
 * Writes set _storeStats, and Update calls StoreStats once a 60-second unscaled timer has run out,
 * so a burst of changes shares one upload unless a caller zeroes the timer. A store rejected as an
 * invalid parameter reloads all values through the received handler.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    /// <summary>
    /// Holds the single instance kept by Awake, so other scripts can reach the controller.
    /// </summary>
    public static AchievementController _controller;

    /// <summary>
    /// Each enum member's name is passed to Steam as the API name, so it must match one defined for
    /// the app; an id not listed here is ignored by UnlockAchievement.
    /// </summary>
    private Achievement[] _achievements = new Achievement[]{
      new Achievement(AchievementId.ACH_CLEAR_NOVICE),
      new Achievement(AchievementId.ACH_CLEAR_INTERMEDIATE),
      new Achievement(AchievementId.ACH_CLEAR_EXPERT),
      new Achievement(AchievementId.ACH_CLEAR_CHAMPION),
      new Achievement(AchievementId.ACH_CLEAR_W1),
      new Achievement(AchievementId.ACH_CLEAR_W2),
      new Achievement(AchievementId.ACH_CLEAR_W3),
      new Achievement(AchievementId.ACH_CLEAR_W4),
      new Achievement(AchievementId.ACH_CLEAR_W5),
      new Achievement(AchievementId.ACH_CLEAR_W6),
      new Achievement(AchievementId.ACH_CLEAR_W7),
      new Achievement(AchievementId.ACH_CLEAR_W8),
      new Achievement(AchievementId.ACH_CLEAR_W9),
      new Achievement(AchievementId.ACH_CLEAR_W10),
      new Achievement(AchievementId.ACH_CLEAR_W11),
      new Achievement(AchievementId.ACH_CLEAR_NOVICE_ENCORE),
      new Achievement(AchievementId.ACH_CLEAR_INTERMEDIATE_ENCORE),
      new Achievement(AchievementId.ACH_CLEAR_EXPERT_ENCORE),
      new Achievement(AchievementId.ACH_CLEAR_CHAMPION_ENCORE),
      new Achievement(AchievementId.ACH_FALLOUT_1000_TIMES),
      new Achievement(AchievementId.ACH_FALLOUT_10000_TIMES),
      new Achievement(AchievementId.ACH_PLATINUM),
      new Achievement(AchievementId.ACH_ALL_PLATINUM),
      new Achievement(AchievementId.ACH_WARP_GOAL),
      new Achievement(AchievementId.ACH_SKIP),
      new Achievement(AchievementId.ACH_FALLOUT_76000_TIMES),
      new Achievement(AchievementId.ACH_CLEAR_SECRET_SPY),
      new Achievement(AchievementId.ACH_CLEAR_DEEP_SEA),
      new Achievement(AchievementId.ACH_CLEAR_CHERRY_SKY),
      new Achievement(AchievementId.ACH_CLEAR_W12),
      new Achievement(AchievementId.ACH_CLEAR_W13),
      new Achievement(AchievementId.ACH_CLEAR_W14),
      new Achievement(AchievementId.ACH_CLEAR_SECRET_SPY_ENCORE),
      new Achievement(AchievementId.ACH_CLEAR_DEEP_SEA_ENCORE),
      new Achievement(AchievementId.ACH_CLEAR_CHERRY_SKY_ENCORE),
      new Achievement(AchievementId.ACH_ALL_PLATINUM_DLC),
      new Achievement(AchievementId.ACH_CHEESED_PLATINUM),
      new Achievement(AchievementId.ACH_CLEAR_SUNFLOWER_FIELDS),
      new Achievement(AchievementId.ACH_CLEAR_W15),
      new Achievement(AchievementId.ACH_CLEAR_W16),
      new Achievement(AchievementId.ACH_CLEAR_W17),
      new Achievement(AchievementId.ACH_CLEAR_W18),
      new Achievement(AchievementId.ACH_CLEAR_SUNFLOWER_FIELDS_ENCORE),
      new Achievement(AchievementId.ACH_ALL_PLATINUM_EXTRA),
      new Achievement(AchievementId.ACH_ALL_PLATINUM_DELUXE)
    };

    /// <summary>
    /// Stat names also come from ToString; an id not listed here is ignored by SetIntStat and reads
    /// as 0 from GetIntStat.
    /// </summary>
    private IntStat[] _stats = new IntStat[]{
      new IntStat(IntStatId.Fallouts),
      new IntStat(IntStatId.W1GoldMedals),
      new IntStat(IntStatId.W2GoldMedals),
      new IntStat(IntStatId.W3GoldMedals),
      new IntStat(IntStatId.W4GoldMedals),
      new IntStat(IntStatId.W5GoldMedals),
      new IntStat(IntStatId.W6GoldMedals),
      new IntStat(IntStatId.W7GoldMedals),
      new IntStat(IntStatId.W8GoldMedals),
      new IntStat(IntStatId.W9GoldMedals),
      new IntStat(IntStatId.W10GoldMedals),
      new IntStat(IntStatId.W11GoldMedals),
      new IntStat(IntStatId.PlatinumMedals),
      new IntStat(IntStatId.W12GoldMedals),
      new IntStat(IntStatId.W13GoldMedals),
      new IntStat(IntStatId.W14GoldMedals),
      new IntStat(IntStatId.DLCPlatinumMedals),
      new IntStat(IntStatId.W15GoldMedals),
      new IntStat(IntStatId.W16GoldMedals),
      new IntStat(IntStatId.W17GoldMedals),
      new IntStat(IntStatId.W18GoldMedals),
      new IntStat(IntStatId.ExtraPlatinumMedals),
      new IntStat(IntStatId.DeluxePlatinumMedals)
    };

    /// <summary>
    /// Compared against each callback's game id, so results for other apps are ignored.
    /// </summary>
    private CGameID _gameId;

    /// <summary>
    /// True once RequestCurrentStats has accepted the request; while it is false, Update retries
    /// every frame.
    /// </summary>
    private bool _requestedStats;
    /// <summary>
    /// Set only by a successful received callback; until then unlocks and stat writes return
    /// without effect.
    /// </summary>
    private bool _receivedStats;
    /// <summary>
    /// Pending-upload flag; it stays set when StoreStats returns false, so the next timer expiry
    /// retries.
    /// </summary>
    private bool _storeStats;
    /// <summary>
    /// Seconds left before another StoreStats may run; writes that must go out at once set it to 0.
    /// </summary>
    private float _storeTimer;

    private Callback<UserStatsReceived_t> _onUserStatsReceived;
    private Callback<UserStatsStored_t> _onUserStatsStored;

    private void Awake()
    {
        // The first instance becomes the persistent controller; any later copy, such as one from a
        // reloaded scene, removes its whole GameObject.
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        // Without Steam no callbacks are registered, and Update and the write methods also return
        // early.
        if (!SteamManager.Initialized) return;

        // Cache the GameID for use in the Callbacks
        _gameId = new CGameID(SteamUtils.GetAppID());

        _onUserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        _onUserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

        // Clearing both flags makes a re-enabled controller fetch fresh stats before it accepts
        // writes again.
        _requestedStats = false;
        _receivedStats = false;
    }

    private void Update()
    {
        if (!SteamManager.Initialized) return;

        if (!_requestedStats)
        {
            // Retries each frame until the call reports the request was sent; the data arrives
            // later through OnUserStatsReceived.
            _requestedStats = SteamUserStats.RequestCurrentStats();
        }
        
        // Nothing is stored before the first successful fetch; if ClearAllAchievements sets
        // _storeStats earlier, its upload waits for that fetch.
        if (_receivedStats && _storeStats && _storeTimer <= 0)
        {
            var storeStats = SteamUserStats.StoreStats();
            // A false return leaves the upload pending, and either way the timer restarts. A stat
            // set without updateImmediately just after a store therefore goes out about 60 seconds
            // later.
            _storeStats = !storeStats;
            _storeTimer = 60;
        }

        if (_storeTimer > 0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0.
            _storeTimer -= Time.unscaledDeltaTime;
        }
    }

    public void ClearAllAchievements()
    {
        try
        {
            // Passing true also resets achievements; the local _achievements and _stats caches are
            // not touched here.
            SteamUserStats.ResetAllStats(true);

            _storeStats = true;
            _storeTimer = 0;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public void UnlockAchievement(AchievementId achievementId)
    {
        try
        {
            // Returns early before the first successful fetch, so the Achieved flag checked below
            // reflects Steam's state.
            if (!SteamManager.Initialized || !_receivedStats) return;

            // An unknown id gives null and does nothing; an achievement already achieved is
            // skipped, so repeated unlocks cost no Steam call or save.
            var result = _achievements.FirstOrDefault(o => o.AchievementId == achievementId);
            if (result != null && !result.Achieved)
            {
                result.Achieved = true;
                SteamUserStats.SetAchievement(achievementId.ToString());
                // Sets the Achievements field named exactly like the enum member. If there is no
                // such public field, GetField returns null, and the resulting exception is logged
                // by the catch before the save and the store flag.
                typeof(Achievements).GetField(achievementId.ToString()).SetValue(GameController._controller.Achievements, true);
                GameController.SaveAchievements();

                _storeStats = true;
                // Zeroing the timer sends the unlock on the next Update instead of waiting for a
                // batch.
                _storeTimer = 0;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public int GetIntStat(IntStatId statsId)
    {
        // Returns the cached value, which is 0 before stats arrive or for an id not in _stats.
        var result = _stats.FirstOrDefault(o => o.StatId == statsId);
        if (result != null)
        {
            return result.Value;
        }

        return 0;
    }

    public void SetIntStat(IntStatId statsId, int value, bool updateImmediately)
    {
        try
        {
            if (!SteamManager.Initialized || !_receivedStats) return;

            var result = _stats.FirstOrDefault(o => o.StatId == statsId);
            if (result != null)
            {
                result.Value = value;
                SteamUserStats.SetStat(statsId.ToString(), value);
                // The value is passed boxed as an int, so the matching Achievements field must be
                // an int or SetValue throws and the catch logs it.
                typeof(Achievements).GetField(statsId.ToString()).SetValue(GameController._controller.Achievements, value);
                GameController.SaveAchievements();

                _storeStats = true;

                // Without updateImmediately the change waits for the running timer and shares the
                // next upload with any other pending writes.
                if (updateImmediately)
                {
                    _storeTimer = 0;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        try
        {
            if (!SteamManager.Initialized) return;

            // Callbacks for another app id are ignored.
            if ((ulong)_gameId == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    _receivedStats = true;
                    foreach (var achievement in _achievements)
                    {
                        var achieved = false;
                        // A false return leaves the cached flag as it was.
                        if (SteamUserStats.GetAchievement(achievement.AchievementId.ToString(), out achieved))
                        {
                            achievement.Achieved = achieved;
                        }
                    }

                    foreach (var stat in _stats)
                    {
                        var val = 0;
                        if (SteamUserStats.GetStat(stat.StatId.ToString(), out val))
                        {
                            stat.Value = val;
                        }
                    }
                }
                else
                {
                    // _receivedStats stays false here, and because _requestedStats is already
                    // true, Update makes no new request.
                    Debug.Log("Requesting stats failed, " + pCallback.m_eResult);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        try
        {
            if (!SteamManager.Initialized) return;

            if ((ulong)_gameId == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK != pCallback.m_eResult)
                {
                    // An invalid-parameter result means Steam rejected some values. Rerunning the
                    // received handler with a synthetic OK result reloads both caches from what
                    // Steam now holds.
                    if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
                    {
                        UserStatsReceived_t resyncCallback = new UserStatsReceived_t()
                        {
                            m_eResult = EResult.k_EResultOK,
                            m_nGameID = (ulong)_gameId
                        };

                        OnUserStatsReceived(resyncCallback);
                    }
                    else
                    {
                        Debug.Log("Storing stats failed");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
}
/// <summary>
/// Cached value of one integer stat, keyed by its id; Value starts at 0 until a fetch fills it.
/// </summary>
public class IntStat
{
    public IntStat(IntStatId statsId)
    {
        StatId = statsId;
    }
    public IntStatId StatId { get; set; }
    public int Value { get; set; }
}
/// <summary>
/// Cached unlock state of one achievement; Achieved starts false until a fetch or an unlock sets
/// it.
/// </summary>
public class Achievement
{
    public Achievement(AchievementId achievementId)
    {
        AchievementId = achievementId;
    }

    public AchievementId AchievementId { get; set; }
    public bool Achieved { get; set; }
}
