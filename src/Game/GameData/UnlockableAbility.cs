/*
 * Describes one progression entry, decides whether a character may take it, and supplies its
 * tooltip text. Parse reads the entry and its nested prerequisites from JSON. UpdateReferences
 * must then run to turn the parsed GUIDs into AddAbility, RequiresAbility and RequiresSubClass.
 * LevelRequirementsMet and RequirementsMet test those prerequisites against a character's
 * CoreData. The display methods forward to the granted ability or talent and return empty values
 * when AddAbility did not resolve.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// One entry of a progression table: an ability or talent a character can gain, in which
	/// category, how (picked or granted), and what it requires.
	/// </summary>
	public class UnlockableAbility : GameDataStructure, IAbilityTooltipContent
	{
		/// <summary>
		/// What a character needs before it may gain the unlockable.
		/// </summary>
		public class UnlockPrerequisites : GameDataStructure
		{
			public int MinimumCharacterLevel { get; private set; }
			public CharacterClass RequiresClass { get; private set; }
			public int MinimumClassLevel { get; private set; }
			public GameDataObject RequiresAbility { get; private set; }
			public Guid RequiresAbilityID { get; private set; }
			public CharacterSubClassGameData RequiresSubClass { get; private set; }
			public Guid RequiresSubClassID { get; private set; }
			public ConditionalExpression VisibilityConditional { get; private set; }
			public ProgressionPowerLevelRequirement PowerLevelRequirement { get; private set; }
			/// <summary>
			/// Only one of the upgrades of an ability that set this may be picked.
			/// </summary>
			public bool IsMutuallyExclusiveUpgrade { get; private set; }

			public UnlockPrerequisites()
			{
				// Created up front, so PowerLevelRequirement is not null when the JSON leaves it
				// out.
				PowerLevelRequirement = new ProgressionPowerLevelRequirement();
			}

			public override void UpdateReferences( IGameDataProvider gameDataManager )
			{
				// There is no Empty fallback here, so an unresolved ability can leave
				// RequiresAbility null; RequirementsMet treats null or empty as no requirement
				// through DataObject.IsNullOrEmpty.
				RequiresAbility = gameDataManager.GetGameDataObject( RequiresAbilityID );
				RequiresSubClass = gameDataManager.GetGameDataObject( RequiresSubClassID ) as CharacterSubClassGameData;
				// Falling back to Empty makes IsSubclassAbility false when the subclass ID is
				// absent or does not resolve.
				if ( RequiresSubClass == null )
				{
					RequiresSubClass = CharacterSubClassGameData.Empty;
				}
			}

			public override void Parse( JsonTextReader jsonReader )
			{
				while ( jsonReader.Read() )
				{
					if ( jsonReader.TokenType == JsonToken.PropertyName )
					{
						string propertyName = jsonReader.Value as string;

						if ( propertyName.Equals( "MinimumCharacterLevel" ) )
						{
							MinimumCharacterLevel = jsonReader.ReadAsInt32().Value;
						}
						else if ( propertyName.Equals( "RequiresClass" ) )
						{
							RequiresClass = (CharacterClass)Enum.Parse( typeof( CharacterClass ), jsonReader.ReadAsString() );
						}
						else if ( propertyName.Equals( "MinimumClassLevel" ) )
						{
							MinimumClassLevel = jsonReader.ReadAsInt32().Value;
						}
						else if ( propertyName.Equals( "RequiresAbilityID" ) )
						{
							RequiresAbilityID = new Guid( jsonReader.ReadAsString() );
						}
						else if ( propertyName.Equals( "RequiresSubClassID" ) )
						{
							RequiresSubClassID = new Guid( jsonReader.ReadAsString() );
						}
						else if ( propertyName.Equals( "VisibilityConditional" ) )
						{
							VisibilityConditional = Onyx.GameDataObject.ParseConditional( jsonReader );
						}
						else if ( propertyName.Equals( "PowerLevelRequirement" ) )
						{
							PowerLevelRequirement = new ProgressionPowerLevelRequirement();
							// This loop returns at the first EndObject it reads, so the nested
							// call must read the sub-object through to its own end; the same
							// applies to Prerequisites below.
							Parse( jsonReader, PowerLevelRequirement );
						}
						else if ( propertyName.Equals( "IsMutuallyExclusiveUpgrade" ) )
						{
							IsMutuallyExclusiveUpgrade = jsonReader.ReadAsBoolean().Value;
						}
						else
						{
							JsonUtilities.DiscardNextBlock( jsonReader );
						}
					}
					else if ( jsonReader.TokenType == JsonToken.EndObject )
					{
						return;
					}
				}
			}
		}

		public ProgressionUnlockableGameData AddAbility { get; private set; }
		public Guid AddAbilityID { get; private set; }
		public ProgressionCategoryFlag Category { get; private set; }
		public AbilityUnlockStyle UnlockStyle { get; private set; }
		public UnlockPrerequisites Prerequisites { get; private set; }

		public UnlockableAbility()
			: base()
		{
			// Created up front, so UpdateReferences and the requirement checks can read
			// Prerequisites even when the JSON has no Prerequisites property.
			Prerequisites = new UnlockPrerequisites();
		}

		public override void UpdateReferences( IGameDataProvider gameDataManager )
		{
			// There is no Empty fallback here. An ID that is not a ProgressionUnlockableGameData
			// leaves AddAbility null, and the display methods then return string.Empty,
			// SpriteKey.Empty, a default value or the effects passed in.
			AddAbility = gameDataManager.GetGameDataObject( AddAbilityID ) as ProgressionUnlockableGameData;
			Prerequisites.UpdateReferences( gameDataManager );
		}

		public override void Parse( JsonTextReader jsonReader )
		{
			while ( jsonReader.Read() )
			{
				if ( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					if ( propertyName.Equals( "AddAbilityID" ) )
					{
						AddAbilityID = new Guid( jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "Category" ) )
					{
						Category = (ProgressionCategoryFlag)Enum.Parse( typeof( ProgressionCategoryFlag ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "UnlockStyle" ) )
					{
						UnlockStyle = (AbilityUnlockStyle)Enum.Parse( typeof( AbilityUnlockStyle ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "Prerequisites" ) )
					{
						Prerequisites = new UnlockPrerequisites();
						Parse( jsonReader, Prerequisites );
					}
					else
					{
						JsonUtilities.DiscardNextBlock( jsonReader );
					}
				}
				else if ( jsonReader.TokenType == JsonToken.EndObject )
				{
					return;
				}
			}
		}

		#region Requirements

		public bool IsClassAbility( CharacterClass characterClass )
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			// An AddAbility that is not a GenericAbilityGameData matches only through
			// RequiresClass. A RequiresClass never set by Parse holds the enum's default value.
			return ( ability != null && ability.AbilityClass == characterClass ) || Prerequisites.RequiresClass == characterClass;
		}

		/// <summary>
		/// The granted ability is one that is kept out of the interface.
		/// </summary>
		public bool HideFromUI()
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			// False when AddAbility is null or is not a GenericAbilityGameData.
			return ability != null && ability.HideFromUI;
		}

		public bool IsSubclassAbility
		{
			get { return !DataObject.IsNullOrEmpty( Prerequisites.RequiresSubClass ); }
		}

		/// <summary>
		/// The character and class levels are high enough.
		/// </summary>
		public bool LevelRequirementsMet( CharacterStats.CoreData coreData )
		{
			// Example: with MinimumCharacterLevel 5, a CharacterLevel of 4 returns false, while a
			// level of 5 passes.
			if ( coreData.CharacterLevel < Prerequisites.MinimumCharacterLevel )
			{
				return false;
			}
			// A MinimumClassLevel of 0 or less skips the class test entirely. Example: with a
			// minimum of 3, a character whose AllClassLevelData lacks RequiresClass fails, and so
			// does one with class level 2.
			if ( Prerequisites.MinimumClassLevel > 0 )
			{
				CharacterClassLevelData classLevel;
				if ( !coreData.AllClassLevelData.TryGetValue( Prerequisites.RequiresClass, out classLevel ) || classLevel.ClassLevel < Prerequisites.MinimumClassLevel )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The level requirements are met, the required ability is known and the required
		/// subclass is taken.
		/// </summary>
		public bool RequirementsMet( CharacterStats.CoreData coreData )
		{
			if ( !LevelRequirementsMet( coreData ) )
			{
				return false;
			}
			// A null or empty RequiresAbility counts as no requirement; otherwise that exact
			// object must be in KnownUnlockables.
			if ( !DataObject.IsNullOrEmpty( Prerequisites.RequiresAbility ) && !coreData.KnownUnlockables.Contains( Prerequisites.RequiresAbility ) )
			{
				return false;
			}
			// The subclass test needs RequiresClass to be in AllClassLevelData, and that class's
			// CharacterSubClass must equal RequiresSubClass under the != operator.
			if ( IsSubclassAbility )
			{
				CharacterClassLevelData classLevel;
				if ( !coreData.AllClassLevelData.TryGetValue( Prerequisites.RequiresClass, out classLevel ) || classLevel.CharacterSubClass != Prerequisites.RequiresSubClass )
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region Display

		/// <summary>
		/// The ability or talent that the entry grants, as tooltip content.
		/// </summary>
		public IAbilityTooltipContent GetTooltipObject()
		{
			// Returns null when AddAbility is null or does not implement IAbilityTooltipContent;
			// GetName, GetTooltipContent and GetSpriteIcon check for that.
			return AddAbility as IAbilityTooltipContent;
		}

		public string GetName( Gender gender )
		{
			IAbilityTooltipContent content = GetTooltipObject();
			return content != null ? content.GetName( gender ) : string.Empty;
		}

		public string GetTooltipContent( GameObject owner, bool advancedMode )
		{
			IAbilityTooltipContent content = GetTooltipObject();
			return content != null ? content.GetTooltipContent( owner, advancedMode ) : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			IAbilityTooltipContent content = GetTooltipObject();
			return content != null ? content.GetSpriteIcon() : SpriteKey.Empty;
		}

		public string GetStatBlock( GameObject owner )
		{
			// Abilities are tried before talents, and an AddAbility that is neither yields
			// string.Empty. GetTypeBlock, GetFlavorText, GetStatBlockEffects and
			// GetInspectWindowType follow the same order.
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			if ( ability != null )
			{
				return ability.GetStatBlock( owner );
			}
			GenericTalentGameData talent = AddAbility as GenericTalentGameData;
			return talent != null ? talent.GetStatBlock( owner ) : string.Empty;
		}

		public string GetTypeBlock()
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			if ( ability != null )
			{
				return ability.GetTypeBlock();
			}
			GenericTalentGameData talent = AddAbility as GenericTalentGameData;
			return talent != null ? talent.GetTypeBlock() : string.Empty;
		}

		public string GetFlavorText()
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			if ( ability != null )
			{
				return ability.GetFlavorText();
			}
			GenericTalentGameData talent = AddAbility as GenericTalentGameData;
			return talent != null ? talent.GetFlavorText() : string.Empty;
		}

		public StringEffects GetStatBlockEffects( StringEffects stringEffects, GameObject owner )
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			if ( ability != null )
			{
				return ability.GetStatBlockEffects( stringEffects, owner );
			}
			GenericTalentGameData talent = AddAbility as GenericTalentGameData;
			// With neither an ability nor a talent, the caller's effects come back unchanged.
			return talent != null ? talent.GetStatBlockEffects( stringEffects, owner ) : stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			if ( ability != null )
			{
				return ability.GetInspectWindowType();
			}
			GenericTalentGameData talent = AddAbility as GenericTalentGameData;
			// default(InspectWindowType) is the enum's zero value.
			return talent != null ? talent.GetInspectWindowType() : default( InspectWindowType );
		}

		#endregion
	}
}
