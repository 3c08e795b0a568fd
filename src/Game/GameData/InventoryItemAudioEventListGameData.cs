/*
 * Joins two components: the item's inventory sound entries and the sound bank name. Both are
 * looked up in AssignComponentLinks, which must run before ItemAudioEventList or SoundBank is
 * read, since until then the component properties are null.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Inventory sounds per item.
	/// </summary>
	public class InventoryItemAudioEventListGameData : GameDataObject
	{
		private static InventoryItemAudioEventListGameData s_empty;

		public static InventoryItemAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InventoryItemAudioEventListGameData();
					// Lazily created once and returned on every later read.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public InventoryItemAudioEventListComponent InventoryItemAudioEventListComponent { get; private set; }
		public AudioEventListComponent AudioEventListComponent { get; private set; }

		public InventoryAudioItem[] ItemAudioEventList { get { return InventoryItemAudioEventListComponent.ItemAudioEventList; } }
		public string SoundBank { get { return AudioEventListComponent.SoundBank; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			InventoryItemAudioEventListComponent = GetComponent(typeof(InventoryItemAudioEventListComponent)) as InventoryItemAudioEventListComponent;
			if (InventoryItemAudioEventListComponent == null)
			{
				InventoryItemAudioEventListComponent = Game.GameData.InventoryItemAudioEventListComponent.Empty;
			}

			// Each component is resolved on its own, so a record may hold one real component and
			// the other's Empty.
			AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
			if (AudioEventListComponent == null)
			{
				AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
			}
		}
	}
}
