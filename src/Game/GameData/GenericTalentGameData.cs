/*
 * Defines a talent whose effect is a list of ability mod groups. Apply attaches each group's mods
 * to any ability that is an instance of that group's target, and Remove detaches the same mods;
 * both pass the talent itself as the source. Display name, description and icon come from a
 * GenericTalentComponent bound by AssignComponentLinks, which falls back to the component's Empty
 * instance when none is found. GetString builds the readable mod list that GetStatBlock shows in
 * the inspect window, while tooltips and flavor text show only the description.
 */
using System;
using System.Linq;
using System.Text;
using Onyx;
using Game.UI;
using UnityEngine;
using System.IO;

namespace Game.GameData
{
	public class GenericTalentGameData : ProgressionUnlockableGameData, IAbilityTooltipContent, IInspectable, IDisplayName, IIcon
	{
		public const string DataTypeID = "b526caac-518b-4744-8f70-4c811c402e59";		// This CANNOT be changed without breaking everything!
		public const string BundleName = "abilities";

		#region Properties and Fields

		// Only use this to access a non-binding empty instance
		// Be careful maintaining global state -- always turn off collision!
		static GenericTalentGameData s_empty;
		/// <summary>
		/// Built once on first read and then shared by every caller that needs a placeholder.
		/// </summary>
		public static GenericTalentGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericTalentGameData();
					s_empty.InitEmptyGameDataObject();
				}

				return s_empty;
			}
		}

		public GenericTalentComponent	GenericTalentComponent	{ get; private set; }		// If this object has a GenericTalentComponent, this field will access it.
		#endregion

		#region IDisplayName implementations
		public int DisplayName { get { return GenericTalentComponent.DisplayName; } }
		public string GetDisplayName() { return GenericTalentComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return GenericTalentComponent.GetDisplayName(gender); }
		#endregion

		#region IDescription implementations
		public int Description { get { return GenericTalentComponent.Description; } }
		public string GetDescription() { return GenericTalentComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return GenericTalentComponent.GetDescription(gender); }
		#endregion

		#region IIcon implementations
		public string Icon { get { return GenericTalentComponent.Icon; } }
		#endregion IIcon implementations

		public TalentCategory				Category { get { return GenericTalentComponent.Category; } }
		public AbilityModPairStructure[]	AbilityMods { get { return GenericTalentComponent.AbilityMods; } }

		public GenericTalentGameData()
		{
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			GenericTalentComponent = GetComponent(typeof(GenericTalentComponent)) as GenericTalentComponent;
			
			//We might be in unmanaged mode, so our component-providing gameobject might not exist.
			if (GenericTalentComponent == null)
			{
				GenericTalentComponent = Game.GameData.GenericTalentComponent.Empty;
			}
		}
		/// <summary>
		/// Example: with two groups where only the second targets an ability that target is an
		/// instance of, and that group holds three mods, target receives exactly three
		/// AddAbilityMod calls.
		/// </summary>
		public void Apply( GenericAbility target )
		{
			for ( int i = 0 ; i < AbilityMods.Length ; ++i )
			{
				if ( GameDataUtility.IsInstanceOf(target, AbilityMods[i].Ability ) )
				{
					for ( int j = 0 ; j < AbilityMods[i].Mods.Count ; ++j )
					{
						target.AddAbilityMod( AbilityMods[i].Mods[j], this );
					}
				}
			}
		}
		/// <summary>
		/// Uses the same matching as Apply and passes RemoveAbilityMod the same pairs of mod and
		/// source that Apply passed to AddAbilityMod.
		/// </summary>
		public void Remove( GenericAbility target )
		{
			for ( int i = 0 ; i < AbilityMods.Length ; ++i )
			{
				if ( GameDataUtility.IsInstanceOf(target, AbilityMods[i].Ability ) )
				{
					for ( int j = 0 ; j < AbilityMods[i].Mods.Count ; ++j )
					{
						target.RemoveAbilityMod( AbilityMods[i].Mods[j], this );
					}
				}
			}
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return GetDescription();
		}

		public SpriteKey GetSpriteIcon()
		{
			return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, Path.GetFileNameWithoutExtension(Icon));
		}

		public string		GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public string GetString(GameObject owner, StatusEffectFormatMode mode, bool onAnimalCompanion = false)
		{
			StringBuilder builder = new StringBuilder();

			// Each visible group yields a heading from GUI string 1022 with a linked ability name,
			// its non-empty mod lines indented by three spaces, a blank line, and then the
			// ability's name again.
			for (int i = 0; i < AbilityMods.Length; i++)
			{
				// If the ability that the current mod group should affect is hidden from the player,
				// don't show it.
				if (AbilityMods[i].Ability.HideFromUI)
				{
					continue;
				}

				builder.AppendGuiFormat(1022, GameDataUtility.GetDisplayNameWithLink(AbilityMods[i].Ability));
				for (int j = 0; j < AbilityMods[i].Mods.Count; j++)
				{
					string modString = AbilityMods[i].Mods[j].GetString(owner);
					if (!string.IsNullOrEmpty(modString))
					{
						builder.AppendLine("   " + modString);
					}
				}
				builder.AppendLine();
				builder.AppendLine(IDisplayNameUtilities.GetName(AbilityMods[i].Ability));
			}

			// Trim removes leading and trailing whitespace such as the final line break, so with
			// no groups, or only hidden ones, the result is empty.
			return builder.ToString().Trim();
		}

		public string		GetStatBlock(GameObject owner)
		{
			AIController controller = ComponentUtils.GetComponent<AIController>(owner);
			// The flag is set only when the owner has an AIController that reports an animal
			// companion summon; a missing controller counts as false.
			bool onAnimalCompanion = controller != null && controller.SummonType == AISummonType.AnimalCompanion;

			// The formatted mod list is returned with color symbols removed.
			return NGUITools.StripColorSymbols(GetString(owner, StatusEffectFormatMode.InspectWindow, onAnimalCompanion));
		}
		public string		GetTypeBlock()
		{
			return string.Empty;
		}
		public string		GetFlavorText()
		{
			return GetDescription();
		}
		/// <summary>
		/// Returns the effects passed in unchanged, adding nothing for talents.
		/// </summary>
		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Small;
		}
	}
}
