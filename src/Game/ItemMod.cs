using System;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// An enchantment attached to an equippable, made from item mod data.
	/// </summary>
	[Serializable]
	public class ItemMod : IGameDataInstance
	{
		public ItemModGameData ItemModData { get; set; }

		public GameDataObject GetGameData()
		{
			return ItemModData;
		}

		/// <summary>
		/// Quality mods set the item's quality tier rather than add an effect.
		/// </summary>
		public bool IsQualityMod
		{
			get { return ItemModManager.IsModQualityMod(ItemModData); }
		}

		public string GetName()
		{
			return ItemModData.GetDisplayName();
		}

		/// <summary>
		/// The text describing what the mod does.
		/// </summary>
		public string GetEffects(StatusEffectFormatMode mode)
		{
			return ItemModData.GetDescription();
		}
	}
}
