using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// This ability attacks with the character's own weapon. It picks the equipped attack that
    /// matches Range and builds tooltip text from the weapon bonuses.
    /// </summary>
    public class WeaponAttackAbilityGameData : GenericAbilityGameData
    {
        /// <summary>
        /// Unique identifier for this GameData type
        /// </summary>
        public new const string DataTypeID = "60809004-1575-40cb-8d57-de27a7bebd1b";
        /// <summary>
        /// The game data bundle associated with this Game Data type
        /// </summary>
        public new const string BundleName = "abilities";
        /// <summary>
        /// Empty Gamedata object used for null references
        /// </summary>
        static WeaponAttackAbilityGameData s_empty;

        /// <summary>
        /// Component containing the data about the weapon type and its attack that determines the effects applied when an attack hits
        /// </summary>
        public WeaponAttackAbilityComponent WeaponAttackAbilityComponent { get; private set; }

        #region WeaponAttackAbilityComponent Properties

        /// <summary>
        /// An empty instance in the WeaponAttackAbilityGameData class
        /// </summary>
        public static WeaponAttackAbilityGameData Empty
        {
            get
            {
                // The shared empty instance is built lazily and reused by every null fallback.
                if (s_empty == null)
                {
                    s_empty = new WeaponAttackAbilityGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }
        /// <summary>The weapon type that this ability use to attack from</summary>
        public AbilityWeaponType Type { get { return WeaponAttackAbilityComponent.Type; } }
        /// <summary>The additional attack range type that this ability uses to attack in</summary>
        public AttackRangeCategory Range { get { return WeaponAttackAbilityComponent.Range; } }
        /// <summary>The attack variation game data object that is unique to this weapon attack ability</summary>
        public AttackVariationGameData AttackVariation { get { return WeaponAttackAbilityComponent.AttackVariation; } }
        /// <summary>The GUID of the attack variation game data object that is unique to this weapon attack ability</summary>
        public Guid AttackVariationID { get { return WeaponAttackAbilityComponent.AttackVariationID; } }
        /// <summary>The recovery time game data object that is unique to this weapon attack ability</summary>
        public RecoveryTimeGameData RecoveryTime { get { return WeaponAttackAbilityComponent.RecoveryTime; } }
        /// <summary>The GUID of the recovery time game data object that is unique to this weapon attack ability</summary>
        public Guid RecoveryTimeID { get { return WeaponAttackAbilityComponent.RecoveryTimeID; } }
        /// <summary>The multiplier amount to increase the weapon attack base damage</summary>
        public float BonusDamageMultiplier { get { return WeaponAttackAbilityComponent.BonusDamageMultiplier; } }
        /// <summary>The amount to increase the base accuracy for weapon attacks</summary>
        public float BonusAccuracy { get { return WeaponAttackAbilityComponent.BonusAccuracy; } }
        /// <summary>The bonus to add to the penetration factor for weapon attacks</summary>
        public float BonusPenetration { get { return WeaponAttackAbilityComponent.BonusPenetration; } }
        /// <summary>The bonus to push distance that add to the ability path length</summary>
        public float BonusPushDistance { get { return WeaponAttackAbilityComponent.BonusPushDistance; } }
        /// <summary>The defense type that avoids this attack. Hit means this attack can not miss</summary>
        public DefenseType DefendedBy { get { return WeaponAttackAbilityComponent.DefendedBy; } }
        /// <summary>The defense type that causes status effects to not be applied. Hit means the afflictions can not miss</summary>
        public DefenseType AfflictionsDefendedBy { get { return WeaponAttackAbilityComponent.AfflictionsDefendedBy; } }
        /// <summary>The hit type that triggers an interrupt</summary>
        public HitType InterruptsOn { get { return WeaponAttackAbilityComponent.InterruptsOn; } }
        /// <summary>The type of interrupt that is triggered when a character is hit by this weapon attack</summary>
        public HitReactType InterruptType { get { return WeaponAttackAbilityComponent.InterruptType; } }
        /// <summary>The list of keywords that are applied when attacking</summary>
        public List<KeywordGameData> AttackKeywords { get { return WeaponAttackAbilityComponent.AttackKeywords; } }
        /// <summary>The list of status effects that are to be applied when attacking</summary>
        public List<StatusEffectGameData> AttackStatusEffects { get { return WeaponAttackAbilityComponent.AttackStatusEffects; } }
        /// <summary>List of attack specific visual effects that can be applied when given Hit and Defense results occur</summary>
        public AttackBaseVisualEffect[] AttackVisualEffects { get { return WeaponAttackAbilityComponent.AttackVisualEffects; } }

        #endregion WeaponAttackAbilityComponent Properties

        /// <summary>
        /// Assigns already loaded component references based on previously loaded component IDs. PRECONDITION: When called all
        /// IGameDataComponents their respective references are valid and previously loaded.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The 'as' cast yields null when the weapon attack component is absent or of another
            // type.
            WeaponAttackAbilityComponent = GetComponent(typeof(WeaponAttackAbilityComponent)) as WeaponAttackAbilityComponent;
            if (WeaponAttackAbilityComponent == null)
            {
                // With the Empty fallback, every forwarding property in the region above can be
                // read without a null check.
                WeaponAttackAbilityComponent = Game.GameData.WeaponAttackAbilityComponent.Empty;
            }
        }

        /// <summary>
        /// Gets the attack to use for determining keywords, affliction effects and targeting.
        /// </summary>
        /// <param name="aiController">The AIController that is looking for an attack</param>
        /// <returns>The correct attack for the ability's type</returns>
        public override AttackBaseGameData GetAttackData(AIController aiController)
        {
            // aiController is dereferenced here, so it must not be null.
            var primaryAttack = aiController.GetPrimaryAttack();
            if (primaryAttack != null)
            {
                // The primary attack is checked before the secondary. When both match Range, the
                // primary attack wins.
                if (AttackUtils.MatchesRangeType(primaryAttack, Range))
                {
                    return primaryAttack.AttackData;
                }
            }

            // The secondary attack is only reached when there is no primary attack or it does not
            // match Range.
            var secondaryAttack = aiController.GetSecondaryAttack();
            if (secondaryAttack != null)
            {
                if (AttackUtils.MatchesRangeType(secondaryAttack, Range))
                {
                    return secondaryAttack.AttackData;
                }
            }
            // When neither weapon attack matches Range, the base class chooses the attack.
            return base.GetAttackData(aiController);
        }

        /// <summary>
        /// Builds the description string with the effects of the ability.
        /// </summary>
        /// <returns>The effects string.</returns>
        /// <param name="stringBuilder">StringBuilder to build the string with</param>
        /// <param name="instance">The Generic Ability Instance that the effects descriptions will be generated from</param>
        /// <param name="owner">Owner.</param>
        /// <param name="mode">The reason for the call to create the string, and which level of the upgrades path to use</param>
        /// <param name="stringEffects">Object to store unique string to icon mappings</param>
        /// <param name="color">Color to use for highlighted numbers</param>
        public override void GetEffectsString(StringBuilder stringBuilder, GenericAbility instance, GameObject owner, StatusEffectFormatMode mode, StringEffects stringEffects, StatBlockUtils.StringKeyColors color)
        {
            // message attack type
            stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(444), StatBlockUtils.StringKeyColors.Default, GuiStringTable.GetAttackRangeText(Range)));

            // Get some string
            string attackDisplayString;
            // Only Primary and FullAttack are handled. Any other AbilityWeaponType value,
            // including one added later, falls through to the throwing default.
            switch (Type)
            {
                default:
                    // A Type without a case stops tooltip generation with
                    // InvalidOperationException, so each new weapon type needs a case here.
                    throw new System.InvalidOperationException();
                case AbilityWeaponType.Primary:
                    attackDisplayString = GuiStringTable.GetText(1616);
                    break;
                case AbilityWeaponType.FullAttack:
                    attackDisplayString = GuiStringTable.GetText(1615);
                    break;
            }
            // Add attack type and defense type string effect
            var stringEffect = new StringEffect(attackDisplayString,
                DefendedBy,
                AfflictionsDefendedBy,
                BonusAccuracy,
                true,
                false);

            // This flag marks the string effect as the weapon attack of the ability rather than an
            // ordinary status effect line.
            stringEffect.IsPrimaryAttackWeaponAttack = true;

            // The attack effect is filed under the general target key, the same key the target
            // status effects below use.
            StatBlockUtils.AddStringEffect(StatBlockUtils.GENERAL_TARGET.GetText(), stringEffect, stringEffects);

            // Add accuracy bonus string
            if (BonusAccuracy != 0)
            {
                // A bonus of exactly 0 is left out, so only abilities that change accuracy show
                // this line.
                stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(4325), color, TextUtils.NumberBonus(BonusAccuracy)));
            }

            // Add damage output number string
            if (BonusDamageMultiplier != 1)
            {
                // 1 is the neutral multiplier, so this line appears only when the multiplier
                // changes weapon damage, for example 1.5 or 0.75.
                stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(4326), color, TextUtils.MultiplierAsPercentBonus(BonusDamageMultiplier)));
            }

            // Add penetration bonus string
            if (BonusPenetration != 0)
            {
                // A penetration bonus of exactly 0 adds no line.
                stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(4324), color, TextUtils.NumberBonus(BonusPenetration)));
            }

            // Show  hit type that triggers an interrupt
            if (InterruptsOn != HitType.None)
            {
                // HitType.None means the attack never interrupts, so the line is shown only for a
                // real hit type.
                stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), color, GuiStringTable.GetHitTypeString(InterruptsOn)));
            }

            // Show noise level being produced
            stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3073), color, NoiseLevel.GetName()));

            // When the override is set, both status effect lists are left out. StatusEffects are
            // listed against the ability target as Self, and AttackStatusEffects against the
            // general target as All. A null instance makes this data object the origin.
            // GetAdditionalEffects still runs either way.
            if (OverrideStatusEffectDisplay == false)
            {
                // Add string effects from a list of status effects which is applied to self
                StatusEffectTextUtility.ListToStringEffects(new StatusEffectListFormatProvider(mode, instance ?? (IStatusEffectOriginLite)this), StatusEffects, this, GetAbilityTarget(), "", TargetType.Self, stringEffects);

                // Add string effects from a list of status effects which is applied to target
                StatusEffectTextUtility.ListToStringEffects(new StatusEffectListFormatProvider(mode, instance ?? (IStatusEffectOriginLite)this), AttackStatusEffects, this, StatBlockUtils.GENERAL_TARGET, "", TargetType.All, stringEffects);
            }

            // This always runs last, after the attack lines and any status effect lines.
            GetAdditionalEffects(stringBuilder, instance, owner, stringEffects, mode);
        }
    }
}
