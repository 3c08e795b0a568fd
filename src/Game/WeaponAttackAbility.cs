/*
 * Implements an ability that strikes with the weapons its owner has equipped. CheckWeaponAttacks
 * re-derives m_attack and m_secondaryAttack from the owner's primary and secondary attacks
 * whenever Attack or SecondaryAttack is read, following the ability data's weapon Type and Range.
 * ValidateWeapons adds an invalid-weapons reason to both readiness checks. ReadyAttack and
 * CleanupAttacks set and clear Empowered on the chosen attacks. The damage, accuracy and
 * penetration overrides add the ability data's bonuses, and the tooltip builder combines defense,
 * damage, penetration and interrupt lines before the base data's own text. Persistence stores only
 * the base class data behind a version number.
 */
using System;
using System.IO;
using System.Text;
using Game.GameData;
using Game.UI;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

using System.Collections.Generic;


namespace Game
{
  [Serializable]
  public class WeaponAttackAbility : GenericAbility
  {
    #region Persistence

    /// <summary>
    /// This version covers the class's own binary format; Load accepts only 1.
    /// </summary>
    public const int SaveVersion = 1;

    [NonSerialized]
    private int m_loadVersion;

    [Serializable]
    private class PersistentData
    {
    }

    public override int GetSaveVersion() { return SaveVersion; }

    public override void Save(BinaryWriter writer)
    {
      // The base class's version is written ahead of its data so LoadVersion1 can read it back and
      // hand it to base.Load, so the two must stay in this order.
      PersistentUtils.WriteInt(writer, base.GetSaveVersion());
      base.Save(writer);
    }

    public override void SaveJson(StringBuilder writer)
    {
      base.SaveJson(writer);
    }

    public override void Load(BinaryReader reader, int version)
    {
      m_loadVersion = version;
      if (m_loadVersion == 1)
      {
        LoadVersion1(reader);
      }
      else
      {
        // Any version other than 1 throws before reading anything from the stream.
        throw new Exception("Invalid version number " + version.ToString() + " passed into WeaponAttackAbility.");
      }
    }

    public override void LoadJson(JsonTextReader jsonReader)
    {
    }

    private void LoadVersion1(BinaryReader reader)
    {
      // This reads back the base version that Save wrote in front of the base data.
      int baseVersion = PersistentUtils.ReadInt(reader);
      base.Load(reader, baseVersion);
    }

    #endregion


    public static readonly Guid TypeID = new Guid("b268dc8c-ba75-4434-9596-efa6a9ec2930");

    public override Guid GetTypeID() { return TypeID; }

    /// <summary>
    /// This holds the offhand attack chosen by CheckWeaponAttacks; it is null when only one weapon
    /// is used.
    /// </summary>
    protected AttackBase m_secondaryAttack = null;

    public Game.GameData.WeaponAttackAbilityGameData WeaponAttackAbilityData { get { return GenericAbilityData as WeaponAttackAbilityGameData; } }

    /// <summary>
    /// Gets the ability attack.
    /// </summary>
    /// <value>The attack.</value>
    public override AttackBase Attack { get { CheckWeaponAttacks(); return m_attack; } }

    /// <summary>
    /// Gets the ability secondary attack.
    /// </summary>
    /// <value>The secondary attack.</value>
    public override AttackBase SecondaryAttack { get { CheckWeaponAttacks(); return m_secondaryAttack; } }

    /// <summary>
    /// This does nothing while OwnerAI or the ability data is missing, and then both fields keep
    /// their last values. Otherwise both start as mainhand and offhand, and Type values other than
    /// OnHand and FullAttack keep those defaults.
    /// </summary>
    public void CheckWeaponAttacks()
    {
      if (OwnerAI != null && WeaponAttackAbilityData != null)
      {
        AttackBase attackMainhand = OwnerAI.GetPrimaryAttack();
        AttackBase attackOffhand = OwnerAI.GetSecondaryAttack();

        // Initialize internals to reasonable defaults (avoids case where we have multiple passes)
        m_attack = attackMainhand;
        m_secondaryAttack = attackOffhand;

        if (WeaponAttackAbilityData.Type == AbilityWeaponType.OnHand)
        {
          // OnHand takes the first of mainhand or offhand that matches Range; if neither matches,
          // m_attack keeps the mainhand default.
          if (attackMainhand != null && AttackUtils.MatchesRangeType(attackMainhand, WeaponAttackAbilityData.Range))
          {
            m_attack = attackMainhand;
          }
          else if (attackOffhand != null && AttackUtils.MatchesRangeType(attackOffhand, WeaponAttackAbilityData.Range))
          {
            m_attack = attackOffhand;
          }

          // OnHand uses a single weapon, so the offhand default is always dropped.
          m_secondaryAttack = null;
        }
        else if (WeaponAttackAbilityData.Type == AbilityWeaponType.FullAttack)
        {
          // FullAttack keeps the mainhand in m_attack even when its range does not match, because
          // the default already put it there.
          if (attackMainhand != null && AttackUtils.MatchesRangeType(attackMainhand, WeaponAttackAbilityData.Range))
          {
            m_attack = attackMainhand;
          }

          if (attackOffhand != null && AttackUtils.MatchesRangeType(attackOffhand, WeaponAttackAbilityData.Range))
          {
            // m_attack can be null here only if there was no mainhand attack. For example, with no
            // mainhand and a matching offhand, the offhand becomes the only attack. With a melee
            // mainhand, a ranged offhand and Range Ranged, the mainhand stays primary and the
            // offhand becomes secondary.
            if (m_attack == null)
            {
              m_attack = attackOffhand;
              // if we've replaced our m_attack with offhand, then don't reference it twice
              m_secondaryAttack = null;
            }
            else
            {
              m_secondaryAttack = attackOffhand;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether [use primary or full attack].
    /// </summary>
    /// <value><c>true</c> if [use primary or full attack]; otherwise, <c>false</c>.</value>
    public override bool UsePrimaryOrFullAttack { get { return true; } }

    /// <summary>
    /// Gets a value indicating whether [should show activation].
    /// </summary>
    /// <value><c>true</c> if [should show activation]; otherwise, <c>false</c>.</value>
    protected override bool ShouldShowActivation { get { return false; } }

    /// <summary>
    ///  Calculates why an ability is not currently "ready." If nothing, isReady is true.
    ///  This is need-to-know, but as an ability cooldown completes. If no reason is provided and cooldown is running,
    ///  we can fire a signal off.
    /// </summary>
    protected override void CalculateWhyNotReady()
    {
      // This adds the InvalidWeaponsEquipped bit to whatever reasons the base class found;
      // GetWhyNotReadyDecisionTree adds the same bit.
      base.CalculateWhyNotReady();

      if (!ValidateWeapons())
      {
        WhyNotReady |= NotReadyMask(NotReadyValue.InvalidWeaponsEquipped);
      }
    }

    /// <summary>
    ///  Calculates why an ability is not currently "ready." If nothing, isReady is true.
    ///  This is need-to-know, but as an ability cooldown completes. If no reason is provided and cooldown is running,
    ///  we can fire a signal off.
    /// </summary>
    public override int GetWhyNotReadyDecisionTree()
    {
      // start with the base properties
      int whyNotReady = base.GetWhyNotReadyDecisionTree();

      if (!ValidateWeapons())
      {
        whyNotReady |= NotReadyMask(NotReadyValue.InvalidWeaponsEquipped);
      }

      return whyNotReady;
    }

    bool ValidateWeapons()
    {
      // With Range None any loadout is valid. Melee or Ranged needs at least one of the two
      // attacks to be of that class. Any other Range, or no OwnerAI, gives false. Unlike
      // CheckWeaponAttacks, this ignores Type.
      bool retVal = false;

      if (WeaponAttackAbilityData.Range == AttackRangeCategory.None)
      {
        retVal = true;
      }
      else if (WeaponAttackAbilityData.Range == AttackRangeCategory.Melee)
      {
        if (OwnerAI != null)
        {
          AttackBase attack1 = OwnerAI.GetPrimaryAttack();
          if (attack1 != null && attack1 is AttackMelee)
          {
            retVal = true;
          }

          AttackBase attack2 = OwnerAI.GetSecondaryAttack();
          if (attack2 != null && attack2 is AttackMelee)
          {
            retVal = true;
          }
        }
      }
      else if (WeaponAttackAbilityData.Range == AttackRangeCategory.Ranged)
      {
        if (OwnerAI != null)
        {
          AttackBase attack1 = OwnerAI.GetPrimaryAttack();
          if (attack1 != null && attack1 is AttackRanged)
          {
            retVal = true;
          }

          AttackBase attack2 = OwnerAI.GetSecondaryAttack();
          if (attack2 != null && attack2 is AttackRanged)
          {
            retVal = true;
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Casts immediately on the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    public override void CastImmediately(GameObject target) { HitFrame(target, false, false); }

    /// <summary>
    /// Casts immediately on the specified target location.
    /// </summary>
    /// <param name="target">Target.</param>
    public override void CastImmediately(Vector3 target) { HitFrame(target, false, false); }

    /// <summary>
    /// Readies the attack as an ability.
    /// </summary>
    protected override void ReadyAttack()
    {
      // The attacks are re-derived first so Empowered is copied onto the weapons equipped now; the
      // secondary gets it only for FullAttack.
      base.ReadyAttack();
      if (OwnerAI != null)
      {
        CheckWeaponAttacks();
        if (m_attack != null)
        {
          m_attack.Empowered = Empowered;
        }

        if (WeaponAttackAbilityData.Type == AbilityWeaponType.FullAttack && m_secondaryAttack != null)
        {
          m_secondaryAttack.Empowered = Empowered;
        }
      }
    }

    protected override void GetAllDefenses(CharacterStats attacker, bool[] defenses, IList<int> accuracies)
    {
      CheckWeaponAttacks();
      // DefendedBy equal to DefenseType.Count means each chosen weapon attack reports its own
      // defenses and accuracies.
      if (WeaponAttackAbilityData.DefendedBy == DefenseType.Count)
      {
        if (m_attack != null)
        {
          m_attack.GetAllDefenses(attacker, this, defenses, accuracies);
        }
        if (WeaponAttackAbilityData.Type == AbilityWeaponType.FullAttack && m_secondaryAttack != null)
        {
          m_secondaryAttack.GetAllDefenses(attacker, this, defenses, accuracies);
        }
      }
      else
      {
        // We want to know it for tooltips.
        if (WeaponAttackAbilityData.DefendedBy != DefenseType.None)
        {
          // The defenses array is indexed by the DefenseType value. Accuracy is always computed
          // from the primary attack, and an accuracy already in the list is not added again.
          defenses[(int)WeaponAttackAbilityData.DefendedBy] = true;
          int accuracy = attacker.CalculateAccuracyForUi(m_attack, this);
          if (!accuracies.Contains(accuracy))
          {
            accuracies.Add(accuracy);
          }
        }

        // And for afflictions.
        if ((WeaponAttackAbilityData.AfflictionsDefendedBy != DefenseType.None) && (WeaponAttackAbilityData.AfflictionsDefendedBy != DefenseType.Count))
        {
          defenses[(int)WeaponAttackAbilityData.AfflictionsDefendedBy] = true;
          int accuracy = attacker.CalculateAccuracyForUi(m_attack, this);
          if (!accuracies.Contains(accuracy))
          {
            accuracies.Add(accuracy);
          }
        }
      }
    }

    public override void AdjustDamage(DamageInfo damage, StatBreakdown breakdown = null)
    {
      base.AdjustDamage(damage, breakdown);
      // The multiplier is applied after the base class's adjustments, passing through
      // StatBreakdown.AddMultiplicativeBonus with this ability as the source.
      damage.DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, WeaponAttackAbilityData.BonusDamageMultiplier, this));
    }

    public override AdjustedValue AdjustAccuracy(AdjustedValue value, GameObject owner, bool empowered, StatBreakdown breakdown = null)
    {
      // The global empowered bonus is added before the ability's own bonus. For example, an
      // empowered bonus of 10 and a BonusAccuracy of 5 raise the value by 15.
      if (empowered)
      {
        value.Add(StatBreakdown.AddAdditiveBonus(breakdown, AbilitySettingsGameData.Instance.EmpoweredWeaponAccuracyBonus, this));
      }

      value.Add(StatBreakdown.AddAdditiveBonus(breakdown, WeaponAttackAbilityData.BonusAccuracy, this));
      return value;
    }

    public override AdjustedValue AdjustPenetration(AdjustedValue value, GameObject owner, bool empowered, StatBreakdown breakdown = null)
    {
      if (empowered)
      {
        // Penetration follows the same order as accuracy: the empowered bonus first, then
        // BonusPenetration.
        value.Add(StatBreakdown.AddAdditiveBonus(breakdown, AbilitySettingsGameData.Instance.EmpoweredWeaponPenetrationBonus, this));
      }

      value.Add(StatBreakdown.AddAdditiveBonus(breakdown, WeaponAttackAbilityData.BonusPenetration, this));
      return value;
    }

    /// <summary>
    /// This clears Empowered on the attacks as last chosen, without calling CheckWeaponAttacks
    /// again, and clears the secondary only for FullAttack, matching ReadyAttack.
    /// </summary>
    public void CleanupAttacks()
    {
      if (m_attack != null)
      {
        m_attack.Empowered = false;
      }

      if (WeaponAttackAbilityData.Type == AbilityWeaponType.FullAttack && m_secondaryAttack != null)
      {
        m_secondaryAttack.Empowered = false;
      }
    }

    public override void Destroy()
    {
      // This only drops references and does not call base.Destroy.
      m_attack = null;
      m_secondaryAttack = null;
      Owner = null;
    }

    public override string GetTooltipContentHelper(GameObject owner, StatusEffectFormatMode mode, bool advancedMode)
    {
      StringBuilder builder = new StringBuilder();
      CharacterStats ownerCharacterStats = ComponentUtils.GetComponent<CharacterStats>(owner);
      if (ownerCharacterStats)
      {
        List<int> accuracies = new List<int>();
        // There is one flag per defense index that GetAllDefenses can set, and each set flag
        // becomes an icon below.
        bool[] defenses = new bool[4];
        GetAllDefenses(ownerCharacterStats, defenses, accuracies);
        // The defended-by line appears only when at least one accuracy was collected.
        if (accuracies.Count > 0)
        {
          string strAccuracies = TextUtils.FuncJoin(i => i.ToString(), accuracies, GuiStringTable.Comma());
          string defenseIcons = string.Empty;
          if (defenses.Length > 0)
          {
            for (int i = 0; i < defenses.Length; ++i)
            {
              if (defenses[i])
              {
                defenseIcons += TextTagging.CreateSpriteTag(UICharacterStatIconGetter.GetDefenseTypeSprite((DefenseType)i), UICharacterStatIconGetter.GetDefenseTypeColor((DefenseType)i));
              }
            }
          }

          builder.AppendLine(StatBlockUtils.FormatPropertyWC(
              GuiStringTable.GetText((int)StrRes.StatsDefendedBy),
              StatBlockUtils.StringKeyColors.Default,
              GuiStringTable.Format((int)StrRes.StatsDefendedByValue, strAccuracies, defenseIcons)));
        }
      }

      // Reading Attack calls CheckWeaponAttacks, so the tooltip reflects the weapons equipped now.
      if (Attack != null)
      {
        // if we are, let's show our bonus damage
        if (Attack.AttackData.DoesDamage)
        {
          builder.AppendLine(StatBlockUtils.FormatPropertyWC(
            GuiStringTable.GetText((int)StrRes.StatsDamageTooltip),
            StatBlockUtils.StringKeyColors.Default,
            Attack.AttackData.DamageData.GetString(ownerCharacterStats,
                                                         null,
                                                         Attack.AttackData,
                                                         Attack,
                                                         WeaponAttackAbilityData.BonusDamageMultiplier)));

          // Raw damage shows no penetration line. The shown total is the weapon's rating plus the
          // ability's BonusPenetration.
          if (Attack.AttackData.DamageData.DamageType != DamageType.Raw)
          {
            StatBreakdown penetrationBreakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
            penetrationBreakdown.Total = Attack.GetPenetrationRating(penetrationBreakdown) + WeaponAttackAbilityData.BonusPenetration;


            builder.AppendLine(StatBlockUtils.FormatPropertyWC(
              GuiStringTable.GetText((int)StrRes.StatsPenetrationTooltip),
              StatBlockUtils.StringKeyColors.Default,
              TextUtils.FormatBase(penetrationBreakdown) + Attack.AttackData.DamageData.GetDamageTypeString()));
          }
        }
        
        if ((SecondaryAttack != null) && SecondaryAttack.AttackData.DoesDamage)
        {
          builder.AppendLine(StatBlockUtils.FormatPropertyWC(
            GuiStringTable.GetText((int)StrRes.StatsDamageTooltip),
            StatBlockUtils.StringKeyColors.Default,
            SecondaryAttack.AttackData.DamageData.GetString(ownerCharacterStats,
              null,
              SecondaryAttack.AttackData,
              SecondaryAttack,
              WeaponAttackAbilityData.BonusDamageMultiplier)));


          // The secondary attack's penetration is combined the same way, using its own rating.
          StatBreakdown penetrationBreakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
          penetrationBreakdown.Total = SecondaryAttack.GetPenetrationRating(penetrationBreakdown) + WeaponAttackAbilityData.BonusPenetration;

          builder.AppendLine(StatBlockUtils.FormatPropertyWC(
            GuiStringTable.GetText((int)StrRes.StatsPenetrationTooltip),
            StatBlockUtils.StringKeyColors.Default,
            TextUtils.FormatBase(penetrationBreakdown) + SecondaryAttack.AttackData.DamageData.GetDamageTypeString()));
        }

        // The interrupt line is shown only when a primary attack exists.
        if (WeaponAttackAbilityData.InterruptsOn != HitType.None)
        {
          builder.AppendLine(StatBlockUtils.FormatPropertyWC(
            GuiStringTable.GetText((int)StrRes.StatsInterruptsTooltip),
            StatBlockUtils.StringKeyColors.Default,
            GuiStringTable.GetHitTypeString(WeaponAttackAbilityData.InterruptsOn)));
        }

      }

      builder.AppendLine(GenericAbilityData.GetTooltipContentHelper(this, Owner, mode, advancedMode));
      // The base data's tooltip goes last, and Trim removes the trailing line break that
      // AppendLine leaves.
      return builder.ToString().Trim();
    }
  }
}
