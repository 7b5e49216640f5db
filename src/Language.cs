/// <summary>
/// English (0) is the default; values are contiguous because the language menu uses them as
/// selection indices.
/// </summary>
public enum Language
{
    English,
    German,
    Japanese,
    Dutch
}
