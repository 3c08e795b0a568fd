using System;
using System.IO;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An item that can sit in an inventory. Equippables, consumables, ship parts and crew build
	/// on it and add their own components.
	/// </summary>
	public class ItemGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "b051b1a5-b45c-45ef-8db3-1eb49e8361d0";
		public const string BundleName = "items";

		private static ItemGameData s_empty;

		public static ItemGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ItemComponent ItemComponent { get; private set; }

		public int DisplayName { get { return ItemComponent.DisplayName; } }
		public string GetDisplayName() { return ItemComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return ItemComponent.GetDisplayName(gender); }
		public int DescriptionText { get { return ItemComponent.DescriptionText; } }
		public string GetDescriptionText() { return ItemComponent.GetDescriptionText(); }
		public string GetDescriptionText(Gender gender) { return ItemComponent.GetDescriptionText(gender); }
		public string IconTextureSmall { get { return ItemComponent.IconTextureSmall; } }
		public string IconTextureLarge { get { return ItemComponent.IconTextureLarge; } }
		public ItemType ItemType { get { return ItemComponent.ItemType; } }
		public ItemFilter FilterType { get { return ItemComponent.FilterType; } }
		public int MaxStackSize { get { return ItemComponent.MaxStackSize; } }
		public bool IsCurrency { get { return ItemComponent.IsCurrency; } }
		public bool IsQuestItem { get { return ItemComponent.IsQuestItem; } }
		public bool IsAdventuringItem { get { return ItemComponent.IsAdventuringItem; } }
		public bool IsPlaceholder { get { return ItemComponent.IsPlaceholder; } }
		public bool CanSellForFullValue { get { return ItemComponent.CanSellForFullValue; } }
		public bool CanBePickpocketed { get { return ItemComponent.CanBePickpocketed; } }

		public bool IsOfType(ItemType itemType)
		{
			return ItemComponent.ItemType == itemType;
		}

		/// <summary>
		/// Value of one item of the stack, in copper.
		/// </summary>
		public virtual int GetValue()
		{
			return ItemComponent.Value;
		}

		public string GetName()
		{
			return GetName(Gender.Neuter);
		}

		public virtual string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// Null when the item has no large icon.
		/// </summary>
		public virtual Texture2D GetLargeIcon()
		{
			if (string.IsNullOrEmpty(IconTextureLarge))
			{
				return null;
			}
			return ResourceManager.LoadAsset(IconTextureLarge, AssetBundleHint.Items, false) as Texture2D;
		}

		public virtual FormattableTarget GetSelfTarget()
		{
			return StatBlockUtils.TARGET_SELF;
		}

		public string GetStatBlockHelper(Item item, GameObject owner)
		{
			return GetStatBlockHelper(item, owner, StatusEffectFormatMode.InspectWindow, false);
		}

		/// <summary>
		/// A plain item has no stats of its own: its value and description are shown by the item.
		/// Weapons (their attack) and consumables (their ability) override this; other equippables
		/// show none.
		/// </summary>
		public virtual string GetStatBlockHelper(Item item, GameObject owner, StatusEffectFormatMode mode, bool advancedMode)
		{
			return string.Empty;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ItemComponent = GetComponent(typeof(ItemComponent)) as ItemComponent;
			if (ItemComponent == null)
			{
				ItemComponent = Game.GameData.ItemComponent.Empty;
			}
		}
	}
}
