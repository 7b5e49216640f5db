/*
 * A single bindable action that counts as down when either its keyboard key or its Rewired button
 * is held, tracked as an edge-detected state.
 */
using System;
using Rewired;
using UnityEngine;

[Serializable]
public class InputKey
{
	public InputKey()
	{
	}

	public InputKey(InputKeyType type, KeyCode keyCode, string action)
	{
		this._type = type;
		this._keyCode = keyCode;
		this._action = action;
	}

	/// <summary>
	/// Uses the same Pressed, Held, Released and Idle progression as InputAxis. It must run once
	/// per frame for Pressed and Released to last exactly one frame.
	/// </summary>
	public void UpdateState(Rewired.Player player)
	{
		bool button = player.GetButton(this._action);
		bool key = UnityEngine.Input.GetKey(this._keyCode);
		if (key || button)
		{
			if (this._state == InputKeyState.Released || this._state == InputKeyState.Idle)
			{
				this._state = InputKeyState.Pressed;
			}
			else
			{
				this._state = InputKeyState.Held;
			}
		}
		else if (this._state == InputKeyState.Pressed || this._state == InputKeyState.Held)
		{
			this._state = InputKeyState.Released;
		}
		else
		{
			this._state = InputKeyState.Idle;
		}
	}

	public InputKeyState GetState()
	{
		return this._state;
	}

	public InputKeyType _type;

	public KeyCode _keyCode;

	public string _action;

	[NonSerialized]
	private InputKeyState _state;
}
