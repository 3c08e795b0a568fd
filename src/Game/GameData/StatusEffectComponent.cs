/*
 * Holds the data-file definition of one status effect in two steps. First, Parse fills scalar
 * fields, GUID reference IDs and nested structures from one JSON object. Then UpdateReferences
 * turns each stored ID into the linked game-data object through the data provider. Any ID that is
 * blank or does not resolve becomes that type's shared Empty instance, so the reference properties
 * it handles are non-null afterwards. The nested DynamicValue, AttackFilter and AttackTargetFilter
 * must already exist when UpdateReferences runs; Parse creates them when their JSON keys are
 * present, and InitEmptyComponent creates them for the placeholder instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Onyx;
using Newtonsoft.Json;
using Game;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Game data object for StatusEffect in StatusEffects.json
	/// </summary>
	public class StatusEffectComponent : GameDataComponent
	{
		/// <summary>
		/// Backing field for Empty; it stays null until Empty is first read.
		/// </summary>
		private static StatusEffectComponent s_empty;
		public StatusEffectComponent() : base() { }
		/// <summary>
		/// Gets an empty instance of StatusEffect
		/// </summary>
		public static StatusEffectComponent Empty
		{
			get
			{
				// Created on first use and then reused, so every caller that falls back to Empty
				// shares this one instance. InitEmptyComponent sets its references to
				// placeholders.
				if (s_empty == null)
				{
					s_empty = new StatusEffectComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// status effect type to indicate which effect this statuseffect will deliver
		/// </summary>
		public StatusEffectType StatusEffectType
		{
			get;
			private set;
		}

		/// <summary>
		/// Use this description string instead for this status effect. Only certain status effects can use an override description.
		/// </summary>
		public int OverrideDescriptionString
		{
			get;
			private set;
		}

		/// <summary>
		/// String table containing the OverrideDescriptionString.
		/// </summary>
		public StringTableType OverrideDescriptionStringStringTable
		{
			get
			{
				return StringTableType.StatusEffects;
			}
		}

		/// <summary>
		/// Get the override description for the status effect.
		/// </summary>
		/// <returns>string</returns>
		public string GetOverrideDescriptionString()
		{
			// Looks the stored number up in the StatusEffects table, the same table
			// OverrideDescriptionStringStringTable reports. The placeholder instance carries -1
			// here rather than 0.
			return StringTableManager.GetText(StringTableType.StatusEffects, OverrideDescriptionString);

		}

		/// <summary>
		/// Same lookup as the parameterless overload, with the gender passed on to
		/// StringTableManager.GetText.
		/// </summary>
		public string GetOverrideDescriptionString( Gender gender )
		{
			return StringTableManager.GetText( StringTableType.StatusEffects, OverrideDescriptionString, gender );
		}

		/// <summary>
		/// How the target status effect (specified) uses the specified value for its main purpose:
		///  AbsoluteValue = value is verbatim the absolute value of the status effect
		///  AbilityScore = ability score
		///  BonusValue = bonus to be used, would have to reconcile these in CalculateValue
		///  RollValue = Cast-off, doesn't make sense
		/// </summary>
		public StatusEffectChildUsageType UseStatusEffectValueAs
		{
			get;
			private set;
		}

		/// <summary>
		/// Used for value
		/// </summary>
		public float BaseValue
		{
			get;
			private set;
		}

		/// <summary>
		/// Unlike most fields, this has a public setter. Parse replaces it with a new instance
		/// whenever the JSON has a DynamicValue key, and UpdateReferences calls into it without a
		/// null check.
		/// </summary>
		public StatusEffectDynamicValueAdjustment DynamicValue
		{
			get;
			set;
		}


		/// <summary>
		/// Keywords
		/// </summary>
		public List<KeywordGameData> Keywords
		{
			get;
			private set;
		}

		/// <summary>
		/// ID's of keywords
		/// </summary>
		public List<System.Guid> KeywordsIDs
		{
			get;
			private set;
		}

		/// <summary>
		/// Duration types:
		/// Duration,
		/// Combat,
		/// Permanent,
		/// Passive, //Permanent removed on load game and unequip
		/// None, // Not dispellable, but goes away on its own
		/// Damage
		/// </summary>
		public StatusEffectDurationType DurationType
		{
			get;
			private set;
		}

		/// <summary>
		/// For duration of status effect
		/// </summary>
		public float Duration
		{
			get;
			private set;
		}

		/// <summary>
		/// Max number of times this status effect may get applied to a character
		/// </summary>
		public int MaxStackQuantity
		{
			get;
			private set;
		}

		/// <summary>
		/// What happens to attribute, skill, etc. on application of this status effect:
		/// Set,
		/// Add,
		/// Remove //as in ability score loss
		/// </summary>
		public StatusEffectApplyBehavior ApplicationBehavior
		{
			get;
			private set;
		}

		/// <summary>
		/// Instant or Interval (recurring)
		/// </summary>
		public StatusEffectApplyType ApplicationType
		{
			get;
			private set;
		}

		/// <summary>
		/// Resolved from IntervalRateID by UpdateReferences. It falls back to
		/// IntervalRateGameData.Empty when the provider returns nothing or an object of another
		/// type.
		/// </summary>
		public IntervalRateGameData IntervalRate
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only from the IntervalRateID JSON string; it is left as Guid.Empty when that key is
		/// absent.
		/// </summary>
		public System.Guid IntervalRateID
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether or not this StatusEffect's children apply to the target individually (true)
		/// if so, then duration refers to only the period of time the children are applied in, and not for the parent
		/// </summary>
		public bool StackedChildrenApplyEffects
		{
			get;
			private set;
		}

		/// <summary>
		/// Prerequisites that must be met before this status effect can be applied.
		/// </summary>
		public PrerequisiteData ApplicationPrerequisites
		{
			get;
			set;
		}

		/// <summary>
		/// Defines the conditions under which a StatusEffect will trigger, both in terms of StatusEffectEvents, as well as
		/// in the case of an Attack/AttackOutcome the StatusEffect conditions will have to satisfy anyway (AttackFilter)
		/// </summary>
		public StatusEffectTrigger TriggerAdjustment
		{
			get;
			set;
		}

		/// <summary>
		/// Nothing in this class creates this except Parse, and InitEmptyComponent does not set it,
		/// so it is null unless a PowerLevelScaling object was read. ApplicationPrerequisites and
		/// TriggerAdjustment behave the same way.
		/// </summary>
		public StatusEffectLevelScaling PowerLevelScaling
		{
			get;
			set;
		}

		/// <summary>
		/// true/false - hostile status effect (decreases the power of target)
		/// </summary>
		public bool IsHostile
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether the status effect should be removed from the target's effect table
		/// when the combat ends.
		/// </summary>
		public bool ClearOnCombatEnd
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether the status effect should be removed from the target's effect table
		/// when the character rests
		/// </summary>
		public bool ClearOnRest
		{
			get;
			private set;
		}

		public bool ClearOnFoodRest
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether the status effect should be removed from the target's effect table
		/// when the character attacks
		/// </summary>
		public bool ClearWhenAttacks
		{
			get;
			private set;
		}

		public bool ClearOnDeath
		{
			get;
			private set;
		}

		public bool HideFromCombatTooltip
		{
			get;
			private set;
		}

		public bool HideFromCombatLog
		{
			get;
			private set;
		}

		public bool HideFromUI
		{
			get;
			private set;
		}

		/// <summary>
		/// Read as a whole array by GameDataObject.ParseArray. InitEmptyComponent does not set it,
		/// so only Parse gives it a value within this class.
		/// </summary>
		public StatusEffectVisualEffect[] VisualEffects
		{
			get;
			set;
		}

		/// <summary>
		/// Resolved from MaterialReplacementID in UpdateReferences, with
		/// MaterialReplacementGameData.Empty as the fallback.
		/// </summary>
		public MaterialReplacementGameData MaterialReplacement
		{
			get;
			private set;
		}

		public System.Guid MaterialReplacementID
		{
			get;
			private set;
		}

		/// <summary>
		/// Both Parse and InitEmptyComponent create a fresh instance of this. UpdateReferences
		/// calls into it unconditionally, as it does for AttackTargetFilter.
		/// </summary>
		public StatusEffectAttackFilter AttackFilter
		{
			get;
			set;
		}

		public StatusEffectAttackTargetFilter AttackTargetFilter
		{
			get;
			set;
		}

		public float ExtraValue
		{
			get;
			private set;
		}

		/// <summary>
		/// Special value used for ModifyAttackPercentPenetration and ModifyAttackFlatPenetration
		/// </summary>
		public float OverridePenetration
		{
			get;
			private set;
		}

		public DamageType DamageTypeValue
		{
			get;
			private set;
		}

		/// <summary>
		/// A single keyword reference, resolved from KeywordValueID. It is separate from the
		/// Keywords list, which is resolved from KeywordsIDs.
		/// </summary>
		public KeywordGameData KeywordValue
		{
			get;
			private set;
		}

		public System.Guid KeywordValueID
		{
			get;
			private set;
		}

		public Race RaceValue
		{
			get;
			private set;
		}

		public StatusEffectType StatusEffectTypeValue
		{
			get;
			private set;
		}

		public ItemGameData ItemValue
		{
			get;
			private set;
		}

		public System.Guid ItemValueID
		{
			get;
			private set;
		}

		public AfflictionTypeGameData AfflictionTypeValue
		{
			get;
			private set;
		}

		public System.Guid AfflictionTypeValueID
		{
			get;
			private set;
		}

		/// <summary>
		/// Index-aligned with StatusEffectsValueIDs after UpdateReferences: entry i is either the
		/// resolved effect for ID i or StatusEffectGameData.Empty.
		/// </summary>
		public List<StatusEffectGameData> StatusEffectsValue
		{
			get;
			private set;
		}

		public List<System.Guid> StatusEffectsValueIDs
		{
			get;
			private set;
		}

		public AttackBaseGameData AttackValue
		{
			get;
			private set;
		}

		public System.Guid AttackValueID
		{
			get;
			private set;
		}

		/// <summary>
		/// Parsed from an enum name rather than a GUID, so UpdateReferences leaves it alone, unlike
		/// AttackValue.
		/// </summary>
		public OverrideAttackValue AttackOverrideValue
		{
			get;
			private set;
		}

		public StatusEffectEventType EventValue
		{
			get;
			private set;
		}

		public CharacterClass ClassValue
		{
			get;
			private set;
		}

		public WeaponType WeaponTypeValue
		{
			get;
			private set;
		}

		public HitType AttackHitType
		{
			get;
			private set;
		}

		public SkillGameData SkillValue
		{
			get;
			private set;
		}

		public System.Guid SkillValueID
		{
			get;
			private set;
		}

		public StatusEffectAudioEventListGameData AudioEventList
		{
			get;
			private set;
		}

		public System.Guid AudioEventListID
		{
			get;
			private set;
		}

		/// <summary>
		/// Read with ReadAsInt32().Value, so a null JSON value throws InvalidOperationException;
		/// BedRestDaysMaximum is read the same way.
		/// </summary>
		public int BedRestDaysMinimum
		{
			get;
			private set;
		}

		public int BedRestDaysMaximum
		{
			get;
			private set;
		}

		/// <summary>
		/// Resolves each stored ID with an 'as' cast, so an unknown ID and an ID naming a different
		/// kind of object both end up as the type's Empty placeholder. It can be run again safely:
		/// every reference and both lists are reassigned from the current IDs, not appended to.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			IntervalRate = gameDataManager.GetGameDataObject(IntervalRateID) as IntervalRateGameData;
			if (IntervalRate == null)
			{
				IntervalRate = IntervalRateGameData.Empty;
			}

			MaterialReplacement = gameDataManager.GetGameDataObject(MaterialReplacementID) as MaterialReplacementGameData;
			if (MaterialReplacement == null)
			{
				MaterialReplacement = MaterialReplacementGameData.Empty;
			}

			KeywordValue = gameDataManager.GetGameDataObject(KeywordValueID) as KeywordGameData;
			if (KeywordValue == null)
			{
				KeywordValue = KeywordGameData.Empty;
			}

			ItemValue = gameDataManager.GetGameDataObject(ItemValueID) as ItemGameData;
			if (ItemValue == null)
			{
				ItemValue = ItemGameData.Empty;
			}

			AfflictionTypeValue = gameDataManager.GetGameDataObject(AfflictionTypeValueID) as AfflictionTypeGameData;
			if (AfflictionTypeValue == null)
			{
				AfflictionTypeValue = AfflictionTypeGameData.Empty;
			}

			AttackValue = gameDataManager.GetGameDataObject(AttackValueID) as AttackBaseGameData;
			if (AttackValue == null)
			{
				AttackValue = AttackBaseGameData.Empty;
			}

			SkillValue = gameDataManager.GetGameDataObject(SkillValueID) as SkillGameData;
			if (SkillValue == null)
			{
				SkillValue = SkillGameData.Empty;
			}

			AudioEventList = gameDataManager.GetGameDataObject(AudioEventListID) as StatusEffectAudioEventListGameData;
			if (AudioEventList == null)
			{
				AudioEventList = StatusEffectAudioEventListGameData.Empty;
			}

			// Rebuilt from scratch with one entry per ID, so positions stay aligned with
			// KeywordsIDs. For IDs [k1, Guid.Empty, unknown], the result is [keyword k1, Empty,
			// Empty]. A null KeywordsIDs leaves the list empty.
			Keywords = new List<KeywordGameData>();
			if (KeywordsIDs != null)
			{
				for (int i = 0; i < KeywordsIDs.Count; i++)
				{
					// Guid.Empty gets the placeholder directly, without asking the provider.
					if (KeywordsIDs[i] != System.Guid.Empty)
					{
						KeywordGameData keywordsData = gameDataManager.GetGameDataObject(KeywordsIDs[i]) as KeywordGameData;
						if (keywordsData != null)
						{
							Keywords.Add(keywordsData);
						}
						else
						{
							Keywords.Add(KeywordGameData.Empty);
						}
					}
					else
					{
						Keywords.Add(KeywordGameData.Empty);
					}
				}
			}

			// Same scheme as Keywords: one entry per ID, with Empty for blank or unresolved ones.
			StatusEffectsValue = new List<StatusEffectGameData>();
			if (StatusEffectsValueIDs != null)
			{
				for (int i = 0; i < StatusEffectsValueIDs.Count; i++)
				{
					if (StatusEffectsValueIDs[i] != System.Guid.Empty)
					{
						StatusEffectGameData statusEffectData = gameDataManager.GetGameDataObject(StatusEffectsValueIDs[i]) as StatusEffectGameData;
						if (statusEffectData != null)
						{
							StatusEffectsValue.Add(statusEffectData);
						}
						else
						{
							StatusEffectsValue.Add(StatusEffectGameData.Empty);
						}
					}
					else
					{
						StatusEffectsValue.Add(StatusEffectGameData.Empty);
					}
				}
			}

			// Each nested structure resolves its own references; DynamicValue, for example,
			// resolves its SkillData here. All three must be non-null at this point.
			DynamicValue.UpdateReferences(gameDataManager);
			AttackFilter.UpdateReferences(gameDataManager);
			AttackTargetFilter.UpdateReferences( gameDataManager );
		}

		/// <summary>
		/// Sets every reference that UpdateReferences would resolve to its placeholder. It also
		/// creates the three nested structures that UpdateReferences calls into, so nothing that
		/// method dereferences is null.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			IntervalRate = IntervalRateGameData.Empty;
			MaterialReplacement = MaterialReplacementGameData.Empty;
			KeywordValue = KeywordGameData.Empty;
			ItemValue = ItemGameData.Empty;
			AfflictionTypeValue = AfflictionTypeGameData.Empty;
			AttackValue = AttackBaseGameData.Empty;
			SkillValue = SkillGameData.Empty;
			AudioEventList = StatusEffectAudioEventListGameData.Empty;
			Keywords = new List<KeywordGameData>();
			StatusEffectsValue = new List<StatusEffectGameData>();
			DynamicValue = new StatusEffectDynamicValueAdjustment();
			AttackFilter = new StatusEffectAttackFilter();
			AttackTargetFilter = new StatusEffectAttackTargetFilter();
			OverrideDescriptionString = -1;
		}

		/// <summary>
		/// Reads the properties of one JSON object in any order until an EndObject token. Names
		/// match case-sensitively through string.Equals, and a repeated key overwrites the earlier
		/// value. Unrecognised names are handed to JsonUtilities.DiscardNextBlock. Conversion
		/// errors are not caught, so one bad value aborts the whole parse.
		/// </summary>
		public override void Parse( Newtonsoft.Json.JsonTextReader jsonReader )
		{
			while( jsonReader.Read() )
			{
				if( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					if( propertyName.Equals( "StatusEffectType" ) )
					{
						// Enum.Parse here is case-sensitive and throws ArgumentException for a
						// name the enum lacks. Every enum-valued key below behaves the same way.
						StatusEffectType = ( StatusEffectType )System.Enum.Parse( typeof( StatusEffectType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "OverrideDescriptionString" ) )
					{
						// Casting the int? result throws InvalidOperationException when the JSON
						// value is null.
						OverrideDescriptionString = ( int )jsonReader.ReadAsInt32();
					}
					else if( propertyName.Equals( "UseStatusEffectValueAs" ) )
					{
						UseStatusEffectValueAs = ( StatusEffectChildUsageType )System.Enum.Parse( typeof( StatusEffectChildUsageType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "BaseValue" ) )
					{
						// ReadAsDecimal returns decimal?, which is cast to float. A null value
						// throws, and digits beyond float precision are lost.
						BaseValue = ( float )jsonReader.ReadAsDecimal();
					}
					else if( propertyName.Equals( "DynamicValue" ) )
					{
						// A fresh instance replaces any earlier one before GameDataStructure.Parse
						// fills it from the nested object.
						DynamicValue = new StatusEffectDynamicValueAdjustment();
						GameDataStructure.Parse( jsonReader, DynamicValue );
					}
					else if( propertyName.Equals( "KeywordsIDs" ) )
					{
						// Only the IDs are stored here; Keywords stays unresolved until
						// UpdateReferences runs.
						KeywordsIDs = GameDataObject.ParseGuidArray( jsonReader );
					}
					else if( propertyName.Equals( "DurationType" ) )
					{
						DurationType = ( StatusEffectDurationType )System.Enum.Parse( typeof( StatusEffectDurationType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "Duration" ) )
					{
						Duration = ( float )jsonReader.ReadAsDecimal();
					}
					else if( propertyName.Equals( "MaxStackQuantity" ) )
					{
						MaxStackQuantity = ( int )jsonReader.ReadAsInt32();
					}
					else if( propertyName.Equals( "ApplicationBehavior" ) )
					{
						ApplicationBehavior = ( StatusEffectApplyBehavior )System.Enum.Parse( typeof( StatusEffectApplyBehavior ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ApplicationType" ) )
					{
						ApplicationType = ( StatusEffectApplyType )System.Enum.Parse( typeof( StatusEffectApplyType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "IntervalRateID" ) )
					{
						// new Guid throws ArgumentNullException on null and FormatException on
						// badly formed text. Every ID key below shares this behaviour.
						IntervalRateID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "StackedChildrenApplyEffects" ) )
					{
						// Boolean.Parse accepts only true or false, ignoring letter case and
						// surrounding whitespace, and throws FormatException on anything else.
						StackedChildrenApplyEffects = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ApplicationPrerequisites" ) )
					{
						ApplicationPrerequisites = new PrerequisiteData();
						GameDataStructure.Parse( jsonReader, ApplicationPrerequisites );
					}
					else if( propertyName.Equals( "TriggerAdjustment" ) )
					{
						TriggerAdjustment = new StatusEffectTrigger();
						GameDataStructure.Parse( jsonReader, TriggerAdjustment );
					}
					else if( propertyName.Equals( "PowerLevelScaling" ) )
					{
						PowerLevelScaling = new StatusEffectLevelScaling();
						GameDataStructure.Parse( jsonReader, PowerLevelScaling );

					}
					else if( propertyName.Equals( "IsHostile" ) )
					{
						IsHostile = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClearOnCombatEnd" ) )
					{
						ClearOnCombatEnd = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClearOnRest" ) )
					{
						ClearOnRest = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClearOnFoodRest" ) )
					{
						ClearOnFoodRest = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClearWhenAttacks" ) )
					{
						ClearWhenAttacks = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClearOnDeath" ) )
					{
						ClearOnDeath = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "HideFromCombatTooltip" ) )
					{
						HideFromCombatTooltip = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "HideFromCombatLog" ) )
					{
						HideFromCombatLog = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "HideFromUI" ) )
					{
						HideFromUI = System.Boolean.Parse( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "VisualEffects" ) )
					{
						// Unlike the nested objects, this reads the entire array in one call and
						// replaces any previous array.
						VisualEffects = GameDataObject.ParseArray<StatusEffectVisualEffect>( jsonReader );
					}
					else if( propertyName.Equals( "MaterialReplacementID" ) )
					{
						MaterialReplacementID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "AttackFilter" ) )
					{
						AttackFilter = new StatusEffectAttackFilter();
						GameDataStructure.Parse( jsonReader, AttackFilter );
					}
					else if( propertyName.Equals( "AttackTargetFilter" ) )
					{
						AttackTargetFilter = new StatusEffectAttackTargetFilter();
						GameDataStructure.Parse( jsonReader, AttackTargetFilter );
					}
					else if( propertyName.Equals( "ExtraValue" ) )
					{
						ExtraValue = ( float )jsonReader.ReadAsDecimal();
					}
					else if( propertyName.Equals( "OverridePenetration" ) )
					{
						OverridePenetration = ( float )jsonReader.ReadAsDecimal();
					}
					else if( propertyName.Equals( "DamageTypeValue" ) )
					{
						DamageTypeValue = ( DamageType )System.Enum.Parse( typeof( DamageType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "KeywordValueID" ) )
					{
						KeywordValueID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "RaceValue" ) )
					{
						RaceValue = ( Race )System.Enum.Parse( typeof( Race ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "StatusEffectTypeValue" ) )
					{
						StatusEffectTypeValue = ( StatusEffectType )System.Enum.Parse( typeof( StatusEffectType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ItemValueID" ) )
					{
						ItemValueID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "AfflictionTypeValueID" ) )
					{
						AfflictionTypeValueID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "StatusEffectsValueIDs" ) )
					{
						// Stored as IDs only, like KeywordsIDs, and turned into StatusEffectsValue
						// by UpdateReferences.
						StatusEffectsValueIDs = GameDataObject.ParseGuidArray( jsonReader );
					}
					else if( propertyName.Equals( "AttackValueID" ) )
					{
						AttackValueID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "AttackOverrideValue" ) )
					{
						AttackOverrideValue = ( OverrideAttackValue )System.Enum.Parse( typeof( OverrideAttackValue ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "EventValue" ) )
					{
						EventValue = ( StatusEffectEventType )System.Enum.Parse( typeof( StatusEffectEventType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "ClassValue" ) )
					{
						ClassValue = ( CharacterClass )System.Enum.Parse( typeof( CharacterClass ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "WeaponTypeValue" ) )
					{
						WeaponTypeValue = ( WeaponType )System.Enum.Parse( typeof( WeaponType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "AttackHitType" ) )
					{
						AttackHitType = ( HitType )System.Enum.Parse( typeof( HitType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "SkillValueID" ) )
					{
						SkillValueID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "AudioEventListID" ) )
					{
						AudioEventListID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "BedRestDaysMinimum" ) )
					{
						// Calling .Value on a null int? throws InvalidOperationException, the same
						// failure as the (int) casts above.
						BedRestDaysMinimum = jsonReader.ReadAsInt32().Value;
					}
					else if( propertyName.Equals( "BedRestDaysMaximum" ) )
					{
						BedRestDaysMaximum = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock( jsonReader );
					}
				}
				else if( jsonReader.TokenType == JsonToken.EndObject )
				{
					// Parsing stops at the first EndObject this loop reads, and the reader is left
					// there for the caller.
					break;
				}
			}
		}

	}
}
