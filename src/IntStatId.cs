/// <summary>
/// Names are the Steam stat names (through ToString) and the W1GoldMedals to W18GoldMedals names
/// are built by Enum.Parse, so they must stay as spelled.
/// </summary>
public enum IntStatId
{
    Fallouts,
    W1GoldMedals,
    W2GoldMedals,
    W3GoldMedals,
    W4GoldMedals,
    W5GoldMedals,
    W6GoldMedals,
    W7GoldMedals,
    W8GoldMedals,
    W9GoldMedals,
    W10GoldMedals,
    W11GoldMedals,
    PlatinumMedals,
    W12GoldMedals,
    W13GoldMedals,
    W14GoldMedals,
    DLCPlatinumMedals,
    W15GoldMedals,
    W16GoldMedals,
    W17GoldMedals,
    W18GoldMedals,
    ExtraPlatinumMedals,
    DeluxePlatinumMedals
}
