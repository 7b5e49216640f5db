/// <summary>
/// Marks a type that SaveHelper can save and load.
/// </summary>
public interface ISavable
{
}
