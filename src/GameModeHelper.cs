/*
 * Answers questions about the current or a given GameMode and finds the run and highscore records
 * in GameController's GameData and HighscoreData. Most queries come in overload chains: the
 * parameterless form reads _gameMode from the controller, and the run-data forms take the
 * difficulty index from the current stage set group, falling back to 0. Versus keeps one record
 * per player in a two-dimensional array, and Shuffle keeps a single record with no difficulty
 * index. WorldIsUnlocked compares the stored stage medals against a tiered medal requirement.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameModeHelper {

	public static bool IsRegularMode() { return IsRegularMode(GameController._controller._gameMode); }
	public static bool IsRegularMode(GameMode gameMode) {
		// Shuffle is left out here and has no encore, but it is included for skipping below.
		// Versus is regular but has neither encore nor skipping.
		return gameMode == GameMode.Arcade || gameMode == GameMode.Timed || gameMode == GameMode.Versus || gameMode == GameMode.Blitz || gameMode == GameMode.Flip;
	}

    public static bool ModeHasEncore() { return ModeHasEncore(GameController._controller._gameMode); }
	public static bool ModeHasEncore(GameMode gameMode) {
		return gameMode == GameMode.Arcade || gameMode == GameMode.Timed || gameMode == GameMode.Blitz || gameMode == GameMode.Flip;
	}

    public static bool ModeSupportsSkipping() { return ModeSupportsSkipping(GameController._controller._gameMode); }
    public static bool ModeSupportsSkipping(GameMode gameMode) {
        return gameMode == GameMode.Arcade || gameMode == GameMode.Timed || gameMode == GameMode.Shuffle || gameMode == GameMode.Blitz || gameMode == GameMode.Flip;
    }

	public static bool ModeHasLeaderboards() { return ModeHasLeaderboards(GameController._controller._gameMode); }
	public static bool ModeHasLeaderboards(GameMode gameMode) {
		return gameMode == GameMode.Arcade || gameMode == GameMode.Timed;
	}

    public static IRunData GetRunData(PlayerIndex playerIndex = PlayerIndex.Any) {
		// The stage set group's index serves as the difficulty index, so with no group selected
		// this reads slot 0.
		return GetRunData(GetStageSetGroupIndex(), playerIndex);
    }

    public static IRunData GetRunData(int difficultyIndex, PlayerIndex playerIndex = PlayerIndex.Any) {
        return GetRunData(GameController._controller._gameMode, difficultyIndex, playerIndex);
    }
	
	public static IRunData GetRunData(GameMode gameMode, int difficultyIndex, PlayerIndex playerIndex) {
		switch (gameMode) {
			case GameMode.Arcade: {
				return GameController._controller.GameData._arcadeRunData[difficultyIndex];
			}
			case GameMode.Timed: {
				return GameController._controller.GameData._timedRunData[difficultyIndex];
			}
			case GameMode.Versus: {
				// Picks the player column of the difficulty × player array; the other modes ignore
				// playerIndex.
				int playerIndexInt = playerIndex.PlayerIndexToInt();
				return GameController._controller.GameData._versusRunData[difficultyIndex, playerIndexInt];
			}
			case GameMode.Shuffle: {
				return GameController._controller.GameData._shuffleRunData;
			}
			case GameMode.Blitz: {
				return GameController._controller.GameData._blitzRunData[difficultyIndex];
			}
			case GameMode.Flip: {
				return GameController._controller.GameData._flipRunData[difficultyIndex];
			}
			default: return new DefaultRunData(); // will not save (game mode is unknown)
		}
	}

	public static IRunData[] GetAllRunData() {
		return GetAllRunData(GetStageSetGroupIndex());
	}

	public static IRunData[] GetAllRunData(int difficultyIndex) {
		return GetAllRunData(GameController._controller._gameMode, difficultyIndex);
	}
	
	public static IRunData[] GetAllRunData(GameMode gameMode, int difficultyIndex) {
		List<IRunData> list = new List<IRunData>();

		switch (gameMode) {
			case GameMode.Arcade: {
				list.Add(GameController._controller.GameData._arcadeRunData[difficultyIndex]);
				break;
			}
			case GameMode.Timed: {
				list.Add(GameController._controller.GameData._timedRunData[difficultyIndex]);
				break;
			}
			case GameMode.Versus: {
				// Adds one record per column of the second dimension, giving every player's record
				// for this difficulty.
				for (int i = 0; i < GameController._controller.GameData._versusRunData.GetLength(1); i++) {
					list.Add(GameController._controller.GameData._versusRunData[difficultyIndex, i]);
				}
				break;
			}
			case GameMode.Shuffle: {
				list.Add(GameController._controller.GameData._shuffleRunData);
				break;
			}
			case GameMode.Blitz: {
                list.Add(GameController._controller.GameData._blitzRunData[difficultyIndex]);
                break;
            }
            case GameMode.Flip: {
                list.Add(GameController._controller.GameData._flipRunData[difficultyIndex]);
                break;
            }
		}

		// A mode not listed yields an empty array rather than an error.
		return list.ToArray();
	}

	public static List<IRunData> GetHighscoreData() {
		return GetHighscoreData(GetStageSetGroupIndex());
	}

	public static List<IRunData> GetHighscoreData(int difficultyIndex) {
		return GetHighscoreData(GameController._controller._gameMode, difficultyIndex);
	}

	public static List<IRunData> GetHighscoreData(GameMode gameMode, int difficultyIndex) {
		switch (gameMode) {
			case GameMode.Arcade: {
				List<DefaultRunData> highscoreData = GameController._controller.HighscoreData._arcadeHighscores[difficultyIndex];
				// A difficulty with no stored list returns null, so callers must handle null as
				// well as an empty list.
				if (highscoreData == null) {
					return null;
				}

				return highscoreData.Cast<IRunData>().ToList();
			}
			case GameMode.Timed: {
				List<TimedRunData> highscoreData = GameController._controller.HighscoreData._timedHighscores[difficultyIndex];
				if (highscoreData == null) {
					return null;
				}

				return highscoreData.Cast<IRunData>().ToList();
			}
			case GameMode.Shuffle: {
				// Shuffle keeps a single list and reads it without the difficulty index.
				return GameController._controller.HighscoreData._shuffleHighscores.Cast<IRunData>().ToList();
			}
			case GameMode.Blitz: {
				List<DefaultRunData> highscoreData = GameController._controller.HighscoreData._blitzHighscores[difficultyIndex];
				if (highscoreData == null) {
					return null;
				}

				return highscoreData.Cast<IRunData>().ToList();
			}
			case GameMode.Flip: {
				List<DefaultRunData> highscoreData = GameController._controller.HighscoreData._flipHighscores[difficultyIndex];
				if (highscoreData == null) {
					return null;
				}

				return highscoreData.Cast<IRunData>().ToList();
			}
			default: {
				// Versus and any other unlisted mode throw, since they have no highscore lists
				// here.
				throw new NotSupportedException();
			}
		}
	}

	public static void NullifyRunData() { NullifyRunData(GameController._controller._gameMode, GetStageSetGroupIndex()); }
	public static void NullifyRunData(int difficultyIndex) { NullifyRunData(GameController._controller._gameMode, difficultyIndex); }
	/// <summary>
	/// Sets the stored record to null. Versus clears both player columns 0 and 1, and unlisted
	/// modes change nothing.
	/// </summary>
	public static void NullifyRunData(GameMode gameMode, int difficultyIndex) {
		switch (gameMode) {
			case GameMode.Arcade: {
				GameController._controller.GameData._arcadeRunData[difficultyIndex] = null;
				break;
			}
			case GameMode.Timed: {
				GameController._controller.GameData._timedRunData[difficultyIndex] = null;
				break;
			}
			case GameMode.Versus: {
				GameController._controller.GameData._versusRunData[difficultyIndex, 0] = null;
				GameController._controller.GameData._versusRunData[difficultyIndex, 1] = null;
				break;
			}
			case GameMode.Shuffle: {
				GameController._controller.GameData._shuffleRunData = null;
				break;
			}
			case GameMode.Blitz: {
				GameController._controller.GameData._blitzRunData[difficultyIndex] = null;
				break;
			}
			case GameMode.Flip: {
				GameController._controller.GameData._flipRunData[difficultyIndex] = null;
				break;
			}
		}
	}
	
	public static bool IsSplitScreenMode() {
		return GameController._controller._gameMode == GameMode.Versus;
	}
	
	public static bool IsMultiplayerMode() {
		return GameController._controller._gameMode == GameMode.Versus || GameController._controller._gameMode == GameMode.Flip;
	}
	
	public static int GetPlayerCount() {
		// Only Versus counts two players; Flip is treated as multiplayer above but still returns 1
		// here.
		if (IsSplitScreenMode()) {
			return GameController.MAX_PLAYER_COUNT;
		} else {
			return 1;
		}
	}

	public static bool WorldIsUnlocked(int worldIndex, out Medal medalRequired) {

		// Worlds 11, 12 and 13 are always open and need no medal.
		if (worldIndex >= GameController.REGULAR_WORLD_COUNT && worldIndex < GameController.REGULAR_WORLD_COUNT + 3) {
			medalRequired = Medal.None;
			return true;
		}

		// Integer division gives 11 / 3 = 3, so worlds 0–2 need bronze, 3–5 silver and 6–10 gold.
		int unlockPerMedalAmount = GameController.REGULAR_WORLD_COUNT / 3; // 3 medals
		int worldIndexOffset = 0;

		if (worldIndex < 14) {
			if (worldIndex < unlockPerMedalAmount) medalRequired = Medal.Bronze;
			else if (worldIndex < unlockPerMedalAmount * 2) medalRequired = Medal.Silver;
			else medalRequired = Medal.Gold;
		}
		else {
			// Worlds 14–17 form their own tier: 14 and 15 need bronze, 16 silver and 17 gold. Only
			// stages from world 14 onward are checked for them.
			worldIndexOffset = 14;
			if (worldIndex < 16) medalRequired = Medal.Bronze;
			else if (worldIndex < 17) medalRequired = Medal.Silver;
			else medalRequired = Medal.Gold;
		}

		Medal medalThreshold = medalRequired;
		const int medalCount = GameController.STAGES_PER_WORLD;
		// A world is unlocked when no stage in the checked range has a medal below the
		// requirement, using the enum's ordering. World 4 needs silver on stages 0–39. World 16
		// skips 140 stages and checks stages 140–159 for silver. Worlds 0 and 14 take zero stages
		// and so are always open.
		return GameController._controller.GameData._stageMedals.Skip(worldIndexOffset * medalCount).Take((worldIndex - worldIndexOffset) * medalCount).Count(o => o < medalThreshold) == 0;
	}

    private static int GetStageSetGroupIndex() {
		if (GameController._controller._stageSetGroup != null) {
            return GameController._controller._stageSetGroup._index;
        }
		
		return 0;
    }
}
