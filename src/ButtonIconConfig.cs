/*
 * Pairs one ButtonIconType value with the sprite shown for it.
 */
using UnityEngine;

[System.Serializable]
public class ButtonIconConfig
{
    public ButtonIconType _button;
    public Sprite _icon;
}
