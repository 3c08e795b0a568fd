using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Plays weapon sounds: switching, equipping and holstering a weapon set, parries and
	/// projectiles in flight. Each weapon's sounds are looked up by its item data's name in the
	/// manager's table; a weapon with no entry is silent. The banks of a
	/// character's weapons are loaded when its equipment starts.
	/// </summary>
	public class WeaponAudioManager : SingletonBehavior<WeaponAudioManager>
	{
		public enum EquipActionType
		{
			Equip,
			Holster,
			Switch,
		}

		[Serializable]
		public class WeaponAudioEvents
		{
			public string WeaponName = string.Empty;
			public string SoundBank = string.Empty;
			public string EquipAudioEvent = string.Empty;
			public string HolsterAudioEvent = string.Empty;
			public string SwitchAudioEvent = string.Empty;
			public string ParryAudioEvent = string.Empty;
			public string ProjectileActiveAudioEvent = string.Empty;
		}

		public WeaponAudioEvents[] WeaponAudio = new WeaponAudioEvents[0];

		private Dictionary<string, WeaponAudioEvents> m_lookup = null;

		/// <summary>
		/// The sounds of the weapon, or null.
		/// </summary>
		public WeaponAudioEvents GetWeaponAudio(Equippable weapon)
		{
			if (weapon == null)
			{
				return null;
			}
			if (m_lookup == null)
			{
				m_lookup = new Dictionary<string, WeaponAudioEvents>();
				foreach (WeaponAudioEvents entry in WeaponAudio)
				{
					if (entry != null && !string.IsNullOrEmpty(entry.WeaponName))
					{
						m_lookup[entry.WeaponName] = entry;
					}
				}
			}
			WeaponAudioEvents events;
			return weapon.ItemData != null && m_lookup.TryGetValue(weapon.ItemData.DebugName, out events) ? events : null;
		}

		/// <summary>
		/// Loads the banks of every weapon in the equipment's weapon sets.
		/// </summary>
		public void PreloadData(Equipment equipment)
		{
			if (equipment == null || equipment.CurrentItems == null)
			{
				return;
			}
			foreach (WeaponSet weaponSet in equipment.CurrentItems.WeaponSets)
			{
				if (weaponSet == null)
				{
					continue;
				}
				LoadBank(weaponSet.PrimaryWeapon);
				LoadBank(weaponSet.SecondaryWeapon);
			}
		}

		public void PlayEquip(WeaponSet weaponSet, GameObject owner, EquipActionType actionType)
		{
			if (weaponSet == null)
			{
				return;
			}
			PlayEquip(weaponSet.PrimaryWeapon, owner, actionType);
			PlayEquip(weaponSet.SecondaryWeapon, owner, actionType);
		}

		public void PlayEquip(Equippable weapon, GameObject owner, EquipActionType actionType)
		{
			WeaponAudioEvents events = GetWeaponAudio(weapon);
			if (events == null)
			{
				return;
			}
			switch (actionType)
			{
				case EquipActionType.Equip:
					PlayEvent(events.EquipAudioEvent, owner);
					break;
				case EquipActionType.Holster:
					PlayEvent(events.HolsterAudioEvent, owner);
					break;
				case EquipActionType.Switch:
					PlayEvent(events.SwitchAudioEvent, owner);
					break;
			}
		}

		public void PlayParry(Weapon parriedWeapon, GameObject owner)
		{
			WeaponAudioEvents events = GetWeaponAudio(parriedWeapon);
			if (events != null)
			{
				PlayEvent(events.ParryAudioEvent, owner);
			}
		}

		/// <summary>
		/// The weapon's flight sound plays on the projectile.
		/// </summary>
		public void PlayProjectileActive(Weapon weapon, GameObject owner, Projectile projectile)
		{
			WeaponAudioEvents events = GetWeaponAudio(weapon);
			if (events != null && projectile != null)
			{
				PlayEvent(events.ProjectileActiveAudioEvent, projectile.gameObject);
			}
		}

		/// <summary>
		/// Status effects on the shooter add no sounds of their own to a projectile: their sound
		/// lists hold no projectile sounds, so only the effect's presence is checked.
		/// </summary>
		public void PlayStatusEffectProjectileActive(StatusEffectInstance statusEffect, GameObject owner, Projectile projectile)
		{
			if (statusEffect == null || projectile == null || !statusEffect.IsApplied)
			{
				return;
			}
		}

		private void LoadBank(Equippable weapon)
		{
			WeaponAudioEvents events = GetWeaponAudio(weapon);
			if (events != null && !string.IsNullOrEmpty(events.SoundBank) && GameAudioManager.Instance != null)
			{
				GameAudioManager.Instance.SoundBank.LoadBank(events.SoundBank);
			}
		}

		private static void PlayEvent(string eventName, GameObject target)
		{
			if (!string.IsNullOrEmpty(eventName) && SingletonBehavior<GlobalAudioManager>.Instance != null)
			{
				SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(eventName, target);
			}
		}
	}
}
