/*
 * Combines a pair of keyboard keys and a Rewired gamepad axis into one clamped value. It then
 * turns each direction of that value into an edge-detected button state. Per frame, UpdateValue
 * must run before UpdateStates, because the states are read from the value UpdateValue just
 * stored. Only the binding fields are saved, and the runtime values are rebuilt each frame.
 */
using System;
using Rewired;
using UnityEngine;

[Serializable]
public class InputAxis
{
	public InputAxis()
	{
	}

	public InputAxis(InputAxisType type, KeyCode positiveKey, KeyCode negativeKey, string action)
	{
		this._type = type;
		this._positiveKey = positiveKey;
		this._negativeKey = negativeKey;
		this._action = action;
	}

	public void UpdateValue(Rewired.Player player)
	{
		bool positiveHeld = UnityEngine.Input.GetKey(this._positiveKey);
		bool negativeHeld = UnityEngine.Input.GetKey(this._negativeKey);
		if (negativeHeld && !positiveHeld)
		{
			// With Sensitivity at 1000, one frame at 60 fps moves the value by about 16.7, and the
			// clamp cuts that to 1, so the keyboard side jumps to full almost at once.
			this._keyboardValue -= Sensitivity * Time.unscaledDeltaTime;
		}
		if (positiveHeld && !negativeHeld)
		{
			this._keyboardValue += Sensitivity * Time.unscaledDeltaTime;
		}
		// When both keys or neither are held, the value moves back toward zero by Gravity*dt. It
		// snaps to 0 once it is within one step, so it never crosses past zero.
		if (!(positiveHeld ^ negativeHeld))
		{
			float d = Gravity * Time.unscaledDeltaTime;
			if (Mathf.Abs(this._keyboardValue) > d)
			{
				this._keyboardValue -= Mathf.Sign(this._keyboardValue) * d;
			}
			else
			{
				this._keyboardValue = 0f;
			}
		}
		this._keyboardValue = Mathf.Clamp(this._keyboardValue, -1f, 1f);
		this._gamepadValue = player.GetAxis(this._action);
		// For example, a keyboard value of 1 and a gamepad value of -0.4 sum to 0.6, while 1 and
		// 0.7 clamp to 1.
		this._axisValue = Mathf.Clamp(this._keyboardValue + this._gamepadValue, -1f, 1f);
	}

	/// <summary>
	/// Thresholds of ±0.5 let each direction act as a button. A value of 0.6 presses positive, and
	/// -0.6 presses negative.
	/// </summary>
	public void UpdateStates()
	{
		bool negativeHeld = this._axisValue < -0.5f;
		this._negativeState = this.GetUpdatedState(negativeHeld, this._negativeState);
		bool positiveHeld = this._axisValue > 0.5f;
		this._positiveState = this.GetUpdatedState(positiveHeld, this._positiveState);
	}

	/// <summary>
	/// Pressed and Released each last for one call. While held, the state goes from Idle or
	/// Released to Pressed and then Held; once let go, it goes from Pressed or Held to Released and
	/// then Idle.
	/// </summary>
	private InputKeyState GetUpdatedState(bool held, InputKeyState state)
	{
		InputKeyState result;
		if (held)
		{
			if (state == InputKeyState.Released || state == InputKeyState.Idle)
			{
				result = InputKeyState.Pressed;
			}
			else
			{
				result = InputKeyState.Held;
			}
		}
		else if (state == InputKeyState.Pressed || state == InputKeyState.Held)
		{
			result = InputKeyState.Released;
		}
		else
		{
			result = InputKeyState.Idle;
		}
		return result;
	}

	public float GetAxisValue()
	{
		return this._axisValue;
	}

	public float GetKeyboardAxisValue()
	{
		return this._keyboardValue;
	}

	public float GetGamepadAxisValue()
	{
		return this._gamepadValue;
	}

	public InputKeyState GetNegativeState()
	{
		return this._negativeState;
	}

	public InputKeyState GetPositiveState()
	{
		return this._positiveState;
	}

	public const float Sensitivity = 1000f;

	public const float Gravity = 1000f;

	public InputAxisType _type;

	public KeyCode _positiveKey;

	public KeyCode _negativeKey;

	public string _action;

	/// <summary>
	/// Runtime values that are left out of saves and start at zero, or Idle, after a load.
	/// </summary>
	[NonSerialized]
	private float _keyboardValue;

	[NonSerialized]
	private float _gamepadValue;

	[NonSerialized]
	private float _axisValue;

	[NonSerialized]
	private InputKeyState _negativeState;

	[NonSerialized]
	private InputKeyState _positiveState;
}
