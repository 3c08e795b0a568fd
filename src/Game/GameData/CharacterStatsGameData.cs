/*
 * Wraps a character's stat record held in a CharacterStatsComponent, and derives bestiary-facing
 * numbers from its authored base values. These cover attributes with race and culture modifiers,
 * defenses, accuracy, health and armor ratings. GetPropertyByIndex maps IndexableStat values onto
 * these calculations for the stats a bestiary entry does not build itself. The defense methods
 * accept an optional live CharacterStats instance and fall back to this record's base values when
 * it is absent. Each step reports its share to an optional StatBreakdown. Class level data is
 * built on first request and cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using OEIFormats;
using Onyx;

namespace Game.GameData
{
	public class CharacterStatsGameData : GameDataObject, IHasCharacterClasses, IDisplayName, IGender
	{
		public const string DataTypeID = "48c4ccd4-1767-42d1-9485-8401c6a7bafb";
		public const string BundleName = "characters";

		private static CharacterStatsGameData s_empty = null;

		/// <summary>
		/// Filled on the first GetAllClassLevelData call and never rebuilt, so later changes to the
		/// progression table or BaseClassLevel are not reflected in it.
		/// </summary>
		private Dictionary<CharacterClass, CharacterClassLevelData> m_classLevelData = null;

		public CharacterStatsGameData() : base() {}

		public static CharacterStatsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterStatsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterStatsComponent CharacterStatsComponent { get; private set; }
		/// <summary>
		/// Every property below forwards to the linked component, so AssignComponentLinks must have
		/// run first.
		/// </summary>
		public int DisplayName { get { return this.CharacterStatsComponent.DisplayName; } }
		public string GetDisplayName() { return this.CharacterStatsComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return this.CharacterStatsComponent.GetDisplayName(gender); }
		public Gender Gender { get { return this.CharacterStatsComponent.Gender; } }
		public RaceGameData Race { get { return this.CharacterStatsComponent.Race; } }
		public Guid RaceID { get { return this.CharacterStatsComponent.RaceID; } }
		public SubraceGameData Subrace { get { return this.CharacterStatsComponent.Subrace; } }
		public Guid SubraceID { get { return this.CharacterStatsComponent.SubraceID; } }
		public CultureGameData Culture { get { return this.CharacterStatsComponent.Culture; } }
		public Guid CultureID { get { return this.CharacterStatsComponent.CultureID; } }
		public CharacterProgressionTableGameData CharacterProgressionTable { get { return this.CharacterStatsComponent.CharacterProgressionTable; } }
		public Guid CharacterProgressionTableID { get { return this.CharacterStatsComponent.CharacterProgressionTableID; } }
		public int BaseClassLevel { get { return this.CharacterStatsComponent.BaseClassLevel; } }
		public SpeakerGameData Speaker { get { return this.CharacterStatsComponent.Speaker; } }
		public Guid SpeakerID { get { return this.CharacterStatsComponent.SpeakerID; } }
		public ArmorMaterial NakedArmorMaterial { get { return this.CharacterStatsComponent.NakedArmorMaterial; } }
		public CreatureTypeGameData CreatureTypeGD { get { return this.CharacterStatsComponent.CreatureTypeGD; } }
		public Guid CreatureTypeGDID { get { return this.CharacterStatsComponent.CreatureTypeGDID; } }
		public BestiaryEntryGameData BestiaryEntry { get { return this.CharacterStatsComponent.BestiaryEntry; } }
		public Guid BestiaryEntryID { get { return this.CharacterStatsComponent.BestiaryEntryID; } }
		public BackgroundGameData Background { get { return this.CharacterStatsComponent.Background; } }
		public Guid BackgroundID { get { return this.CharacterStatsComponent.BackgroundID; } }

		public List<KeywordGameData> Keywords { get { return this.CharacterStatsComponent.Keywords; } }

		public int BaseMight { get { return this.CharacterStatsComponent.BaseMight; } }
		public int BaseConstitution  { get { return this.CharacterStatsComponent.BaseConstitution; } }
		public int BaseDexterity { get { return this.CharacterStatsComponent.BaseDexterity; } }
		public int BasePerception { get { return this.CharacterStatsComponent.BasePerception; } }
		public int BaseIntellect { get { return this.CharacterStatsComponent.BaseIntellect; } }
		public int BaseResolve { get { return this.CharacterStatsComponent.BaseResolve; } }
		public SkillValue[] SkillsList { get { return this.CharacterStatsComponent.SkillsList; } }
		public bool ImmuneToEngagement { get { return this.CharacterStatsComponent.ImmuneToEngagement; } }
		public bool ImmuneToAttacks { get { return this.CharacterStatsComponent.ImmuneToAttacks; } }
		public PerceptionAdjustment PerceptionType { get { return this.CharacterStatsComponent.PerceptionType; } }
		public StealthDetectionGameData StealthDetection { get { return this.CharacterStatsComponent.StealthDetection; } }
		public Guid StealthDetectionID { get { return this.CharacterStatsComponent.StealthDetectionID; } }
		public ChangeStrengthGameData StealingAdjustment { get { return this.CharacterStatsComponent.StealingAdjustment; } }
		public Guid StealingAdjustmentID { get { return this.CharacterStatsComponent.StealingAdjustmentID; } }
		public int StartingMaxEngageableEnemyCount { get { return this.CharacterStatsComponent.StartingMaxEngageableEnemyCount; } }
		public float StartingAttackSpeedMultiplier { get { return this.CharacterStatsComponent.StartingAttackSpeedMultiplier; } }
		public float StartingRateOfFireMultiplier { get { return this.CharacterStatsComponent.StartingRateOfFireMultiplier; } }
		public float StartingReloadTimeMultiplier { get { return this.CharacterStatsComponent.StartingReloadTimeMultiplier; } }
		public PersonalityGameData Personality { get { return this.CharacterStatsComponent.Personality; } }
		public Guid PersonalityID { get { return this.CharacterStatsComponent.PersonalityID; } }
		public AnimationAudioEventListGameData AnimationAudioEventList { get { return this.CharacterStatsComponent.AnimationAudioEventList; } }
		public Guid AnimationAudioEventListID { get { return this.CharacterStatsComponent.AnimationAudioEventListID; } }
		public int MinLevelAdjustment { get { return this.CharacterStatsComponent.MinLevelAdjustment; } }
		public int MaxLevelAdjustment { get { return this.CharacterStatsComponent.MaxLevelAdjustment; } }
		public bool IsNamedCharacter { get { return this.CharacterStatsComponent.IsNamedCharacter; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			this.CharacterStatsComponent = GetComponent(typeof(CharacterStatsComponent)) as CharacterStatsComponent;
			// Substitutes the shared empty component when none is attached, so the forwarding
			// properties have a target.
			if(this.CharacterStatsComponent == null)
			{
				this.CharacterStatsComponent = global::Game.GameData.CharacterStatsComponent.Empty;
			}
		}

		/// <summary>
		/// Priority order: the creature type's base stats win. Next comes the progression table's
		/// default class, unless its type is NONE. Otherwise the empty base stats are returned.
		/// </summary>
		public BaseStatsGameData DefaultBaseStats
		{
			get
			{
				if(!IsNullOrEmpty(CreatureTypeGD))
				{
					return CreatureTypeGD.BaseStats;
				}
				else
				if(!IsNullOrEmpty(CharacterProgressionTable) && CharacterProgressionTable.DefaultClass.Type != CharacterClass.NONE)
				{
					return CharacterProgressionTable.DefaultClass.BaseStats;
				}
				return BaseStatsGameData.Empty;
			}
		}

		public int GetCharacterLevel()
		{
			int l = this.BaseClassLevel;
			return l;
		}

		public float GetBaseMaxHealth(int level, bool isPartyMember)
		{
			// Health grows linearly from level 1, then difficulty scales it. With MaxHealth 40 and
			// HealthPerLevel 10, level 5 gives (40 + 4 × 10) = 80 before the multiplier, and level
			// 1 gives just 40.
			return ((DefaultBaseStats.MaxHealth + (level - 1) * DefaultBaseStats.HealthPerLevel) * CharacterStatsUtility.GetDifficultyHealthMult(isPartyMember));
		}

		/// <summary>
		/// With an instance, a creature type supplies the defense directly. Otherwise the class
		/// defenses are summed and divided with integer division by the instance's class count:
		/// classes with 20 and 15 give 35 / 2 = 17. When no class qualifies, 0 is returned. Without
		/// an instance, DefaultBaseStats is used.
		/// </summary>
		public int CalculateBaseStatsBaseDefense(DefenseType defenseType, CharacterStats instance, StatBreakdown breakdown = null)
		{
			if(instance != null)
			{
				if(!IsNullOrEmpty(instance.CreatureType))
				{
					return instance.CreatureType.BaseStats.GetBaseDefense(defenseType);
				}

				int n = 0;
				int c = 0;

				foreach(var characterClassLevelData in instance.GetAllClassLevelData())
				{
					var characterClassGameData = CustomGameDataLookup.GetCharacterClassGameDataObject(characterClassLevelData.Key);
					if(!IsNullOrEmpty(characterClassGameData) && characterClassLevelData.Value.HasClass())
					{
						n += characterClassGameData.BaseStats.GetBaseDefense(defenseType);
						c++;
					}
				}
				if(c > 0)
				{
					n = n / IHasCharacterClassesUtility.GetClassCount(instance);
				}
				return n;
			}
			else
			{
				return DefaultBaseStats.GetBaseDefense(defenseType);
			}
		}

		public int CalculateBaseDefense(DefenseType defenseType, CharacterStats instance, StatBreakdown breakdown = null)
		{
			// The breakdown label is replaced by the instance's class title only when a breakdown
			// and an instance exist and the title string ID is 0 or more.
			if(breakdown != null && instance != null && IHasCharacterClassesUtility.GetClassTitleStringID(instance) >= 0)
			{
				breakdown.OverrideBaseValueString = instance.CharacterClassTitle;
			}
			// The base defense is set first, then the level bonus is added. The level comes from
			// the instance when its bool conversion is true, and from BaseClassLevel otherwise.
			int defaultDefense = StatBreakdown.SetBaseValue(breakdown, CalculateBaseStatsBaseDefense(defenseType, instance, breakdown));
			defaultDefense += StatBreakdown.AddAdditiveBonus(breakdown, CharacterStatsUtility.GetDefenseBonusFromLevel(!instance ? this.GetCharacterLevel() : instance.Level), StringTableType.Gui, (int)GuiStringTable.Index.AdditiveBonus_Level);
			// Attribute bonuses per defense: Deflect uses the Resolve deflection bonus, Fortitude
			// uses Might and Constitution, Reflex uses Dexterity and Perception, and Will uses
			// Intellect and Resolve. Any other DefenseType adds nothing.
			switch(defenseType)
			{
				case DefenseType.Deflect:
					defaultDefense += StatBreakdown.AddAdditiveBonus(breakdown, CharacterStatsUtility.GetStatBonusDeflection(!instance ? CalculateBaseAttribute(AttributeType.Resolve) : instance.CalculateAttribute(AttributeType.Resolve)), StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Resolve));
					break;

				case DefenseType.Fortitude:
					defaultDefense += AddBaseDefenseBonus(AttributeType.Might, instance, breakdown);
					defaultDefense += AddBaseDefenseBonus(AttributeType.Constitution, instance, breakdown);
					break;

				case DefenseType.Reflex:
					defaultDefense += AddBaseDefenseBonus(AttributeType.Dexterity, instance, breakdown);
					defaultDefense += AddBaseDefenseBonus(AttributeType.Perception, instance, breakdown);
					break;

				case DefenseType.Will:
					defaultDefense += AddBaseDefenseBonus(AttributeType.Intellect, instance, breakdown);
					defaultDefense += AddBaseDefenseBonus(AttributeType.Resolve, instance, breakdown);
					break;
			}
			return defaultDefense;
		}

		private int AddBaseDefenseBonus(AttributeType attribute, CharacterStats instance, StatBreakdown breakdown = null)
		{
			// Uses the instance's current attribute when the instance's bool conversion is true,
			// and this record's clamped base attribute otherwise.
			int value = (!instance) ? CalculateBaseAttribute(attribute) : instance.CalculateAttribute(attribute);

			// Records the bonus under the attribute's name in the breakdown, and returns only the
			// bonus, never the attribute itself.
			int bonus = StatBreakdown.AddAdditiveBonus(breakdown, CharacterStatsUtility.GetStatDefenseTypeBonus(value), StringTableType.Gui, GuiStringTable.GetAttributeTypeID(attribute));

			return bonus;
		}

		/// <summary>
		/// Bestiary accuracy is the level bonus plus the perception bonus plus the larger of the
		/// melee and ranged accuracy bonuses. The perception bonus uses BasePerception without race
		/// or culture modifiers. 15 more is added when the current difficulty is POTD.
		/// </summary>
		public int CalculateBaseAccuracyForBestiary()
		{
			int accuracy = 0;

			accuracy +=	CharacterStatsUtility.GetAccuracyBonusFromLevel(this.BaseClassLevel);
			accuracy +=	CharacterStatsUtility.GetStatBonusAccuracy(this.BasePerception);

			accuracy += Mathf.Max(DefaultBaseStats.MeleeAccuracyBonus, DefaultBaseStats.RangedAccuracyBonus);

			// Checks GameState.Instance through its bool conversion first, so the difficulty bonus
			// is skipped when there is no game state.
			if(GameState.Instance && GameState.Instance.IsDifficultyPotd)
			{
				accuracy += 15;
			}

			return accuracy;
		}

		/// <summary>
		/// Sums the base score with the race and culture modifiers, with a floor of 1. For example,
		/// base 10 with race -2 and culture -9 gives -1, which is raised to 1. An attribute not
		/// listed in the switch throws NotSupportedException.
		/// </summary>
		public int CalculateBaseAttribute(AttributeType attribute)
		{
			switch(attribute)
			{
				case AttributeType.Constitution:
					return Mathf.Max(1, this.BaseConstitution + this.Race.Constitution + this.Culture.Constitution);

				case AttributeType.Dexterity:
					return Mathf.Max(1, this.BaseDexterity + this.Race.Dexterity + this.Culture.Dexterity);

				case AttributeType.Intellect:
					return Mathf.Max(1, this.BaseIntellect + this.Race.Intellect + this.Culture.Intellect);

				case AttributeType.Might:
					return Mathf.Max(1, this.BaseMight + this.Race.Might + this.Culture.Might);

				case AttributeType.Perception:
					return Mathf.Max(1, this.BasePerception + this.Race.Perception + this.Culture.Perception);

				case AttributeType.Resolve:
					return Mathf.Max(1, this.BaseResolve + this.Race.Resolve + this.Culture.Resolve);
			}
			throw new NotSupportedException();
		}

		public float CalculateArmorRating(DamageType dmgType, StatBreakdown breakdown = null)
		{
			// Reads the equipment set attached to this object and passes no instance. Without an
			// equipment set the rating is 0.
			EquipmentSetComponent equipmentSet = GetComponent<EquipmentSetComponent>();
			if(equipmentSet != null)
			{
				return equipmentSet.CalculateArmorRating(dmgType, null, breakdown);
			}
			return 0;
		}

		public object GetPropertyByIndex(IndexableStat stat)
		{
			// Returns boxed numbers, strings or objects, depending on the stat. Health is a
			// whole-number string, and Race is the RaceGameData object itself. Defenses pass a
			// null instance, so they use base values only. Stats a bestiary entry formats itself
			// throw here, and unknown stats return null.
			EquipmentSetComponent equipmentSet = GetComponent<EquipmentSetComponent>();
			switch(stat)
			{
				case IndexableStat.Abilities:
					throw new NotSupportedException();

				case IndexableStat.Accuracy:
					return CalculateBaseAccuracyForBestiary();

				case IndexableStat.ArmorRating:
					if(equipmentSet != null)
					{
						return equipmentSet.CalculateArmorRating(DamageType.All);
					}
					return 0;

				case IndexableStat.Deflection:
					return CalculateBaseDefense(DefenseType.Deflect, null);

				case IndexableStat.Dexterity:
					return CalculateBaseAttribute(AttributeType.Dexterity);

				case IndexableStat.Fortitude:
					return CalculateBaseDefense(DefenseType.Fortitude, null);

				case IndexableStat.Health:
					return GetBaseMaxHealth(GetCharacterLevel(), false).ToString("#0");

				case IndexableStat.Intellect:
					return CalculateBaseAttribute(AttributeType.Intellect);

				case IndexableStat.Constitution:
					return CalculateBaseAttribute(AttributeType.Constitution);

				case IndexableStat.Perception:
					return CalculateBaseAttribute(AttributeType.Perception);

				case IndexableStat.Immunities:
					throw new NotSupportedException();

				case IndexableStat.Level:
					return GetCharacterLevel();

				case IndexableStat.Might:
					return CalculateBaseAttribute(AttributeType.Might);

				case IndexableStat.Name:
					return GetDisplayName(this.Gender);

				case IndexableStat.PrimaryDamage:
					throw new NotSupportedException();

				case IndexableStat.Race:
					return this.Race;

				case IndexableStat.Reflexes:
					return CalculateBaseDefense(DefenseType.Reflex, null);

				case IndexableStat.Resolve:
					return CalculateBaseAttribute(AttributeType.Resolve);

				case IndexableStat.SecondaryDamage:
					throw new NotSupportedException();

				case IndexableStat.SpecialArmorRatings:
					{
						if(equipmentSet != null)
						{
							float baseArmorRating = equipmentSet.CalculateArmorRating(DamageType.All);
							List<string> specialArmorRatingsStr = new List<string>();

							// Walks every damage type from Slash up to MAX. It lists an immunity,
							// or a rating that differs from the all-types rating by exact float
							// comparison. If nothing differs, the joined result is built from an
							// empty list.
							for(DamageType dType = DamageType.Slash; dType < DamageType.MAX; ++dType)
							{
								if(equipmentSet.IsImmuneToDamageType(dType))
								{
									specialArmorRatingsStr.Add(GuiStringTable.GetDamageTypeString(dType) + ": " + GuiStringTable.GetText((int)GuiStringTable.Index.IMMUNE));
								}
								else
								{
									float armorRating = equipmentSet.CalculateArmorRating(dType);

									if(armorRating != baseArmorRating)
									{
										specialArmorRatingsStr.Add(GuiStringTable.GetDamageTypeString(dType) + ": " + armorRating.ToString("#0"));
									}
								}
							}
							return TextUtils.Join(GuiStringTable.Comma(), specialArmorRatingsStr, true, false);
						}
						return string.Empty;
					}

				case IndexableStat.Will:
					return CalculateBaseDefense(DefenseType.Will, null);

				default:
					return null;
			}
		}

		/// <summary>
		/// On first call, maps the default class to BaseClassLevel and, if a multiclass is set,
		/// maps it to the same level. The cached dictionary itself is returned, so a caller's edits
		/// persist in later calls.
		/// </summary>
		public Dictionary<CharacterClass, CharacterClassLevelData> GetAllClassLevelData()
		{
			if(m_classLevelData == null)
			{
				m_classLevelData = DictionaryHelper.CreateWithEnumKey<CharacterClass, CharacterClassLevelData>(maxCapacity: 12);

				m_classLevelData[(CharacterClass)CharacterProgressionTable.DefaultClass] = new CharacterClassLevelData((CharacterClass)CharacterProgressionTable.DefaultClass);
				m_classLevelData[(CharacterClass)CharacterProgressionTable.DefaultClass].ClassLevel = this.BaseClassLevel;

				if(!IsNullOrEmpty(CharacterProgressionTable.MultiClass))
				{
					m_classLevelData[(CharacterClass)CharacterProgressionTable.MultiClass] = new CharacterClassLevelData((CharacterClass)CharacterProgressionTable.MultiClass);
					m_classLevelData[(CharacterClass)CharacterProgressionTable.MultiClass].ClassLevel = this.BaseClassLevel;
				}
			}
			return m_classLevelData;
		}

		public int GetTotalAttributePoints()
		{
			// Subtracts 60 from the sum of the six base scores. Six scores of 10 give 0, and Might
			// 13 with the other five at 10 gives 3.
			return BaseConstitution + BaseDexterity + BaseIntellect + BaseMight + BasePerception + BaseResolve - 60;
		}

		public string GetName(Gender gender)
		{
			// Satisfies IDisplayName by returning the gendered display name.
			return GetDisplayName(gender);
		}
	}
}
