using System;
using System.Collections.Generic;
using Onyx;

namespace Game
{
	/// <summary>
	/// The hotkeys the player bound to a character's abilities: each key control casts one ability
	/// (kept by the ability's unique ID), and binding a key again moves it to the new ability.
	/// </summary>
	public class CharacterHotkeyBindings : OnyxBehavior
	{
		public Dictionary<KeyControl, Guid> AbilityHotkeys = new Dictionary<KeyControl, Guid>();

		public bool IsKeyBoundTo(KeyControl hotkey, GenericAbility ability)
		{
			Guid id;
			return ability != null && AbilityHotkeys.TryGetValue(hotkey, out id) && id == ability.GetUniqueID();
		}

		public void BindHotkey(KeyControl hotkey, GenericAbility ability)
		{
			if (ability != null && hotkey != null)
			{
				AbilityHotkeys[new KeyControl(hotkey)] = ability.GetUniqueID();
			}
		}

		public void UnbindHotkey(KeyControl hotkey, GenericAbility ability)
		{
			if (IsKeyBoundTo(hotkey, ability))
			{
				AbilityHotkeys.Remove(hotkey);
			}
		}

		/// <summary>
		/// The key bound to the ability; an empty key control when none is.
		/// </summary>
		public KeyControl GetHotkeyFor(GenericAbility ability)
		{
			if (ability != null)
			{
				Guid id = ability.GetUniqueID();
				foreach (KeyValuePair<KeyControl, Guid> binding in AbilityHotkeys)
				{
					if (binding.Value == id)
					{
						return binding.Key;
					}
				}
			}
			return new KeyControl();
		}
	}
}
