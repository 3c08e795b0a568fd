/*
 * Resolves a stored ID to an ItemGameData lazily: the Data getter calls AssignReference on first
 * use, which looks the ID up through ResourceManager and caches the result in m_data. When the
 * lookup finds nothing or finds an object of another type, ItemGameData.Empty is cached instead,
 * so every pass-through property reads its ItemComponent from a non-null object. GetDataTypes
 * reports the one accepted type ID, and GetGameDataObject hands the base class the resolved object
 * through Data.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a ItemGameData that resolves on first use and falls back to ItemGameData.Empty.
	/// </summary>
	[Serializable]
	public class ItemGameDataReference : GameDataReference
	{
		/// <summary>
		/// One array shared by every instance; GetDataTypes returns this same array on each call.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(ItemGameData.DataTypeID) };

		private ItemGameData m_data;

		public ItemGameDataReference()
		{
		}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as ItemGameData;
			if (m_data == null)
			{
				m_data = ItemGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public ItemGameData Data
		{
			get
			{
				// m_data is null only before AssignReference has run; afterwards it holds either
				// the lookup result or Empty, so the lookup runs once per instance unless
				// AssignReference is called again.
				if (m_data != null)
				{
					return m_data;
				}

				AssignReference();

				return m_data;
			}
		}

		public ItemComponent ItemComponent
		{
			get
			{
				return Data.ItemComponent;
			}
		}

		public string IconTextureSmall { get { return ItemComponent.IconTextureSmall; } }
		public string IconTextureLarge { get { return ItemComponent.IconTextureLarge; } }
		public ItemType ItemType { get { return ItemComponent.ItemType; } }
		public ItemFilter FilterType { get { return ItemComponent.FilterType; } }
		public int Value { get { return ItemComponent.Value; } }
		public int MaxStackSize { get { return ItemComponent.MaxStackSize; } }
		public bool IsCurrency { get { return ItemComponent.IsCurrency; } }
		public bool IsQuestItem { get { return ItemComponent.IsQuestItem; } }
		public bool IsAdventuringItem { get { return ItemComponent.IsAdventuringItem; } }
		public bool IsPlaceholder { get { return ItemComponent.IsPlaceholder; } }
		public bool CanSellForFullValue { get { return ItemComponent.CanSellForFullValue; } }
		public bool CanBePickpocketed { get { return ItemComponent.CanBePickpocketed; } }
		public int DisplayName { get { return ItemComponent.DisplayName; } }
		public int DescriptionText { get { return ItemComponent.DescriptionText; } }
	}
}
