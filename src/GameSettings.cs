/*
 * Holds per-player controller configs, the nested audio-visual settings, the language and the skin
 * choices. UpdateData repairs the two controller configs after a load, in a fixed order: it first
 * replaces a config that has an empty action, then adds a missing Antigravity key, then moves
 * Confirm off a key shared with Pause, and last resets the config to defaults if any key code is
 * still duplicated.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameSettings : ISavable
{
	public GameSettings()
	{
	}

	public void UpdateData()
	{
		// The defaults are built once per call. The same instance may be assigned to a player's
		// config and then changed by later steps.
		ControllerConfig p1DefaultConfig = ControllerConfig.GetDefaultConfig(PlayerIndex.One);
		ControllerConfig p2DefaultConfig = ControllerConfig.GetDefaultConfig(PlayerIndex.Two);
		// A single axis or key with a null or empty action replaces that player's whole config
		// with the defaults.
		if (this._p1Config._axisConfigs.Any((InputAxis o) => string.IsNullOrEmpty(o._action)) || this._p1Config._keyConfigs.Any((InputKey o) => string.IsNullOrEmpty(o._action)))
		{
			this._p1Config = p1DefaultConfig;
		}
		if (this._p2Config._axisConfigs.Any((InputAxis o) => string.IsNullOrEmpty(o._action)) || this._p2Config._keyConfigs.Any((InputKey o) => string.IsNullOrEmpty(o._action)))
		{
			this._p2Config = p2DefaultConfig;
		}
		if (!this._p1Config._keyConfigs.Any((InputKey o) => o._type == InputKeyType.Antigravity))
		{
			// Adds the default config's Antigravity entry, the same InputKey object, to a config
			// that lacks one.
			this._p1Config._keyConfigs.Add(p1DefaultConfig._keyConfigs.FirstOrDefault((InputKey o) => o._type == InputKeyType.Antigravity));
		}
		if (!this._p2Config._keyConfigs.Any((InputKey o) => o._type == InputKeyType.Antigravity))
		{
			this._p2Config._keyConfigs.Add(p2DefaultConfig._keyConfigs.FirstOrDefault((InputKey o) => o._type == InputKeyType.Antigravity));
		}
		// First throws when no Confirm or Pause entry exists.
		InputKey p1ConfirmKey = this._p1Config._keyConfigs.First((InputKey o) => o._type == InputKeyType.Confirm);
		if (this._p1Config._keyConfigs.First((InputKey o) => o._type == InputKeyType.Pause)._keyCode == p1ConfirmKey._keyCode)
		{
			// When Pause and Confirm share a key, Confirm moves to LeftShift for player one, or
			// RightShift for player two. This runs before the duplicate check, so that clash alone
			// does not throw away the rest of the bindings.
			p1ConfirmKey._keyCode = KeyCode.LeftShift;
		}
		InputKey p2ConfirmKey = this._p2Config._keyConfigs.First((InputKey o) => o._type == InputKeyType.Confirm);
		if (this._p2Config._keyConfigs.First((InputKey o) => o._type == InputKeyType.Pause)._keyCode == p2ConfirmKey._keyCode)
		{
			p2ConfirmKey._keyCode = KeyCode.RightShift;
		}
		// Comparing the count of distinct key codes with the total catches any clash, for example
		// two actions bound to Space, or a Shift key from above that was already in use. Any clash
		// resets the whole config.
		if (this._p1Config._keyConfigs.Select((InputKey o) => o._keyCode).Distinct<KeyCode>().Count<KeyCode>() != this._p1Config._keyConfigs.Count)
		{
			this._p1Config = p1DefaultConfig;
		}
		if (this._p2Config._keyConfigs.Select((InputKey o) => o._keyCode).Distinct<KeyCode>().Count<KeyCode>() != this._p2Config._keyConfigs.Count)
		{
			this._p2Config = p2DefaultConfig;
		}
	}

	public ControllerConfig _p1Config = ControllerConfig.GetDefaultConfig(PlayerIndex.One);

	public ControllerConfig _p2Config = ControllerConfig.GetDefaultConfig(PlayerIndex.Two);

	public AudioVisualSettings _audioVisualSettings = new AudioVisualSettings();

	public Language _language;

	public int _p1PatternId;

	public int _p1ColorId;

	public int _p2PatternId;

	/// <summary>
	/// Player two's colour defaults to 8 while player one's defaults to 0.
	/// </summary>
	public int _p2ColorId = 8;
}
