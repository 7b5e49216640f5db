using System;

/// <summary>
/// Saved progress. UpdateData grows arrays from older, smaller saves; existing entries keep their
/// values.
/// </summary>
[Serializable]
public class GameData : ISavable
{
	public void UpdateData()
	{
		if (this._arcadeRunData.Length < 8)
		{
			Array.Resize<DefaultRunData>(ref this._arcadeRunData, 8);
		}
		if (this._timedRunData.Length < 8)
		{
			Array.Resize<TimedRunData>(ref this._timedRunData, 8);
		}
		if (this._blitzRunData.Length < 8)
		{
			Array.Resize<DefaultRunData>(ref this._blitzRunData, 8);
		}
		// Versus data is 8 by 2; only the first dimension is checked before resizing.
		if (this._versusRunData.GetLength(0) < 8)
		{
			this._versusRunData = ArrayExtensions.ResizeArray<VersusRunData>(this._versusRunData, 8, 2);
		}
		if (this._flipRunData.Length < 8)
		{
			Array.Resize<DefaultRunData>(ref this._flipRunData, 8);
		}
		if (this._clearedStageSet.Length < 8)
		{
			Array.Resize<bool>(ref this._clearedStageSet, 8);
		}
		if (this._unlockedStageSet.Length < 8)
		{
			// New stage sets from an upgrade start unlocked, while other new arrays start false or
			// zero.
			int oldLength = this._unlockedStageSet.Length;
			Array.Resize<bool>(ref this._unlockedStageSet, 8);
			for (int i = oldLength; i < 8; i++)
			{
				this._unlockedStageSet[i] = true;
			}
		}
		if (this._unlockedStageCount.Length < 8)
		{
			Array.Resize<int>(ref this._unlockedStageCount, 8);
		}
		// Per-stage arrays are indexed by a global stage number below 180.
		if (this._stageMedals.Length < 180)
		{
			Array.Resize<Medal>(ref this._stageMedals, 180);
		}
		if (this._stageTimes.Length < 180)
		{
			Array.Resize<float>(ref this._stageTimes, 180);
		}
	}

	public DefaultRunData[] _arcadeRunData = new DefaultRunData[8];

	public TimedRunData[] _timedRunData = new TimedRunData[8];

	public DefaultRunData[] _blitzRunData = new DefaultRunData[8];

	public VersusRunData[,] _versusRunData = new VersusRunData[8, 2];

	public ShuffleRunData _shuffleRunData;

	public DefaultRunData[] _flipRunData = new DefaultRunData[8];

	public bool[] _clearedStageSet = new bool[8];

	/// <summary>
	/// Sets 2 and 3 start locked; all others are open.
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

	public int[] _unlockedStageCount = new int[8];

	public Medal[] _stageMedals = new Medal[180];

	public float[] _stageTimes = new float[180];

	public bool _showSkipMessage = true;

	public bool _showPlatinumTimes;

	public bool _showedIntroMessage;

	public bool _showedSunflowerMessage;

	public bool _unlockedAntigravity;
}
