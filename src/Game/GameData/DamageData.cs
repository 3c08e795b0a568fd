/*
 * Describes one damage entry read from JSON, with a type, an optional alternate type, a minimum
 * and maximum range, and procs. It also computes the effective range for an attacker. The
 * GetMinimum and GetMaximum overloads turn a GameObject or CharacterStats into a
 * StatusEffectContext and pass it to the full overload. RollDamage, AverageBaseDamage and the
 * string builders all get their adjusted bounds that way. GetString adds the attacker's damage
 * adjustments and a bounce multiplier, recording each step in StatBreakdowns for the tooltip.
 */
using Newtonsoft.Json;
using Onyx;
using System;
using UnityEngine;
using System.Text;
using Game.UI;

namespace Game.GameData {
   public class DamageData : GameDataStructure {

      public DamageData() {

      }

      public float GetMinimum(GameObject owner, AttackBase attack, StatBreakdown breakdown = null) {
         // Looks up the StatusEffectManager to get a context. An owner without one is treated as
         // no owner, so only the attack's ability adjustment can change the minimum.
         var comp = ComponentUtils.GetComponent<StatusEffectManager>(owner);
         if (comp) {
            return GetMinimum(owner, comp.Context, attack, breakdown);
         }
         return GetMinimum(null, null, attack, breakdown);
      }

      public float GetMinimum(CharacterStats owner, AttackBase attack = null, StatBreakdown breakdown = null) {
         if (owner && owner.StatusEffectManager) {
            return GetMinimum(owner.gameObject, owner.StatusEffectManager.Context, attack, breakdown);
         }
         return GetMinimum(null, null, attack, breakdown);
      }

      /// <summary>
      /// Get the minimum damage that the given potential attacker can deal. Looks at the attacker's
      /// stats, debuffs/buffs, and adjust abilities.
      /// </summary>
      /// <param name="breakdown">The StatBreakdown the stat bonues should fill, typically obtained from StatBreakdownUtility.</param>
      public float GetMinimum(GameObject owner, StatusEffectContext context, AttackBase attack, StatBreakdown breakdown = null) {
         // The breakdown records Minimum as the base first. An ability adjustment then replaces
         // BaseValue rather than stacking on it.
         var outValue = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, Minimum);
         AttackBaseGameData attackData = attack == null ? null : attack.AttackData;
         if (attack != null) {
            // TriggeringAbility takes precedence, and AbilityOrigin is consulted only when there
            // is no triggering ability. Both adjust the raw Minimum, not the breakdown's value.
            if (attack.TriggeringAbility != null) {
               outValue.BaseValue = (float)attack.TriggeringAbility.AdjustDamage((AdjustedValue)Minimum, owner, attack.Empowered, breakdown);
            } else if (attack.AbilityOrigin != null) {
               outValue.BaseValue = (float)attack.AbilityOrigin.AdjustDamage((AdjustedValue)Minimum, owner, attack.Empowered, breakdown);
            }
         }
         if (context != null) {
            // The weapon minimum multiplier applies only to attacks that come from a weapon. It
            // runs before the general DamageMinimum effect, so that effect works on the already
            // multiplied value.
            if (attack != null && attack.WeaponOrigin != null) {
               outValue = context.CalculateStatValueForAttack(outValue, StatusEffectType.MinimumWeaponDamageMultiplier, attack, attackData, breakdown);
            }
            outValue = context.CalculateStatValueForAttack(outValue, StatusEffectType.DamageMinimum, attack, attackData, breakdown);
         }
         return (float)outValue;
      }

      /// <summary>
      /// Gets the value that the given character caps damage roll quality at.
      /// </summary>
      public float GetMaximum(CharacterStats owner, AttackBase attack = null, StatBreakdown breakdown = null) {
         if (owner && owner.StatusEffectManager) {
            return GetMaximum(owner.gameObject, owner.StatusEffectManager.Context, attack, breakdown);
         }
         return GetMaximum(null, null, attack, breakdown);
      }

      /// <summary>
      /// Gets the value that the given character caps damage roll quality at.
      /// </summary>
      public float GetMaximum(GameObject owner, AttackBase attack, StatBreakdown breakdown = null) {
         var comp = ComponentUtils.GetComponent<StatusEffectManager>(owner);
         if (comp) {
            return GetMaximum(owner, comp.Context, attack, breakdown);
         }
         return GetMaximum(null, null, attack, breakdown);
      }

      /// <summary>
      /// Gets the value that the given character caps damage roll quality at.
      /// </summary>
      public float GetMaximum(GameObject owner, StatusEffectContext context, AttackBase attack, StatBreakdown breakdown = null) {
         // Only the triggering or origin ability adjusts the maximum, so the status effects that
         // change the minimum leave it unchanged.
         var outValue = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, Maximum);
         if (attack != null) {
            if (attack.TriggeringAbility != null) {
               outValue.BaseValue = (float)attack.TriggeringAbility.AdjustDamage(outValue, owner, attack.Empowered, breakdown);
            } else if (attack.AbilityOrigin != null) {
               outValue.BaseValue = (float)attack.AbilityOrigin.AdjustDamage(outValue, owner, attack.Empowered, breakdown);
            }
         }
         return (float)outValue;
      }

      public float AverageBaseDamage(CharacterStats attacker, AttackBase attack) {
         // Plain midpoint of the adjusted bounds; for example, 8 and 14 give 11. No breakdown is
         // recorded.
         return (GetMaximum(attacker, attack) + GetMinimum(attacker, attack)) / 2.0f;
      }

      /// <summary>
      /// Copies the value fields and builds new DamageProc objects through the copy constructor, so
      /// the copy holds its own proc array. damageData.DamageProcs must be non-null.
      /// </summary>
      public void Copy(DamageData damageData) {
         DamageType = damageData.DamageType;
         AlternateDamageType = damageData.AlternateDamageType;
         Minimum = damageData.Minimum;
         Maximum = damageData.Maximum;
         DamageProcs = new DamageProc[damageData.DamageProcs.Length];
         for (int i = 0; i < damageData.DamageProcs.Length; ++i) {
            DamageProcs[i] = new DamageProc(damageData.DamageProcs[i]);
         }
      }

      /// <summary>
      /// A maximum of zero or less means no damage, whatever Minimum is.
      /// </summary>
      public bool DoesDamage { get { return Maximum > 0; } }
      public DamageType DamageType { get; private set; }
      public DamageType AlternateDamageType { get; private set; }
      public float Minimum { get; private set; }
      public float Maximum { get; private set; }
      public DamageProc[] DamageProcs { get; set; }

      public override void Parse(JsonTextReader jsonReader) {
         // Reads until the EndObject that closes this entry and skips unknown properties whole.
         // Type names must match DamageType and numbers must be non-null, or parsing throws.
         while (jsonReader.Read()) {
            if (jsonReader.TokenType == JsonToken.PropertyName) {
               var propertyName = jsonReader.Value as string;
               if (propertyName.Equals("DamageType")) {
                  DamageType = (DamageType)Enum.Parse(typeof(DamageType), jsonReader.ReadAsString());
               } else if (propertyName.Equals("AlternateDamageType")) {
                  AlternateDamageType = (DamageType)Enum.Parse(typeof(DamageType), jsonReader.ReadAsString());
               } else if (propertyName.Equals("Minimum")) {
                  Minimum = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("Maximum")) {
                  Maximum = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("DamageProcs")) {
                  DamageProcs = GameDataObject.ParseArray<DamageProc>(jsonReader);
               } else {
                  JsonUtilities.DiscardNextBlock(jsonReader);
               }
            } else if (jsonReader.TokenType == JsonToken.EndObject) {
               break;
            }
         }
      }

      public float RollDamage(CharacterStats roller, AttackBase attack) {
         // A skew of zero rolls across the whole adjusted range.
         return RollDamage(roller, attack, 0.0f);
      }

      public float RollDamage(CharacterStats roller, AttackBase attack, float skewDamageRangeMultiplier) {
         float minimum = GetMinimum(roller, attack);
         float maximum = GetMaximum(roller, attack);

         // Raises the lower bound by a fraction of the span. With minimum 10, maximum 20 and skew
         // 0.5 the lower bound becomes 15, so the roll draws between 15 and 20; a skew of 1 pins
         // it at 20.
         float modifiedRange = skewDamageRangeMultiplier * (maximum - minimum);
         return OEIRandom.RangeInclusive(minimum + modifiedRange, maximum);
      }

      public Range1D Range { get { return new Range1D(Minimum, Maximum); } }

      public string GetString(CharacterStats attackerStats = null, StatusEffectContext context = null, AttackBaseGameData attackData = null, AttackBase attack = null, float bounceDamageMult = 1f) {
         // A missing context is taken from the attacker's StatusEffectManager, which must exist
         // whenever attackerStats is given without a context.
         if (context == null && attackerStats != null) {
            context = attackerStats.StatusEffectManager.Context;
         }
         StringBuilder sb = new StringBuilder();

         // Each bound gets its own breakdown, both showing whole numbers and the damage type's
         // icon, so the tooltip can explain the minimum and maximum separately.
         StatBreakdown minBreak = new StatBreakdown(StringTableType.Gui, 428, UICharacterStatIconGetter.GetDamageTypeSprite(DamageType));
         minBreak.ValueFormatSpecifier = "#0";
         StatBreakdown maxBreak = new StatBreakdown(StringTableType.Gui, 428, UICharacterStatIconGetter.GetDamageTypeSprite(DamageType));
         maxBreak.ValueFormatSpecifier = "#0";

         AdjustedValue minVal = (AdjustedValue)GetMinimum(attackerStats == null ? null : attackerStats.gameObject, context, attack, minBreak);
         AdjustedValue maxVal = (AdjustedValue)GetMaximum(attackerStats == null ? null : attackerStats.gameObject, context, attack, maxBreak);
         // With an attacker, its AdjustDamage applies. With only a context, status effects are
         // applied through CombatMath. With neither, the ability-adjusted bounds are used
         // unchanged.
         if (attackerStats != null) {
            minVal = attackerStats.AdjustDamage(context, minVal, attack, attackData, DamageType, null, minBreak);
            maxVal = attackerStats.AdjustDamage(context, maxVal, attack, attackData, DamageType, null, maxBreak);
         } else if (context != null) {
            minVal = CombatMath.AdjustDamageByStatusEffects(context, minVal, null, null, DamageType, attack, attackData, minBreak);
            maxVal = CombatMath.AdjustDamageByStatusEffects(context, maxVal, null, null, DamageType, attack, attackData, maxBreak);
         }
         // The bounce multiplier is applied to both bounds and recorded as a multiplicative bonus.
         // The default of 1 leaves them unchanged.
         minVal.Multiply(StatBreakdown.AddMultiplicativeBonus(minBreak, bounceDamageMult, StringTableType.Gui, 2571));
         maxVal.Multiply(StatBreakdown.AddMultiplicativeBonus(maxBreak, bounceDamageMult, StringTableType.Gui, 2571)); 

         minBreak.Total = (float)minVal;
         maxBreak.Total = (float)maxVal;
         // Equal bounds print a single number instead of a range.
         if ((float)minVal != (float)maxVal) {
            sb.AppendGuiFormat(445, TextUtils.FormatBase(minBreak), TextUtils.FormatBase(maxBreak));
         } else {
            sb.Append(TextUtils.FormatBase(minBreak));
         }

         sb.Append(GetDamageTypeString());

         // Each proc's text follows a comma separator. DamageProcs must be non-null here.
         foreach (var proc in DamageProcs) {
            sb.Append(GuiStringTable.Comma());
            sb.Append(proc.ToString());
         }

         return sb.ToString();
      }

      public string GetBaseRangeString(CharacterStats attackerStats, AttackBase attack) {
         // A multiplier of 1 leaves the values unchanged. The #0 format rounds to whole numbers,
         // so 12.6 shows as 13.
         float multiplier = 1;
         float min = GetMinimum(attackerStats, attack);
         float max = GetMaximum(attackerStats, attack);
         string minString = ((float)(min * multiplier)).ToString("#0");
         string maxString = ((float)(max * multiplier)).ToString("#0");
         return GuiStringTable.Format(445, minString, maxString);
      }

      public string GetDamageTypeString() {
         // With an alternate type set, both types are shown as links separated by a space.
         // Otherwise only the primary type is shown.
         if (AlternateDamageType != DamageType.None) {
            string primaryTypeText = TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(DamageType), UICharacterStatIconGetter.GetDamageTypeSpriteTag(DamageType));
            string alternateTypeText = TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(AlternateDamageType), UICharacterStatIconGetter.GetDamageTypeSpriteTag(AlternateDamageType));
            return primaryTypeText + " " + alternateTypeText;
         } else {
            return TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(DamageType), UICharacterStatIconGetter.GetDamageTypeSpriteTag(DamageType));
         }
      }

      public static bool IsNormalDamageType(DamageType damageType) {
         // Excludes None, All, and any value ordered after All.
         return damageType != DamageType.None && damageType < DamageType.All;
      }

   }
}
