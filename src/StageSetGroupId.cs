/// <summary>
/// Each value equals the stage set group index.
/// </summary>
public enum StageSetGroupId
{
    Novice,
    Intermediate,
    Expert,
    Champion,
    SecretSpy,
    DeepSea,
    CherrySky,
    SunflowerFields
}
