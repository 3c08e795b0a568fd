/*
 * Wraps one ability definition and turns its data into player-facing text and numbers. Nearly
 * every property reads through to the GenericAbilityComponent that AssignComponentLinks attaches,
 * so that method must run before any of them is read. Cost, damage, duration and the other scaled
 * values start from the component's data, then the caller's runtime ability instance and the
 * owner's CharacterStats adjust them. Tooltip and inspect text is built in a fixed order: intro
 * block (readiness, class, upgrade source, keywords, cost, prerequisites), then attack, noise and
 * status-effect lines, then hooks that subclasses override.
 */
using System.Collections.Generic;
using System.Linq;
using Onyx;

namespace Game.GameData
{
	public class GenericAbilityGameData :
		ProgressionUnlockableGameData,
		IAbilityTooltipContent,
		IInspectable,
		IKeywordSource,
		IStatusEffectContextDataSource,
		IStatusEffectOriginLite,
		IDisplayName,
		IIcon,
		IStatusEffectContextSource
	{
		/// <summary>
		/// Backing field for Empty; it stays null until the first read of Empty.
		/// </summary>
		private static GenericAbilityGameData s_empty;

		/// <summary>
		/// Shared placeholder instance. It is built and initialised on first access, and every
		/// later read returns that same object.
		/// </summary>
		public static GenericAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Assigned only in AssignComponentLinks, and never left null there. Before that call it is
		/// null, so every pass-through property below would throw.
		/// </summary>
		public GenericAbilityComponent GenericAbilityComponent { get; private set; }
		public List<KeywordGameData> Keywords { get { return GenericAbilityComponent.Keywords; } }

		public int DisplayName { get { return GenericAbilityComponent.DisplayName; } }
		public string GetDisplayName() { return GenericAbilityComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return GenericAbilityComponent.GetDisplayName(gender); }

		public int Description { get { return GenericAbilityComponent.Description; } }
		public string GetDescription() { return GenericAbilityComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return GenericAbilityComponent.GetDescription(gender); }

		public AbilityDatabaseString[] UpgradeDescriptions { get { return GenericAbilityComponent.UpgradeDescriptions; } }

		public GenericAbilityGameData UpgradedFrom { get { return GenericAbilityComponent.UpgradedFrom; } }
		public System.Guid UpgradedFromID { get { return GenericAbilityComponent.UpgradedFromID; } }

		public ChatterAbilityVocalization Vocalization { get { return GenericAbilityComponent.Vocalization; } }

		public string Icon { get { return GenericAbilityComponent.Icon; } }

		public CooldownType UsageType { get { return GenericAbilityComponent.UsageType; } }
		public int UsageValue { get { return GenericAbilityComponent.UsageValue; } }

		public CharacterClass AbilityClass { get { return GenericAbilityComponent.AbilityClass; } }
		public int AbilityLevel { get { return GenericAbilityComponent.AbilityLevel; } }

		public bool IsPassive { get { return GenericAbilityComponent.IsPassive; } }
		public bool TriggerOnHit { get { return GenericAbilityComponent.TriggerOnHit; } }
		public bool IsModal { get { return GenericAbilityComponent.IsModal; } }
		public ModalGroupGameData ModalGroup { get { return GenericAbilityComponent.ModalGroup; } }
		public System.Guid ModalGroupID { get { return GenericAbilityComponent.ModalGroupID; } }
		public bool IsCombatOnly { get { return GenericAbilityComponent.IsCombatOnly; } }
		public bool IsNonCombatOnly { get { return GenericAbilityComponent.IsNonCombatOnly; } }
		public bool HideFromUI { get { return GenericAbilityComponent.HideFromUI; } }
		public bool HideFromCombatLog { get { return GenericAbilityComponent.HideFromCombatLog; } }
		public AbilityUniqueSetType UniqueSet { get { return GenericAbilityComponent.UniqueSet; } }

		public NoiseLevelGameData NoiseLevel { get { return GenericAbilityComponent.NoiseLevel; } }
		public System.Guid NoiseLevelID { get { return GenericAbilityComponent.NoiseLevelID; } }

		public float DurationOverride { get { return GenericAbilityComponent.DurationOverride; } }
		public bool ClearsOnMovement { get { return GenericAbilityComponent.ClearsOnMovement; } }
		public bool CannotActivateWhileInStealth { get { return GenericAbilityComponent.CannotActivateWhileInStealth; } }
		public bool CannotActivateWhileInvisible { get { return GenericAbilityComponent.CannotActivateWhileInvisible; } }

		public PrerequisiteData ActivationPrerequisites { get { return GenericAbilityComponent.ActivationPrerequisites; } }
		public PrerequisiteData ApplicationPrerequisites { get { return GenericAbilityComponent.ApplicationPrerequisites; } }
		public PrerequisiteData DeactivationPrerequisites { get { return GenericAbilityComponent.DeactivationPrerequisites; } }

		public GenericAbilityLevelScaling PowerLevelScaling { get { return GenericAbilityComponent.PowerLevelScaling; } }

		public List<KeywordGameData> StatusEffectKeywords { get { return GenericAbilityComponent.StatusEffectKeywords; } }
		public List<StatusEffectGameData> StatusEffects { get { return GenericAbilityComponent.StatusEffects; } }

		public GenericAbilityVisualEffect[] VisualEffects { get { return GenericAbilityComponent.VisualEffects; } }

		public MaterialReplacementGameData SelfMaterialReplacement { get { return GenericAbilityComponent.SelfMaterialReplacement; } }
		public System.Guid SelfMaterialReplacementID { get { return GenericAbilityComponent.SelfMaterialReplacementID; } }

		public AttackBaseGameData Attack { get { return GenericAbilityComponent.Attack; } }
		public System.Guid AttackID { get { return GenericAbilityComponent.AttackID; } }

		public OEIFormats.FlowCharts.ConditionalScript AITargetingConditional { get { return GenericAbilityComponent.AITargetingConditional; } }

		public AbilityAudioEventListGameData AudioEventList { get { return GenericAbilityComponent.AudioEventList; } }
		public System.Guid AudioEventListID { get { return GenericAbilityComponent.AudioEventListID; } }


		public const string DataTypeID = "07e64617-1712-4cc0-b72a-d513a5dbcfae";
		public const string BundleName = "abilities";

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The "as" cast yields null both when no component is found and when the result has
			// another type. Either case falls back to the shared empty component, so later reads
			// never meet a null component.
			GenericAbilityComponent = GetComponent(typeof(GenericAbilityComponent)) as GenericAbilityComponent;
			if (GenericAbilityComponent == null)
			{
				GenericAbilityComponent = Game.GameData.GenericAbilityComponent.Empty;
			}
		}

		#region Ability-specific GameData Accessors

		/// <summary>
		/// Spells read the caster target and everything else reads the self target.
		/// GetAbilityTarget uses this unless a subclass overrides it.
		/// </summary>
		public virtual FormattableTarget GetSelfTarget()
		{
			return IsSpell ? StatBlockUtils.TARGET_CASTER : StatBlockUtils.TARGET_SELF;
		}

		/// <summary>
		/// The base version ignores the AI controller and returns the configured attack. Subclasses
		/// can override it to pick an attack per controller.
		/// </summary>
		public virtual AttackBaseGameData GetAttackData(AIController aiController)
		{
			return this.Attack;
		}

		// These are all of the ability types that count as "spells" for special effects and sounds

		public bool IsSpell { get { return IsSpellUsageType || (IsAccruedResourceUsageType && (AbilityClass == CharacterClass.Chanter || AbilityClass == CharacterClass.Cipher)); } }

		/// <summary>
		/// Passive and modal abilities never report a noise level. GetEffectsString checks this
		/// before it adds the noise line.
		/// </summary>
		public bool MakeNoise { get { return !IsPassive && !IsModal; } }

		public bool IsSpellUsageType { get { return UsageType == CooldownType.Spell; } }
		public bool IsClassPoolUsageType { get { return UsageType == CooldownType.ClassPowerPool; } }
		public bool IsAccruedResourceUsageType { get { return UsageType == CooldownType.ClassAccruedResource; } }

		/// <summary>
		/// Works out the resource cost the owner actually pays. The order is: the data's
		/// UsageValue, then the instance's AdditionalUse ability mods (skipped when instance is
		/// null), then the owner's additive and multiplicative resource-cost status effects
		/// (skipped when owner has no CharacterStats). The result is rounded up, so 4.5 becomes 5
		/// and 4.0 stays 4.
		/// </summary>
		public int GetUsageValue(GenericAbility instance, UnityEngine.GameObject owner)
		{
			AdjustedValue cost = UsageValue;
			// Cleared before any modifier is applied. The only rounding in this method is the
			// final CeilToInt.
			cost.TreatAsInt = false;
			if (instance != null)
			{
				cost = instance.AdjustValueByAbilityMods(cost, AbilityModType.AdditionalUse);
			}

			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(owner);
			if (stats != null)
			{
				// The additive query runs before the multiplier query. Both pass this ability as
				// the keyword source and its class, so effects filtered by keyword or class apply
				// only when they match this ability.
				cost.Add(stats.StatusEffectManager.CalculateValueForStat(StatusEffectType.ModifyResourceCost, new StatusEffectQueryParams { KeywordSource = this, Class = AbilityClass }, null));
				cost.Multiply(stats.StatusEffectManager.CalculateValueForStat(StatusEffectType.ModifyResourceCostMult, new StatusEffectQueryParams { KeywordSource = this, Class = AbilityClass }, null));
			}
			return UnityEngine.Mathf.CeilToInt(cost);
		}

		/// <summary>
		/// Joins the description with each upgrade description, putting a blank line between them.
		/// For example, "A" with upgrades "B" and "C" gives "A\n\nB\n\nC". A negative Description
		/// id returns an empty string, and the upgrade texts are then skipped as well.
		/// </summary>
		public string GetFullDescription()
		{
			if (Description >= 0)
			{
				string full = GetDescription();
				for (int i = 0; i < UpgradeDescriptions.Length; ++i)
				{
					full = full + "\n\n" + UpgradeDescriptions[i].GetString();
				}
				return full;
			}
			return string.Empty;
		}

		/// <summary>
		/// True when any directly listed status effect uses its duration time, or when a non-empty
		/// attack reports one. The attack is only checked if the own-effects test fails.
		/// </summary>
		public bool HasStatusEffectWithDuration
		{
			get
			{
				return StatusEffects.Any(effect => effect.DurationType == StatusEffectDurationType.UseDurationTime) ||
					(!DataObject.IsNullOrEmpty(Attack) && Attack.HasStatusEffectWithDuration());
			}
		}

		/// <summary>
		/// Only the attack's status effects are inspected here; the ability's own StatusEffects
		/// list is not. Without an attack the result is false.
		/// </summary>
		public bool HasOffensiveDamageDealingStatusEffect
		{
			get
			{
				return !DataObject.IsNullOrEmpty(Attack) && Attack.StatusEffects.Any(StatusEffectUtility.IsStatusEffectDamageDealing);
			}
		}

		// The Ability IS a healing ability OR has a status effect that heals
		public bool HasHealingStatusEffect
		{
			get
			{
				return StatusEffects.Any(StatusEffectUtility.IsStatusEffectHealing) ||
					(!DataObject.IsNullOrEmpty(Attack) && Attack.StatusEffects.Any(StatusEffectUtility.IsStatusEffectHealing));
			}
		}

		/// <summary>
		/// Follows the UpgradedFrom chain to its root and returns that root's AbilityLevel. For
		/// example, a level 5 ability upgraded from a level 3 one, which was itself upgraded from a
		/// level 1 one, returns 1.
		/// </summary>
		private int GetBaseAbilityLevel()
		{
			if (!DataObject.IsNullOrEmpty(UpgradedFrom))
			{
				return UpgradedFrom.GetBaseAbilityLevel();
			}
			else
			{
				return AbilityLevel;
			}
		}

		/// <summary>
		/// The number of levels the caster is above the root ability. For example, a current power
		/// level of 7 against a root level of 1 gives 6. All Adjust methods below pass this delta,
		/// not the raw level.
		/// </summary>
		private int GetPowerLevelDelta(int currentPowerLevel)
		{
			return currentPowerLevel - GetBaseAbilityLevel();
		}

		/// <summary>
		/// Every Adjust method uses the same rule. Passive abilities, and abilities with their own
		/// non-empty PowerLevelScaling, scale through that per-ability scaling. All others scale
		/// through the global ability settings. A passive ability with empty scaling therefore
		/// still goes to its own (empty) scaling object.
		/// </summary>
		public AdjustedValue AdjustDamage(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustDamage(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustDamage(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}

		/// <summary>
		/// Duration scaling follows the same passive-or-own-scaling rule, with the same level
		/// delta.
		/// </summary>
		public AdjustedValue AdjustDuration(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustDuration(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustDuration(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}

		/// <summary>
		/// Bounce counts follow the same passive-or-own-scaling rule, with the same level delta.
		/// </summary>
		public AdjustedValue AdjustBounceCount(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustBounceCount(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustBounceCount(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}

		/// <summary>
		/// Projectile counts follow the same passive-or-own-scaling rule, with the same level
		/// delta.
		/// </summary>
		public AdjustedValue AdjustProjectileCount(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustProjectileCount(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustProjectileCount(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}

		/// <summary>
		/// Accuracy follows the same passive-or-own-scaling rule, with the same level delta.
		/// </summary>
		public AdjustedValue AdjustAccuracy(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustAccuracy(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustAccuracy(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}
		
		/// <summary>
		/// Penetration follows the same passive-or-own-scaling rule, with the same level delta.
		/// </summary>
		public AdjustedValue AdjustPenetration(AdjustedValue baseValue, int currentPowerLevel, StatBreakdown breakdown = null)
		{
			if (IsPassive || !LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return PowerLevelScaling.AdjustPenetration(baseValue, GetPowerLevelDelta(currentPowerLevel), this, breakdown);
			}
			else
			{
				return AbilitySettingsGameData.Instance.AdjustPenetration(this, baseValue, GetPowerLevelDelta(currentPowerLevel), breakdown);
			}
		}
		#endregion


		#region IAbilityTooltipContent
		/// <summary>
		/// Appends to the caller's buffer without clearing it first, so entries already in the
		/// buffer are kept.
		/// </summary>
		public void GetContextStatusEffectData(System.Collections.Generic.List<StatusEffectGameData> buffer)
		{
			buffer.AddRange(StatusEffects);
		}

		public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
		{
			// A plain tooltip has no runtime instance, so readiness, cost and prerequisite lines
			// are left out.
			return GetTooltipContentHelper(null, owner, StatusEffectFormatMode.Tooltip, advancedMode);
		}

		/// <summary>
		/// Assembles the short tooltip in this order: intro block, blank line, trimmed flavor text
		/// with a blank line (only when present), the right-click hint, and the shift hint. The
		/// shift hint appears only when the intro block reported keyword icons. The final Trim
		/// drops the trailing newline.
		/// </summary>
		public string GetTooltipContentHelper(GenericAbility instance, UnityEngine.GameObject owner, StatusEffectFormatMode mode = StatusEffectFormatMode.Tooltip, bool advancedMode = false)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

			bool containedIcons = GetIntroBlock(stringBuilder, instance, owner, mode, advancedMode, StatBlockUtils.StringKeyColors.Default);
			stringBuilder.AppendLine();

			string flavorText = GetFlavorText();
			if (!string.IsNullOrEmpty(flavorText))
			{
				stringBuilder.AppendLine(flavorText.Trim());
				stringBuilder.AppendLine();
			}
			stringBuilder.AppendLine(GuiStringTable.RightClickForDetails());
			if (containedIcons)
			{
				stringBuilder.AppendLine(GuiStringTable.HoldShiftForMore());
			}

			return stringBuilder.ToString().Trim();
		}

		/// <summary>
		/// Effect lines gathered by GetString go into stringEffects rather than the main text. They
		/// are appended under a heading only when at least one was collected.
		/// </summary>
		public string GetStringFlat(GenericAbility instance, UnityEngine.GameObject owner, StatusEffectFormatMode mode)
		{
			StringEffects stringEffects = new StringEffects();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

			stringBuilder.AppendLine(GetString(instance, owner, stringEffects, mode, StatBlockUtils.StringKeyColors.Default));

			if (stringEffects.Count > 0)
			{
				stringBuilder.AppendLine(GuiStringTable.GetText(1604));
				stringBuilder.AppendLine(StatBlockUtils.StringEffects(stringEffects, true));
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes the intro block with advanced keyword display off, then the effects section, both
		/// with the given colour.
		/// </summary>
		public string GetString(GenericAbility instance, UnityEngine.GameObject owner, StringEffects stringEffects, StatusEffectFormatMode mode, StatBlockUtils.StringKeyColors color)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

			GetIntroBlock(stringBuilder, instance, owner, mode, false, color);
			GetEffectsString(stringBuilder, instance, owner, mode, stringEffects, color);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes the header lines in a fixed order and returns whether the keywords written carry
		/// icons. The not-ready reason appears only outside the inspect window, when an instance is
		/// given, the ability is not ready and a reason string exists. The combat-only line appears
		/// only in the inspect window. The party bar skips class, upgrade-source, keyword and cost
		/// lines. Prerequisites are still written there when an instance is given.
		/// </summary>
		private bool GetIntroBlock(System.Text.StringBuilder stringBuilder, GenericAbility instance, UnityEngine.GameObject owner, StatusEffectFormatMode mode, bool advancedMode, StatBlockUtils.StringKeyColors color)
		{
			bool containedIcons = false;

			if (mode != StatusEffectFormatMode.InspectWindow)
			{
				if (instance != null)
				{
					string whyReason = GuiStringTable.GetNotReadyString(instance.WhyNotReady, Gender.Neuter, instance.AbilityClass);
					// The reason string is looked up before the readiness test, so it is built
					// even when the ability is ready and nothing is shown.
					if (!instance.Ready && !string.IsNullOrEmpty(whyReason))
					{
						stringBuilder.AppendLine(TextTagging.ColorizeText(whyReason, UnityEngine.Color.red));
					}
				}
			}
			else if (IsCombatOnly)
			{
				// For now we only care about showing combat-only in the inspect window, since the tooltip is mostly used for combat.
				stringBuilder.AppendLine(GuiStringTable.GetText(457));
			}

			// Show the class that grants this spell, and indicate if it's a spell or some kind of power.
			if (mode != StatusEffectFormatMode.PartyBar && AbilityClass != CharacterClass.Empty && instance != null)
			{
				// The branch is gated on the data's AbilityClass, but the class looked up here
				// comes from the runtime instance.
				CharacterClassGameData characterClass = CustomGameDataLookup.GetCharacterClassGameDataObject(instance.AbilityClass);
				// The label is chosen in this order: spell identifier, modal, passive, then the
				// general power text. A modal spell is therefore labelled as a spell.
				string spellUsageType = IsSpell ? characterClass.GetSpellIdentifierString() : IsModal ? GuiStringTable.GetText(3057) : IsPassive ? GuiStringTable.GetText(3053) : GuiStringTable.GetText(3054);
				// Level zero or below prints only the class label. Higher levels get an ordinal
				// prefix, for example 2 becomes the second-level form.
				if (AbilityLevel <= 0)
				{
					stringBuilder.AppendGuiFormat(3937, spellUsageType.Format(characterClass.GetDisplayName(Gender.Neuter)));
				}
				else
				{
					stringBuilder.AppendGuiFormat(1485, Ordinal.Get(AbilityLevel), spellUsageType.Format(characterClass.GetDisplayName(Gender.Neuter)));
				}
				stringBuilder.AppendLine();
			}
			if (mode != StatusEffectFormatMode.PartyBar && !DataObject.IsNullOrEmpty(UpgradedFrom))
			{
				stringBuilder.AppendGuiFormat(2650, GameDataUtility.GetDisplayNameWithLink(UpgradedFrom));
				stringBuilder.AppendLine();
			}

			// Get Keywords, which has icons & descriptions
			if (mode != StatusEffectFormatMode.PartyBar && Keywords.Count > 0)
			{
				// Set to true if any keyword has both a name and an icon. GetTooltipContentHelper
				// uses this to decide on the shift hint.
				containedIcons = Keywords.Any(KeywordGameData.HasNameAndIconLambda);
				string resultString;

				// Advanced mode shows an icon and a name side by side. Normal mode shows only the
				// icon when one exists.
				if (advancedMode)
				{
					resultString = TextUtils.FuncJoin(GetKeywordDescAdvanced, Keywords, GuiStringTable.Comma());
				}
				else
				{
					resultString = TextUtils.FuncJoin(GetKeywordDesc, Keywords, GuiStringTable.Comma());
				}

				if (!string.IsNullOrEmpty(resultString))
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3055), color, resultString));
				}
			}

			// Get Opposing Keywords, which has icons & descriptions
			IEnumerable<KeywordGameData> opposingKeywords = AbilitySettingsGameData.Instance.GetOpposingKeywords(Attack.GetKeywords());
			if (opposingKeywords.Any())
			{
				// When opposing keywords exist, the flag is reassigned from them alone. The return
				// value then reflects only the opposing set.
				containedIcons = opposingKeywords.Any(KeywordGameData.HasNameAndIconLambda);
				string resultString;

				if (advancedMode)
				{
					resultString = TextUtils.FuncJoin(GetKeywordDescAdvanced, opposingKeywords, GuiStringTable.Comma());
				}
				else
				{
					resultString = TextUtils.FuncJoin(GetKeywordDesc, opposingKeywords, GuiStringTable.Comma());
				}

				if (!string.IsNullOrEmpty(resultString))
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3069), color, resultString));
				}
			}

			// Cost and prerequisites need a runtime instance. Without one, for example in a plain
			// tooltip, neither line is written.
			if (instance != null)
			{
				if (mode != StatusEffectFormatMode.PartyBar)
				{
					string costString = GetCostString(instance, owner);
					if (!string.IsNullOrEmpty(costString))
					{
						stringBuilder.AppendLine(costString.Trim());
					}
				}

				string prereqString = GetPrerequisiteString(instance, owner);
				if (!string.IsNullOrEmpty(prereqString))
				{
					stringBuilder.AppendLine(prereqString.Trim());
				}
			}

			return containedIcons;
		}

		/// <summary>
		/// No icon: the name, or an empty string when the keyword has none. With an icon, only its
		/// sprite tag is returned.
		/// </summary>
		private string GetKeywordDesc (KeywordGameData keyword)
		{
			if (string.IsNullOrEmpty(keyword.Icon))
			{
				return keyword.HasName() ? keyword.GetName() : string.Empty;
			}
			else
			{
				return TextTagging.CreateSpriteTag(keyword.GetSpriteIcon().SpriteName);
			}
		}

		/// <summary>
		/// Like GetKeywordDesc, except that a keyword with both an icon and a name gets the sprite
		/// tag followed by a space and the name.
		/// </summary>
		private string GetKeywordDescAdvanced(KeywordGameData keyword)
		{
			if (string.IsNullOrEmpty(keyword.Icon))
			{
				return keyword.HasName() ? keyword.GetName() : string.Empty;
			}
			else if (keyword.HasName())
			{
				SpriteKey sprite = keyword.GetSpriteIcon();
				return TextTagging.CreateSpriteTag(sprite.SpriteName) + " " + keyword.GetName();
			}
			else
			{
				return TextTagging.CreateSpriteTag(keyword.GetSpriteIcon().SpriteName);
			}
		}

		/// <summary>
		/// Builds the cost line from GetUsageValue. When the instance's remaining uses differ from
		/// that value, both numbers are shown through string 451. Charged, per-encounter, per-rest
		/// and per-stronghold-turn types use that text. Class resource and class pool types show
		/// only the computed cost plus the class's resource name. Any other usage type, Spell
		/// included, gives an empty string, and the caller then skips the line.
		/// </summary>
		public virtual string GetCostString(GenericAbility instance, UnityEngine.GameObject owner)
		{
			string usageString;
			int usageValue = GetUsageValue(instance, owner);
			if ((instance != null) && (instance.UsesLeft() != usageValue))
			{
				usageString = StringUtility.Format(GuiStringTable.GetText(451), instance.UsesLeft(), usageValue);
			}
			else
			{
				usageString = usageValue.ToString();
			}

			switch (UsageType)
			{
				case CooldownType.Charged:
					{
						return StatBlockUtils.FormatWC(GuiStringTable.GetText(448), StatBlockUtils.StringKeyColors.Default, usageString);
					}
				case CooldownType.ClassAccruedResource:
					{
						// Recomputes the cost rather than using usageString, so remaining uses are
						// never shown for class resources.
						return StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3056), StatBlockUtils.StringKeyColors.Default, GetUsageValue(instance, owner).ToString() + " " + CustomGameDataLookup.GetCharacterClassGameDataObject(AbilityClass).GetAccruedResourceName());
					}
				case CooldownType.ClassPowerPool:
					{
						return StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3056), StatBlockUtils.StringKeyColors.Default, GetUsageValue(instance, owner).ToString() + " " + CustomGameDataLookup.GetCharacterClassGameDataObject(AbilityClass).GetPowerPoolName());
					}
				case CooldownType.PerEncounter:
					{
						return StatBlockUtils.FormatWC(GuiStringTable.GetText(448), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format(449, usageString));
					}
				case CooldownType.PerRest:
					{
						return StatBlockUtils.FormatWC(GuiStringTable.GetText(448), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format(450, usageString));
					}
				case CooldownType.PerStrongholdTurn:
					{
						return StatBlockUtils.FormatWC(GuiStringTable.GetText(448), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format(1563, usageString));
					}
				default:
					{
						return string.Empty;
					}
			}
		}

		/// <summary>
		/// Subclasses can set OverrideActivationPrerequisiteDisplay to suppress this line.
		/// Otherwise the activation prerequisites are formatted.
		/// </summary>
		protected virtual string GetPrerequisiteString(GenericAbility instance, UnityEngine.GameObject owner)
		{
			if (OverrideActivationPrerequisiteDisplay)
			{
				return string.Empty;
			}

			return Prerequisites.GetPrerequisiteString(ActivationPrerequisites);
		}

		/// <summary>
		/// Convenience overload that passes no StringEffects collector to the full version.
		/// </summary>
		public void GetEffectsString(System.Text.StringBuilder stringBuilder, GenericAbility instance, UnityEngine.GameObject owner, StatusEffectFormatMode mode, StatBlockUtils.StringKeyColors color)
		{
			GetEffectsString(stringBuilder, instance, owner, mode, null, color);
		}

		/// <summary>
		/// Writes the attack text, or a fallback line for active abilities that have no attack.
		/// Next come the noise level, status effects, subclass extras and, when relevant,
		/// marked-prey extras. Status-effect text goes into stringEffects, not into stringBuilder,
		/// so a caller passing null for it receives only what the list formatter does with null.
		/// </summary>
		public virtual void GetEffectsString(System.Text.StringBuilder stringBuilder, GenericAbility instance, UnityEngine.GameObject owner, StatusEffectFormatMode mode, StringEffects stringEffects, StatBlockUtils.StringKeyColors color)
		{
			// The runtime attack is null when there is no instance. The data attack's GetString
			// still runs, just without runtime values.
			AttackBase attack = (instance == null) ? null : instance.Attack;

			if (!DataObject.IsNullOrEmpty(Attack))
			{
				string attackString = Attack.GetString(attack, owner, stringEffects, null, color);
				if (!string.IsNullOrEmpty(attackString))
				{
					stringBuilder.AppendLine(attackString);
				}
			}
			else if (!IsPassive)
			{
				stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3058), color, GuiStringTable.GetText(1507)));
			}

			if (MakeNoise)
			{
				stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3073), color, NoiseLevel.GetName()));
			}

			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(owner);

			if (!OverrideStatusEffectDisplay)
			{
				StatusEffectTextUtility.ListToStringEffects(new StatusEffectListFormatProvider(mode, instance), StatusEffects, this, GetAbilityTarget(), string.Empty, GetTargetType(), stringEffects);
			}

			GetAdditionalEffects(stringBuilder, instance, owner, stringEffects, mode);

			// Get a list of additional abilities that will trigger when we are marked prey
			if ((stats != null) && (attack != null) && attack.HasStatusEffect(StatusEffectType.MarkedPrey))
			{
				foreach (GenericAbility ability in stats.AbilityList.Abilities)
				{
					ability.GenericAbilityData.GetMarkedPreyEffects(stringBuilder, instance, owner, stringEffects);
				}
			}
		}

		protected virtual string FormatAbilityStringEffects(StringEffects stringEffects)
		{
			return StatBlockUtils.StringEffects(stringEffects, true, "\r", "\n");
		}

		/// <summary>
		/// Does nothing here; subclasses add ability-specific lines after the status effects.
		/// </summary>
		public virtual void GetAdditionalEffects(System.Text.StringBuilder stringBuilder, GenericAbility instance, UnityEngine.GameObject owner, StringEffects stringEffects, StatusEffectFormatMode mode)
		{
		}

		/// <summary>
		/// Does nothing here. It is called on each of the owner's abilities when this ability's
		/// attack marks prey.
		/// </summary>
		public virtual void GetMarkedPreyEffects(System.Text.StringBuilder stringBuilder, GenericAbility instance, UnityEngine.GameObject owner, StringEffects stringEffects)
		{
		}

		/// <summary>
		/// The base ability targets its user. GetEffectsString passes this to the status-effect
		/// text.
		/// </summary>
		public virtual TargetType GetTargetType()
		{
			return TargetType.Self;
		}

		public virtual bool OverrideStatusEffectDisplay { get { return false; } }
		public virtual bool OverrideActivationPrerequisiteDisplay { get { return false; } }
		public virtual FormattableTarget GetAbilityTarget()
		{
			return GetSelfTarget();
		}

		public virtual string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// Looks up the icon in the ability atlas by file name alone. For example, an Icon of
		/// "icons/fireball.png" gives the sprite name "fireball".
		/// </summary>
		public virtual SpriteKey GetSpriteIcon()
		{
			return new SpriteKey(Game.UI.UIAtlasManager.Instance.AbilityIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}
		#endregion


		#region IInspectable
		public virtual string GetStatBlock(UnityEngine.GameObject owner)
		{
			return GetStatBlockHelper(null, owner);
		}

		/// <summary>
		/// Builds the inspect-window text with no effect collector, then strips colour symbols so
		/// the stat block is plain text.
		/// </summary>
		public string GetStatBlockHelper(GenericAbility instance, UnityEngine.GameObject owner)
		{
			return NGUITools.StripColorSymbols(GetString(instance, owner, null, StatusEffectFormatMode.InspectWindow, StatBlockUtils.StringKeyColors.Default));
		}

		public virtual string GetTypeBlock()
		{
			return string.Empty;
		}

		public virtual string GetFlavorText()
		{
			return GetFullDescription();
		}
		#endregion

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, UnityEngine.GameObject owner)
		{
			return GetStatBlockEffectsHelper(null, owner, stringEffects);
		}
		/// <summary>
		/// Runs GetString only for its side effect of filling stringEffects, discards the returned
		/// text, and returns the same collector that was passed in.
		/// </summary>
		public StringEffects GetStatBlockEffectsHelper(GenericAbility instance, UnityEngine.GameObject owner, StringEffects stringEffects)
		{
			GetString(instance, owner, stringEffects, StatusEffectFormatMode.InspectWindow, StatBlockUtils.StringKeyColors.Default);
			return stringEffects;
		}

		public virtual InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Large;
		}

		#region IKeywordSource
		/// <summary>
		/// Lazy sequence, produced in this order: the ability's keywords, each status effect's
		/// keywords, then the attack's keywords. Duplicates are not removed. Each enumeration reads
		/// the current lists again.
		/// </summary>
		public IEnumerable<KeywordGameData> GetKeywords()
		{
			for (int i = 0; i < Keywords.Count; ++i)
			{
				yield return Keywords[i];
			}
			if (StatusEffects != null)
			{
				for (int i = 0; i < StatusEffects.Count; i++)
				{
					for (int j = 0; j < StatusEffects[i].Keywords.Count; ++j)
					{
						yield return StatusEffects[i].Keywords[j];
					}
				}
			}
			foreach (KeywordGameData k in Attack.GetKeywords())
			{
				yield return k;
			}
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			// Contains stops enumerating at the first match, so later sources are not visited once
			// a keyword is found.
			return GetKeywords().Contains(keyword);
		}
		#endregion

		/// <summary>
		/// Checks the ability's own effects first and returns at the first match. Otherwise it
		/// defers to the attack.
		/// </summary>
		public bool HasStatusEffectOfType(StatusEffectType effectType)
		{
			if (StatusEffects != null)
			{
				for (int i = 0; i < StatusEffects.Count; i++)
				{
					if (StatusEffects[i].StatusEffectType == effectType)
					{
						return true;
					}
				}
			}
			return Attack.HasStatusEffectOfType(effectType);
		}

		// Returns a display string of this ability's, its status effects' and its attack's keywords, for debugging.
		public string GetKeywordsDebugDisplay()
		{
			// Three colour-tagged groups follow, in the same order as GetKeywords. Each group is
			// closed with its own colour end tag, even when it is empty.
			string label = "[";
			label += TextTagging.CreateColorTag("00FFFF");
			for (int i = 0; i < Keywords.Count; ++i)
			{
				label += Keywords[i].DebugName + " ";
			}
			label += "</color>";

			label += TextTagging.CreateColorTag("FFFF00");
			if (StatusEffects != null)
			{
				for (int i = 0; i < StatusEffects.Count; i++)
				{
					for (int j = 0; j < StatusEffects[i].Keywords.Count; ++j)
					{
						label += StatusEffects[i].Keywords[j].DebugName + " ";
					}
				}
			}
			label += "</color>";

			label += TextTagging.CreateColorTag("FF0000");
			foreach (KeywordGameData k in Attack.GetKeywords())
			{
				label += k.DebugName + " ";
			}
			label += "</color>";
			label = label + "]";

			return label;
		}
	}
}
