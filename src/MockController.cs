/// <summary>
/// Builds fixed sample instances of the game's save data, highscores, settings and achievements,
/// each as a freshly constructed object with selected fields overwritten. GetMockGameData fills
/// stage progress, medals, per-mode run records and a few flags. GetMockGameSettings sets a
/// language and some audio-visual options. GetMockHighscoreData and GetMockAchievements return
/// objects with only their constructor defaults. Every call creates new objects, so callers can
/// change the result without affecting later calls.
/// </summary>
public static class MockController {

    public static GameData GetMockGameData() {
        var data = new GameData();

        // The per-set arrays hold eight entries, matching the eight worlds named in the versus
        // table below. Here only the first set is uncleared.
        data._clearedStageSet = new bool[] {
            false, true, true, true, true, true, true, true
        };
        // All eight stage sets are unlocked.
        data._unlockedStageSet = new bool[] {
            true, true, true, true, true, true, true, true
        };
        // Unlocked stage count for each of the eight sets, in the same order as the arrays above.
        data._unlockedStageCount = new int[] {
            20, 3, 2, 1, 15, 15, 15, 30
        }; 
        // A flat list of 180 medals written ten per row: 110 Gold, then 30 None, then 30 Gold,
        // then 10 None.
        data._stageMedals = new Medal[] {
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,

            Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None,
            Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None,
            Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None,

            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,
            Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold, Medal.Gold,

            Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None, Medal.None,
        };

        // Arcade run data.
        data._arcadeRunData = new DefaultRunData[] {
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 0 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
        };

        // Timed run data.
        data._timedRunData = new TimedRunData[] {
            new TimedRunData() { TimeLeft = 5f },
            new TimedRunData() { TimeLeft = 5f },
            new TimedRunData() { TimeLeft = 5f },
            new TimedRunData() { TimeLeft = 5f },
            new TimedRunData(),
            new TimedRunData(),
            new TimedRunData(),
            new TimedRunData(),
        };

        // Versus run data.
        data._versusRunData = new VersusRunData[,] {
            // Forest
            {
                new VersusRunData() { DeathCount = 10, StageIndex = 0, Score = 3000 },
                new VersusRunData() { Score = 2500 },
            },
            // Cave
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Ocean
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Village
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Factory
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Ice
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Machinery
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            },
            // Castle
            {
                new VersusRunData() { Score = 0 },
                new VersusRunData() { Score = 0 },
            }
        };

        // Shuffle run data.
        data._shuffleRunData = new ShuffleRunData() { Lives = 2, StageSetIndices = new int[] { 0, 2, 4 }, StageIndex = 1, ClearedStages = new bool[100] };

        // Blitz run data.
        data._blitzRunData = new DefaultRunData[] {
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 0 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
        };

        // Flip run data.
        data._flipRunData = new DefaultRunData[] {
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData() { DeathCount = 0 },
            new DefaultRunData() { DeathCount = 30 },
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
            new DefaultRunData(),
        };

        // Options.
        data._showPlatinumTimes = true;

        // Messages.
        data._showedIntroMessage = false;
        // Both message flags are false.
        data._showedSunflowerMessage = false;

        // Antigravity mode.
        data._unlockedAntigravity = true;

        // The result also carries eight arcade, timed, blitz and flip records each, with values
        // set only in the first four. The versus table is eight by two, with non-zero values only
        // in the first world. The shuffle run has two lives, sets 0, 2 and 4, stage index 1, and
        // 100 cleared flags that all start false.
        return data;
    }

    public static HighscoreData GetMockHighscoreData() {
        // No fields are set, so the constructor's defaults are returned.
        var data = new HighscoreData();
        return data;
    }

    public static GameSettings GetMockGameSettings() {
        var data = new GameSettings();

        // German is the language chosen for this sample.
        data._language = Language.German;
        // Only these five audio-visual options are given. Others, such as _playVoices, which
        // ComicTimeline reads, keep their initializer values.
        data._audioVisualSettings = new AudioVisualSettings() {
            _shadows = false,
            _antiAliasing = 0,
            _motionBlur = false,
            _vSync = 1,
            _motionControls = true,
        };

        return data;
    }

    public static Achievements GetMockAchievements() {
        // No flags are set. AchievementsMenuEntry reads each flag by reflection, so it sees
        // whatever the Achievements constructor gives.
        var data = new Achievements();

        return data;
    }
}
