using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Plays inventory sounds for items: picking up, dropping, equipping, unequipping and using.
	/// An item's sound for an action is the one registered for its item data, or else the default
	/// of the action. Items that have their own sound bank keep it loaded while any of them exists.
	/// </summary>
	public class ItemAudioManager : SingletonBehavior<ItemAudioManager>
	{
		[Serializable]
		public class ItemAudioEvent
		{
			public string ItemName = string.Empty;
			public InventoryActionType ActionType = InventoryActionType.Use;
			public string AudioEvent = string.Empty;
			public string SoundBank = string.Empty;
		}

		/// <summary>
		/// The default sound of each action, indexed by InventoryActionType.
		/// </summary>
		public string[] DefaultAudioEvents = new string[0];

		public ItemAudioEvent[] ItemAudioEvents = new ItemAudioEvent[0];

		public void LoadData(Item item)
		{
			foreach (string bank in GetSoundBanks(item))
			{
				SingletonBehavior<GlobalAudioManager>.Instance.LoadBank(bank, true);
			}
		}

		public void UnloadData(Item item)
		{
			foreach (string bank in GetSoundBanks(item))
			{
				SingletonBehavior<GlobalAudioManager>.Instance.UnloadBank(bank);
			}
		}

		/// <summary>
		/// Plays the item's sound for the action as an interface sound (on no object).
		/// </summary>
		public void Play(Item item, InventoryActionType actionType)
		{
			string audioEvent = GetAudioEvent(item, actionType);
			if (!string.IsNullOrEmpty(audioEvent))
			{
				SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(audioEvent);
			}
		}

		public string GetAudioEvent(Item item, InventoryActionType actionType)
		{
			if (item != null && item.ItemData != null)
			{
				foreach (ItemAudioEvent entry in ItemAudioEvents)
				{
					if (entry != null && entry.ActionType == actionType && entry.ItemName == item.ItemData.DebugName && !string.IsNullOrEmpty(entry.AudioEvent))
					{
						return entry.AudioEvent;
					}
				}
			}
			int index = (int)actionType;
			return index < DefaultAudioEvents.Length ? DefaultAudioEvents[index] : null;
		}

		private IEnumerable<string> GetSoundBanks(Item item)
		{
			if (item == null || item.ItemData == null || SingletonBehavior<GlobalAudioManager>.Instance == null)
			{
				yield break;
			}
			HashSet<string> banks = new HashSet<string>();
			foreach (ItemAudioEvent entry in ItemAudioEvents)
			{
				if (entry != null && entry.ItemName == item.ItemData.DebugName && !string.IsNullOrEmpty(entry.SoundBank) && banks.Add(entry.SoundBank))
				{
					yield return entry.SoundBank;
				}
			}
		}
	}
}
