/*
 * Creatable asset that stores an array of key-to-icon entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Keyboard Icons", menuName = "Keyboard Icons")]
public class KeyboardIcons : ScriptableObject
{
    public KeyboardIconConfig[] _keyboardIconConfigs;
}
