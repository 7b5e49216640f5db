/*
 * Creatable asset for a main menu entry: sprite, object reference, and multi-line title and body
 * text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Main Menu Option", menuName = "Main Menu/Option")]
public class MainMenuOption : ScriptableObject
{
    public Sprite _sprite;
    public GameObject _object;
    [TextArea]
    public string _title;
    [TextArea]
    public string _content;
}
