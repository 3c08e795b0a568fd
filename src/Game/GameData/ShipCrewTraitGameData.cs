/*
 * A crew trait rank as a game data record. Each value forwards to the ShipCrewTraitComponent that
 * AssignComponentLinks attaches, with the shared empty component as the fallback. Crew members
 * reach traits by ID through ShipCrewJobTraitStructure. GetRankByIndex finds a loaded trait by its
 * Rank, and GetSpriteIcon turns the icon path into a key in the game system icon atlas.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One rank of crew skill and the bonuses it gives each ship job.
	/// </summary>
	public class ShipCrewTraitGameData : GameDataObject, IDisplayName, IIcon
	{
		public const string DataTypeID = "3b9bcda2-5535-4918-bb88-2f347c03f2f7";
		public const string BundleName = "ships";

		private static ShipCrewTraitGameData s_empty;

		public static ShipCrewTraitGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewTraitGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipCrewTraitComponent ShipCrewTraitComponent { get; private set; }

		public int Rank { get { return ShipCrewTraitComponent.Rank; } }
		public float CrewAttributeMultiplier { get { return ShipCrewTraitComponent.CrewAttributeMultiplier; } }
		public int CaptainAdvantageBonus { get { return ShipCrewTraitComponent.CaptainAdvantageBonus; } }
		public int CaptainActions { get { return ShipCrewTraitComponent.CaptainActions; } }
		public float SurgeonHealAmount { get { return ShipCrewTraitComponent.SurgeonHealAmount; } }
		public float SurgeonRecoveryRateMultiplier { get { return ShipCrewTraitComponent.SurgeonRecoveryRateMultiplier; } }
		public float CannoneerEventChance { get { return ShipCrewTraitComponent.CannoneerEventChance; } }
		public float BoatswainEventRateMultiplier { get { return ShipCrewTraitComponent.BoatswainEventRateMultiplier; } }
		public float CookFoodConsumedMultiplier { get { return ShipCrewTraitComponent.CookFoodConsumedMultiplier; } }
		public float NavigatorTravelSpeedMult { get { return ShipCrewTraitComponent.NavigatorTravelSpeedMult; } }
		public string Icon { get { return ShipCrewTraitComponent.Icon; } }
		public string CaptainIcon { get { return ShipCrewTraitComponent.CaptainIcon; } }
		public int TraitName { get { return ShipCrewTraitComponent.TraitName; } }
		public string GetTraitName() { return ShipCrewTraitComponent.GetTraitName(); }
		public string GetTraitName(Gender gender) { return ShipCrewTraitComponent.GetTraitName(gender); }

		/// <summary>
		/// Serves IDisplayName with the trait's name for that gender.
		/// </summary>
		public string GetName(Gender gender) { return GetTraitName(gender); }
		/// <summary>
		/// Only the file name without folder or extension becomes the sprite name; for example,
		/// "ui/icons/trait_2.png" yields "trait_2".
		/// </summary>
		public SpriteKey GetSpriteIcon() { return new SpriteKey(UI.UIAtlasManager.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon)); }

		/// <summary>
		/// The loaded trait of the given rank, or Empty when no trait has that rank.
		/// </summary>
		public static ShipCrewTraitGameData GetRankByIndex(int rank)
		{
			// Each call fills a new list with every loaded trait and scans it, so the cost grows
			// with the number of traits. The first trait whose Rank matches wins: with two rank-2
			// traits, the one listed first by the resource manager is returned.
			List<ShipCrewTraitGameData> all = new List<ShipCrewTraitGameData>();
			ResourceManager.GetGameDataObjects(all);
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].Rank == rank)
				{
					return all[i];
				}
			}
			return Empty;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as-cast gives null for a missing component or one of another type, and both
			// cases take the fallback below.
			ShipCrewTraitComponent = GetComponent(typeof(ShipCrewTraitComponent)) as ShipCrewTraitComponent;
			if (ShipCrewTraitComponent == null)
			{
				ShipCrewTraitComponent = Game.GameData.ShipCrewTraitComponent.Empty;
			}
		}
	}
}
