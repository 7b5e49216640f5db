/*
 * Holds one player's axis and key bindings as two lists and builds the default bindings for player
 * one or two. Each InputAxis pairs a positive and a negative KeyCode with a display name, and each
 * InputKey binds one KeyCode to an action. InputController refreshes and queries these lists every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ControllerConfig : ISavable
{
    public List<InputAxis> _axisConfigs;
    public List<InputKey> _keyConfigs;

    /// <summary>
    /// Starts both lists empty so a config built here can be iterated without null checks; the
    /// object initializers in GetDefaultConfig then replace both lists.
    /// </summary>
    public ControllerConfig()
    {
        _axisConfigs = new List<InputAxis>();
        _keyConfigs = new List<InputKey>();
    }

    /// <summary>
    /// Returns a new config on each call, so a caller may edit it without touching other players.
    /// Player one uses the left side of the keyboard and player two the arrows and right-hand keys,
    /// while both bind Antigravity to F1. Any other value, PlayerIndex.Any included, throws
    /// InvalidOperationException.
    /// </summary>
    public static ControllerConfig GetDefaultConfig(PlayerIndex playerIndex)
    {
        switch (playerIndex)
        {
            case PlayerIndex.One:
            {
                return new ControllerConfig()
                {
                    _axisConfigs = new List<InputAxis>()
                    {
                        new InputAxis(InputAxisType.X, KeyCode.D, KeyCode.A, "Move Horizontal"),
                        new InputAxis(InputAxisType.Y, KeyCode.W, KeyCode.S, "Move Vertical"),
                    },
                    _keyConfigs = new List<InputKey>()
                    {
                        new InputKey(InputKeyType.Confirm, KeyCode.LeftShift, "Confirm"),
                        new InputKey(InputKeyType.Cancel, KeyCode.Escape, "Cancel"),
                        new InputKey(InputKeyType.Pause, KeyCode.Space, "Pause"),
                        new InputKey(InputKeyType.Reset, KeyCode.Tab, "Reset"),
                        new InputKey(InputKeyType.Camera, KeyCode.LeftControl, "Camera"),
                        new InputKey(InputKeyType.Antigravity, KeyCode.F1, "Antigravity"),
                    },
                };
            }

            case PlayerIndex.Two:
            {
                return new ControllerConfig()
                {
                    _axisConfigs = new List<InputAxis>()
                    {
                        new InputAxis(InputAxisType.X, KeyCode.RightArrow, KeyCode.LeftArrow, "Move Horizontal"),
                        new InputAxis(InputAxisType.Y, KeyCode.UpArrow, KeyCode.DownArrow, "Move Vertical"),
                    },
                    _keyConfigs = new List<InputKey>()
                    {
                        new InputKey(InputKeyType.Confirm, KeyCode.RightShift, "Confirm"),
                        new InputKey(InputKeyType.Cancel, KeyCode.Backspace, "Cancel"),
                        new InputKey(InputKeyType.Pause, KeyCode.Return, "Pause"),
                        new InputKey(InputKeyType.Reset, KeyCode.Delete, "Reset"),
                        new InputKey(InputKeyType.Camera, KeyCode.RightControl, "Camera"),
                        new InputKey(InputKeyType.Antigravity, KeyCode.F1, "Antigravity"),
                    },
                };
            }

            default: throw new System.InvalidOperationException("Invalid PlayerIndex");
        }
    }
}
