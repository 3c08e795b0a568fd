/*
 * Wraps an ItemModComponent and exposes its fields and string lookups as properties, so callers
 * read an enchantment through this object. In this class ItemModComponent is set only in
 * AssignComponentLinks, so that must run before the pass-throughs are used. Empty is a shared
 * instance built once on first access.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An enchantment that can be put on an item.
	/// </summary>
	public class ItemModGameData : GameDataObject, IDisplayName
	{
		private static ItemModGameData s_empty;

		public static ItemModGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemModGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ItemModComponent ItemModComponent { get; private set; }

		public EnchantCategory EnchantCategory { get { return ItemModComponent.EnchantCategory; } }
		public int Cost { get { return ItemModComponent.Cost; } }
		public int DisplayName { get { return ItemModComponent.DisplayName; } }
		public string GetDisplayName() { return ItemModComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return ItemModComponent.GetDisplayName(gender); }
		public int Description { get { return ItemModComponent.Description; } }
		public string GetDescription() { return ItemModComponent.GetDescription(); }

		/// <summary>
		/// Returns the same text as GetDisplayName(gender).
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ItemModComponent = GetComponent(typeof(ItemModComponent)) as ItemModComponent;
			if (ItemModComponent == null)
			{
				ItemModComponent = Game.GameData.ItemModComponent.Empty;
			}
		}
	}
}
