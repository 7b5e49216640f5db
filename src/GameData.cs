/*
 * Holds saved progress: per-difficulty run records, stage unlock and clear flags, and per-stage
 * medals and times, with arrays sized from GameController counts. UpdateData grows any array
 * shorter than the current count and keeps the existing entries. This lets a save written with
 * smaller counts load into the current layout.
 */
using System;

[Serializable]
public class GameData : ISavable
{
	public void UpdateData()
	{
		// Each check only grows an array, so one longer than the current count is left as it is.
		// Array.Resize keeps the existing elements and fills new slots with default values.
		if (this._arcadeRunData.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<DefaultRunData>(ref this._arcadeRunData, GameController.DIFFICULTY_COUNT);
		}
		if (this._timedRunData.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<TimedRunData>(ref this._timedRunData, GameController.DIFFICULTY_COUNT);
		}
		if (this._blitzRunData.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<DefaultRunData>(ref this._blitzRunData, GameController.DIFFICULTY_COUNT);
		}
		// Only the first dimension is compared to DIFFICULTY_COUNT. The player dimension is passed
		// to ResizeArray but is not checked on its own.
		if (this._versusRunData.GetLength(0) < GameController.DIFFICULTY_COUNT)
		{
			this._versusRunData = ArrayExtensions.ResizeArray<VersusRunData>(this._versusRunData, GameController.DIFFICULTY_COUNT, GameController.MAX_PLAYER_COUNT);
		}
		if (this._flipRunData.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<DefaultRunData>(ref this._flipRunData, GameController.DIFFICULTY_COUNT);
		}
		if (this._clearedStageSet.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<bool>(ref this._clearedStageSet, GameController.DIFFICULTY_COUNT);
		}
		if (this._unlockedStageSet.Length < GameController.DIFFICULTY_COUNT)
		{
			// New unlock slots are set to true, while every other grown array gets false or zero.
			// For example, growing from 6 to 8 sets indices 6 and 7 to true and leaves 0 to 5 as
			// saved.
			int oldLength = this._unlockedStageSet.Length;
			Array.Resize<bool>(ref this._unlockedStageSet, GameController.DIFFICULTY_COUNT);
			for (int i = oldLength; i < GameController.DIFFICULTY_COUNT; i++)
			{
				this._unlockedStageSet[i] = true;
			}
		}
		if (this._unlockedStageCount.Length < GameController.DIFFICULTY_COUNT)
		{
			Array.Resize<int>(ref this._unlockedStageCount, GameController.DIFFICULTY_COUNT);
		}
		// The per-stage arrays are sized by STAGE_COUNT, not by difficulty.
		if (this._stageMedals.Length < GameController.STAGE_COUNT)
		{
			Array.Resize<Medal>(ref this._stageMedals, GameController.STAGE_COUNT);
		}
		if (this._stageTimes.Length < GameController.STAGE_COUNT)
		{
			Array.Resize<float>(ref this._stageTimes, GameController.STAGE_COUNT);
		}
	}

	public DefaultRunData[] _arcadeRunData = new DefaultRunData[GameController.DIFFICULTY_COUNT];

	public TimedRunData[] _timedRunData = new TimedRunData[GameController.DIFFICULTY_COUNT];

	public DefaultRunData[] _blitzRunData = new DefaultRunData[GameController.DIFFICULTY_COUNT];

	public VersusRunData[,] _versusRunData = new VersusRunData[GameController.DIFFICULTY_COUNT, GameController.MAX_PLAYER_COUNT];

	/// <summary>
	/// This is a single value, not an array, so UpdateData does not touch it.
	/// </summary>
	public ShuffleRunData _shuffleRunData;

	public DefaultRunData[] _flipRunData = new DefaultRunData[GameController.DIFFICULTY_COUNT];

	public bool[] _clearedStageSet = new bool[GameController.DIFFICULTY_COUNT];

	/// <summary>
	/// Holds eight literal entries, with indices 2 and 3 locked. The length does not come from
	/// DIFFICULTY_COUNT, so UpdateData grows it and unlocks the extra slots when the count is
	/// larger.
	/// </summary>
	public bool[] _unlockedStageSet = new bool[]
	{
		true,
		true,
		false,
		false,
		true,
		true,
		true,
		true
	};

	public int[] _unlockedStageCount = new int[GameController.DIFFICULTY_COUNT];

	public Medal[] _stageMedals = new Medal[GameController.STAGE_COUNT];

	public float[] _stageTimes = new float[GameController.STAGE_COUNT];

	public bool _showSkipMessage = true;

	public bool _showPlatinumTimes;

	public bool _showedIntroMessage;

	public bool _showedSunflowerMessage;

	public bool _unlockedAntigravity;
}
