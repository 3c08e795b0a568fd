using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's input layer. The key and mouse events of a frame are fed in with KeyPressed and
	/// KeyReleased before the frame's updates; during the frame the game asks
	/// for keys and for its mapped controls (GameState.Controls), and a caller that acts on an
	/// event can mark it handled so that later callers in the frame do not act on it again. The
	/// events are cleared at the end of the frame; held keys stay held until released.
	/// </summary>
	public class GameInput : SingletonBehavior<GameInput>
	{
		/// <summary>
		/// Seconds a key is held before it starts to repeat, and seconds between repeats.
		/// </summary>
		public const float RepeatDelay = 0.5f;
		public const float RepeatInterval = 0.1f;

		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_handled = new HashSet<KeyCode>();
		private static readonly Dictionary<KeyCode, float> s_heldSince = new Dictionary<KeyCode, float>();
		private static readonly Dictionary<KeyCode, float> s_nextRepeat = new Dictionary<KeyCode, float>();
		private static int s_numberPressed = -1;
		private static KeyControl s_lastKeyUp = new KeyControl();

		public static Vector3 MousePosition { get; private set; }

		/// <summary>
		/// The number key (0-9) pressed this frame, or -1.
		/// </summary>
		public static int NumberPressed
		{
			get { return s_numberPressed; }
		}

		/// <summary>
		/// The last key released this frame with the modifiers held with it; KeyCode.None when none.
		/// </summary>
		public KeyControl LastKeyUp
		{
			get { return s_lastKeyUp; }
		}

		#region Feeding events

		public static void KeyPressed(KeyCode key)
		{
			if (s_held.Add(key))
			{
				s_down.Add(key);
				s_heldSince[key] = Time.unscaledTime;
				s_nextRepeat[key] = Time.unscaledTime + RepeatDelay;
				if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
				{
					s_numberPressed = key - KeyCode.Alpha0;
				}
			}
		}

		public static void KeyReleased(KeyCode key)
		{
			if (s_held.Remove(key))
			{
				s_up.Add(key);
				s_heldSince.Remove(key);
				s_nextRepeat.Remove(key);
				if (!MappedInput.IsModifierKey(key))
				{
					KeyControl control = new KeyControl(key);
					foreach (KeyCode held in s_held)
					{
						if (MappedInput.IsModifierKey(held))
						{
							control.AddModifier(held);
						}
					}
					s_lastKeyUp = control;
				}
			}
		}

		/// <summary>
		/// Forgets the frame's events (called at the end of each frame).
		/// </summary>
		public static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			s_handled.Clear();
			s_numberPressed = -1;
			s_lastKeyUp = new KeyControl();
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			EndFrame();
		}

		#endregion

		#region Keys

		public static bool GetKey(KeyCode key)
		{
			return s_held.Contains(key) && !s_handled.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_down.Contains(key) && !s_handled.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_up.Contains(key) && !s_handled.Contains(key);
		}

		public static bool GetShiftkey()
		{
			return s_held.Contains(KeyCode.LeftShift) || s_held.Contains(KeyCode.RightShift);
		}

		private static bool GetKeyDownWithRepeat(KeyCode key)
		{
			if (GetKeyDown(key))
			{
				return true;
			}
			float next;
			if (GetKey(key) && s_nextRepeat.TryGetValue(key, out next) && Time.unscaledTime >= next)
			{
				s_nextRepeat[key] = Time.unscaledTime + RepeatInterval;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The key's modifiers are held.
		/// </summary>
		private static bool ModifiersHeld(KeyControl control)
		{
			for (int i = 0; i < control.Modifiers.Count; i++)
			{
				if (!s_held.Contains(control.Modifiers[i]))
				{
					return false;
				}
			}
			return true;
		}

		public static void HandleKey(KeyCode key)
		{
			s_handled.Add(key);
		}

		/// <summary>
		/// Marks every key event of this frame handled.
		/// </summary>
		public static void HandleAllKeys()
		{
			foreach (KeyCode key in s_down)
			{
				s_handled.Add(key);
			}
			foreach (KeyCode key in s_up)
			{
				s_handled.Add(key);
			}
			s_numberPressed = -1;
		}

		/// <summary>
		/// Marks every mouse button event of this frame handled.
		/// </summary>
		public static void HandleAllClicks()
		{
			for (KeyCode button = KeyCode.Mouse0; button <= KeyCode.Mouse6; button++)
			{
				s_handled.Add(button);
			}
		}

		public static void HandleNumberPressed()
		{
			if (s_numberPressed >= 0)
			{
				s_handled.Add(KeyCode.Alpha0 + s_numberPressed);
			}
			s_numberPressed = -1;
		}

		#endregion

		#region Mapped controls

		private static KeyControl GetBinding(MappedControl control)
		{
			return GameState.Controls != null ? GameState.Controls.GetControl(control) : null;
		}

		public static bool GetControl(MappedControl control)
		{
			KeyControl binding = GetBinding(control);
			return binding != null && GetKey(binding.KeyCode) && ModifiersHeld(binding);
		}

		public static bool GetControlDown(MappedControl control)
		{
			return GetControlDown(control, false);
		}

		public static bool GetControlDown(MappedControl control, bool handle)
		{
			KeyControl binding = GetBinding(control);
			bool result = binding != null && GetKeyDown(binding.KeyCode) && ModifiersHeld(binding);
			if (result && handle)
			{
				HandleKey(binding.KeyCode);
			}
			return result;
		}

		public static bool GetControlUp(MappedControl control)
		{
			return GetControlUp(control, false);
		}

		public static bool GetControlUp(MappedControl control, bool handle)
		{
			KeyControl binding = GetBinding(control);
			bool result = binding != null && GetKeyUp(binding.KeyCode) && ModifiersHeld(binding);
			if (result && handle)
			{
				HandleKey(binding.KeyCode);
			}
			return result;
		}

		public static bool GetControlDownWithRepeat(MappedControl control)
		{
			KeyControl binding = GetBinding(control);
			return binding != null && ModifiersHeld(binding) && GetKeyDownWithRepeat(binding.KeyCode);
		}

		#endregion
	}
}
