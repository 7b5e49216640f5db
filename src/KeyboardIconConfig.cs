/*
 * Maps one Unity key code to a sprite and a text label.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardIconConfig
{
    public KeyCode  _keyCode;
    public Sprite   _sprite;
    public string   _text;
}
