/*
 * Plain records of one run, one class per mode, all implementing IRunData and ISavable and sharing
 * the same counters for time, stage position, deaths, medals and flags. Each Reset puts every
 * property back to its starting value so an instance can be reused. Only TimedRunData calls Reset
 * from its constructor, so the other classes hold the language defaults until Reset is called.
 */
using System;

[Serializable]
public class DefaultRunData : IRunData, ISavable {
    public float Time { get; set; }
    public bool Encore { get; set; }
    public bool Cleared { get; set; }
    public bool Skipped { get; set; }
    public int StageIndex { get; set; }
    public int DeathCount { get; set; }
    public int GoldCount { get; set; }
    public int SilverCount { get; set; }
    public int BronzeCount { get; set; }
    public bool UsedAntigravity { get; set; }

    public void Reset() {
        Time = 0;
        Encore = false;
        Cleared = false;
        Skipped = false;
        StageIndex = 0;
        DeathCount = 0;
        GoldCount = 0;
        SilverCount = 0;
        BronzeCount = 0;
        UsedAntigravity = false;
    }
}

/// <summary>
/// Besides the shared counters, a shuffle run carries the StageSetIndices and ClearedStages arrays,
/// which stay null on a new instance until Reset replaces them with empty arrays.
/// </summary>
[Serializable]
public class ShuffleRunData : IRunData, ISavable {
    public float Time { get; set; }
    public int[] StageSetIndices { get; set; }
    public int Stars { get; set; }
    public int Lives { get; set; }
    public bool Encore { get; set; }
    public bool Cleared { get; set; }
    public bool Skipped { get; set; }
    public int StageIndex { get; set; }
    public bool[] ClearedStages { get; set; }
    public int DeathCount { get; set; }
    public int GoldCount { get; set; }
    public int SilverCount { get; set; }
    public int BronzeCount { get; set; }
    public bool UsedAntigravity { get; set; }

    public void Reset() {
        Time = 0;
        StageSetIndices = new int[0];
        Stars = 0;
        Lives = 0;
        Encore = false;
        Cleared = false;
        Skipped = false;
        StageIndex = 0;
        ClearedStages = new bool[0];
        DeathCount = 0;
        GoldCount = 0;
        SilverCount = 0;
        BronzeCount = 0;
        UsedAntigravity = false;
    }
}

[Serializable]
public class TimedRunData : IRunData, ISavable {
    public float Time { get; set; }
    public float TimeLeft { get; set; }
    public bool Encore { get; set; }
    public bool Cleared { get; set; }
    public bool Skipped { get; set; }
    public int StageIndex { get; set; }
    public int DeathCount { get; set; }
    public int GoldCount { get; set; }
    public int SilverCount { get; set; }
    public int BronzeCount { get; set; }
    public bool UsedAntigravity { get; set; }
    
    /// <summary>
    /// Calling Reset here means a new instance starts with TimeLeft at 120, including one that
    /// Json.NET builds before it sets the saved properties.
    /// </summary>
    public TimedRunData() {
        Reset();
    }

    public void Reset() {
        Time = 0;
        // TimeLeft is the only property in this class whose Reset value is not zero or false.
        TimeLeft = 120;
        Encore = false;
        Cleared = false;
        Skipped = false;
        StageIndex = 0;
        DeathCount = 0;
        GoldCount = 0;
        SilverCount = 0;
        BronzeCount = 0;
        UsedAntigravity = false;
    }
}

[Serializable]
public class VersusRunData : IRunData, ISavable {
    public float Time { get; set; }
    public float Score { get; set; }
    public bool Encore { get; set; }
    public bool Cleared { get; set; }
    public bool Skipped { get; set; }
    public int StageIndex { get; set; }
    public int DeathCount { get; set; }
    public int GoldCount { get; set; }
    public int SilverCount { get; set; }
    public int BronzeCount { get; set; }
    public bool UsedAntigravity { get; set; }
    
    /// <summary>
    /// Same reset as DefaultRunData, with Score also cleared to 0.
    /// </summary>
    public void Reset() {
        Time = 0;
        Score = 0;
        Encore = false;
        Cleared = false;
        Skipped = false;
        StageIndex = 0;
        DeathCount = 0;
        GoldCount = 0;
        SilverCount = 0;
        BronzeCount = 0;
        UsedAntigravity = false;
    }
}
