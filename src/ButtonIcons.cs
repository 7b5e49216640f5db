/*
 * Creatable asset that stores an array of button-type-to-sprite pairs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Button Icons", menuName = "Button Icons")]
public class ButtonIcons : ScriptableObject
{
    public ButtonIconConfig[] _buttonIconConfigs;
}
