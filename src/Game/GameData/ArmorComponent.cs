/*
 * Holds armor values read from game data JSON and turns them into armor ratings and immunity
 * answers for each damage type. Parse fills the read-only properties from the reader.
 * GetArmorRating uses a per-type override when it is zero or more, or the general ArmorRating
 * otherwise, and then lets LevelScaling adjust the value by the wearer's CharacterStats level.
 * IsImmune and HasOverrideArmorRating answer per-type questions from the same properties, and
 * Empty supplies a shared blank instance.
 */
using Newtonsoft.Json;
using Onyx;
using System;
using UnityEngine;

namespace Game.GameData {
   public class ArmorComponent : GameDataComponent {
      private static ArmorComponent s_empty;

      public ArmorComponent() { }

      /// <summary>
      /// Built lazily on first access and then returned to every caller, so all holders of Empty
      /// share one instance and InitEmptyComponent runs only once.
      /// </summary>
      public static ArmorComponent Empty {
         get {
            if (s_empty == null) {
               s_empty = new ArmorComponent();
               s_empty.InitEmptyComponent();
            }
            return s_empty;
         }
      }

      public float ArmorRating { get; private set; }
      public float SpeedFactor { get; private set; }
      public ArmorCategory ArmorCategory { get; private set; }
      public ArmorMaterial ArmorMaterial { get; private set; }
      /// <summary>
      /// This is the only property here with a public setter. When it is null, both rating getters
      /// skip level scaling and return the base value.
      /// </summary>
      public ArmorLevelScaling LevelScaling { get; set; }

      /// <summary>
      /// A value of zero or more replaces ArmorRating for that damage type in GetBaseArmorRating,
      /// while a negative value leaves ArmorRating in effect. Example: with ArmorRating 12, an
      /// OverrideSlashRating of 5 gives 5 for Slash, while -1 gives 12.
      /// </summary>
      public float OverridePierceRating { get; private set; }
      public float OverrideSlashRating { get; private set; }
      public float OverrideCrushRating { get; private set; }

      public float OverrideBurnRating { get; private set; }
      public float OverrideFreezeRating { get; private set; }
      public float OverrideShockRating { get; private set; }
      public float OverrideCorrodeRating { get; private set; }

      public bool ImmunityPierce { get; private set; }
      public bool ImmunitySlash { get; private set; }
      public bool ImmunityCrush { get; private set; }

      public bool ImmunityBurn { get; private set; }
      public bool ImmunityFreeze { get; private set; }
      public bool ImmunityShock { get; private set; }
      public bool ImmunityCorrode { get; private set; }

      /// <summary>
      /// Reads properties until the closing brace of this object. Unknown properties are skipped
      /// together with their values.
      /// </summary>
      public override void Parse(JsonTextReader jsonReader) {
         // Reads token by token until the EndObject that closes this object. Each recognised
         // property reads its own value right after its name, so the next Read lands on the
         // following property.
         while (jsonReader.Read()) {
            if (jsonReader.TokenType == JsonToken.PropertyName) {
               var propertyName = jsonReader.Value as string;
               if (propertyName.Equals("ArmorRating")) {
                  // ReadAsDecimal returns null for a JSON null and .Value then throws, so every
                  // numeric property must carry a number. The decimal is narrowed to float.
                  ArmorRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("SpeedFactor")) {
                  SpeedFactor = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("ArmorCategory")) {
                  // Enum.Parse throws on a name the enum does not define, which aborts parsing of
                  // this component.
                  ArmorCategory = (ArmorCategory)Enum.Parse(typeof(ArmorCategory), jsonReader.ReadAsString());
               } else if (propertyName.Equals("ArmorMaterial")) {
                  ArmorMaterial = (ArmorMaterial)Enum.Parse(typeof(ArmorMaterial), jsonReader.ReadAsString());
               } else if (propertyName.Equals("LevelScaling")) {
                  // A fresh ArmorLevelScaling is created for each occurrence, replacing any
                  // earlier one, and is filled from the nested value by GameDataStructure.Parse.
                  LevelScaling = new ArmorLevelScaling();
                  GameDataStructure.Parse(jsonReader, LevelScaling);
               } else if (propertyName.Equals("OverridePierceRating")) {
                  OverridePierceRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("OverrideSlashRating")) {
                  OverrideSlashRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("OverrideCrushRating")) {
                  OverrideCrushRating = (float)jsonReader.ReadAsDecimal().Value;

               } else if (propertyName.Equals("OverrideBurnRating")) {
                  OverrideBurnRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("OverrideFreezeRating")) {
                  OverrideFreezeRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("OverrideShockRating")) {
                  OverrideShockRating = (float)jsonReader.ReadAsDecimal().Value;
               } else if (propertyName.Equals("OverrideCorrodeRating")) {
                  OverrideCorrodeRating = (float)jsonReader.ReadAsDecimal().Value;

               } else if (propertyName.Equals("ImmunityPierce")) {
                  // The value is read as text and passed to Boolean.Parse, which accepts true or
                  // false in any letter case and throws on anything else, including null.
                  ImmunityPierce = Boolean.Parse(jsonReader.ReadAsString());
               } else if (propertyName.Equals("ImmunitySlash")) {
                  ImmunitySlash = Boolean.Parse(jsonReader.ReadAsString());
               } else if (propertyName.Equals("ImmunityCrush")) {
                  ImmunityCrush = Boolean.Parse(jsonReader.ReadAsString());

               } else if (propertyName.Equals("ImmunityBurn")) {
                  ImmunityBurn = Boolean.Parse(jsonReader.ReadAsString());
               } else if (propertyName.Equals("ImmunityFreeze")) {
                  ImmunityFreeze = Boolean.Parse(jsonReader.ReadAsString());
               } else if (propertyName.Equals("ImmunityShock")) {
                  ImmunityShock = Boolean.Parse(jsonReader.ReadAsString());
               } else if (propertyName.Equals("ImmunityCorrode")) {
                  ImmunityCorrode = Boolean.Parse(jsonReader.ReadAsString());
               } else {
                  // An unrecognised property has its whole value skipped, so nested arrays or
                  // objects under it do not end this loop early.
                  JsonUtilities.DiscardNextBlock(jsonReader);
               }
            } else if (jsonReader.TokenType == JsonToken.EndObject) {
               break;
            }
         }
      }

      /// <summary>
      /// Uses the general ArmorRating and ignores every per-type override. The breakdown, if given,
      /// records it as the base value before scaling.
      /// </summary>
      public float GetDefaultArmorRating(GameObject wearer, StatBreakdown breakdown = null) {
         float value = StatBreakdown.SetBaseValue(breakdown, ArmorRating);
         CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(wearer);
         // Scaling is applied only when the wearer has CharacterStats and LevelScaling is set.
         // Otherwise the base value is returned unchanged; for example, ArmorRating 10 stays 10
         // for a wearer without stats.
         if (stats != null && LevelScaling != null) {
            value = (float)LevelScaling.AdjustArmorRating((AdjustedValue)value, stats.Level, breakdown);
         }
         return value;
      }

      public float GetArmorRating(DamageType dmgType, GameObject wearer, StatBreakdown breakdown = null) {
         // The base comes from GetBaseArmorRating, so an override, or the zero used for Raw, is
         // chosen before level scaling.
         float value = GetBaseArmorRating(dmgType, breakdown);
         CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(wearer);
         if (stats != null && LevelScaling != null) {
            value = (float)LevelScaling.AdjustArmorRating((AdjustedValue)value, stats.Level, breakdown);
         }
         return value;
      }

      public bool IsImmune(DamageType type) {
         switch (type) {
            case DamageType.Slash:
               return ImmunitySlash;
            case DamageType.Crush:
               return ImmunityCrush;
            case DamageType.Pierce:
               return ImmunityPierce;
            case DamageType.Burn:
               return ImmunityBurn;
            case DamageType.Freeze:
               return ImmunityFreeze;
            case DamageType.Shock:
               return ImmunityShock;
            case DamageType.Corrode:
               return ImmunityCorrode;
            case DamageType.None:
               return false;
            // Walks every enum value from Slash up to, but not including, All, and returns true
            // only if each one reports immunity. This relies on the damage types lying between
            // Slash and All in enum order, and any value in that span not listed above counts as
            // not immune.
            case DamageType.All:
            {
               for (DamageType check = DamageType.Slash; check < DamageType.All; check++) {
                  if (!IsImmune(check)) {
                     return false;
                  }
               }
               return true;
            }
            // Raw damage never reports immunity, as with None and any unlisted value.
            case DamageType.Raw:
               return false;
            default:
               return false;
         }
      }

      /// <summary>
      /// Uses the same zero-or-more test as GetBaseArmorRating. None, All, Raw and unlisted types
      /// always report no override.
      /// </summary>
      public bool HasOverrideArmorRating(DamageType dmgType) {
         switch (dmgType) {
            case DamageType.Slash:
               return OverrideSlashRating >= 0;
            case DamageType.Crush:
               return OverrideCrushRating >= 0;
            case DamageType.Pierce:
               return OverridePierceRating >= 0;
            case DamageType.Burn:
               return OverrideBurnRating >= 0;
            case DamageType.Freeze:
               return OverrideFreezeRating >= 0;
            case DamageType.Shock:
               return OverrideShockRating >= 0;
            case DamageType.Corrode:
               return OverrideCorrodeRating >= 0;
            default:
               return false;
         }
      }

      private float GetBaseArmorRating(DamageType dmgType, StatBreakdown breakdown = null) {
         // Starts at -1 so that None, All and unlisted types fail the test below and fall back to
         // ArmorRating.
         float rating = -1;
         switch (dmgType) {
            case DamageType.Slash:
               rating = OverrideSlashRating;
               break;
            case DamageType.Crush:
               rating = OverrideCrushRating;
               break;
            case DamageType.Pierce:
               rating = OverridePierceRating;
               break;
            case DamageType.Burn:
               rating = OverrideBurnRating;
               break;
            case DamageType.Freeze:
               rating = OverrideFreezeRating;
               break;
            case DamageType.Shock:
               rating = OverrideShockRating;
               break;
            case DamageType.Corrode:
               rating = OverrideCorrodeRating;
               break;
            // Raw gets a rating of 0, which passes the test below, so the Raw base is zero
            // whatever ArmorRating is. Level scaling may still change it afterwards.
            case DamageType.Raw:
               rating = 0;
               break;
            default:
               break;
         }

         // Zero counts as an override, so an explicit 0 gives that damage type a base rating of
         // zero.
         if (rating >= 0) {
            return StatBreakdown.SetBaseValue(breakdown, rating);
         }
         return StatBreakdown.SetBaseValue(breakdown, ArmorRating);
      }
   }
}
