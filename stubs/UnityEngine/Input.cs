// Stand-in for UnityEngine.Input and KeyCode: keys that the host side presses and releases, read per frame.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Keyboard keys below 320 (F1 to F15 are 282 to 296), mouse and joystick buttons above.</summary>
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
		LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public class Input {
		private static readonly HashSet<KeyCode> _hostHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

		/// <summary>Every key reads as up until it is pressed again.</summary>
		public static void ResetInputAxes() {
			_held.Clear();
			_down.Clear();
			_up.Clear();
			_hostHeld.Clear();
		}

		/// <summary>Host side: the key goes down on the next frame and stays held until released.</summary>
		public static void HostPress(KeyCode key) { _hostHeld.Add(key); }
		public static void HostRelease(KeyCode key) { _hostHeld.Remove(key); }

		internal static void BeginFrame() {
			_down.Clear();
			_up.Clear();
			foreach (KeyCode key in _hostHeld) {
				if (!_held.Contains(key)) _down.Add(key);
			}
			foreach (KeyCode key in _held) {
				if (!_hostHeld.Contains(key)) _up.Add(key);
			}
			_held.Clear();
			_held.UnionWith(_hostHeld);
		}

		internal static void Reset() {
			ResetInputAxes();
		}
	}
}
