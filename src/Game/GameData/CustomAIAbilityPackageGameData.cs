using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The gamedata object for CustomAIAbilityPackage.
	/// </summary>
	public class CustomAIAbilityPackageGameData : GameDataObject
	{
		public const string DataTypeID = "ef3a45a9-1dbe-4c75-8dc0-1f96e08cc08d";
		public const string BundleName = "ai";

		public CustomAIAbilityPackageComponent CustomAIAbilityPackageComponent { get; private set; }

		private static CustomAIAbilityPackageGameData s_empty;


		/// <summary>
		/// A shared empty object is built on first use and returned every time after.
		/// </summary>
		public static CustomAIAbilityPackageGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CustomAIAbilityPackageGameData();
					s_empty.InitEmptyGameDataObject();
				}

				return s_empty;
			}
		}

		public List<Game.GameData.GenericAbilityGameData> Abilities
		{
			/// @brief Gets the abilities.
			/// @return Abilities
			get { return CustomAIAbilityPackageComponent.Abilities; }
		}

		public Game.GameData.GenericAbilityGameData BaseAbilityReference
		{
			/// @brief Gets the Reference to the Base Ability.
			/// @return Base Ability reference.
			get { return CustomAIAbilityPackageComponent.BaseAbilityReference; }
		}

		public Guid BaseAbilityReferenceID
		{
			/// @brief Gets the Derivative Ability of the Base Ability.
			/// @return Guid of the Derivative Ability.
			get { return CustomAIAbilityPackageComponent.BaseAbilityReferenceID; }
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			CustomAIAbilityPackageComponent = GetComponent(typeof(CustomAIAbilityPackageComponent)) as CustomAIAbilityPackageComponent;
			// A missing component falls back to the empty component, so the property getters never
			// see a null component.
			if (CustomAIAbilityPackageComponent == null)
			{
				CustomAIAbilityPackageComponent = Game.GameData.CustomAIAbilityPackageComponent.Empty;
			}
      	}
	}
} // namespace Game.GameData
