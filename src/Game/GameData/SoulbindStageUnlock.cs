/*
 * Describes one soulbind stage requirement: a target value for a stat type, optionally narrowed by
 * damage type, hit type, a status effect, prerequisites and a conditional, with an optional
 * string-table id that overrides the requirement text. Parse reads each field by property name
 * from its JSON object. The status effect is stored only as an ID until UpdateReferences resolves
 * it, with StatusEffectGameData.Empty as the fallback. InitEmptyComponent sets the status effect
 * to Empty and OverrideRequirementString to -1.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;

namespace Game.GameData {
    public class SoulbindStageUnlock : GameDataStructure {

        public float TargetValue { get; private set; }
        public SoulbindUnlockType StatType { get; private set; }

        public int OverrideRequirementString {get; private set;}
        /// <summary>
        /// Always Items, which is the same table that both GetOverrideRequirementString overloads
        /// read from.
        /// </summary>
        public StringTableType OverrideRequirementStringStringTable {
            get { return StringTableType.Items; }
        }
        public string GetOverrideRequirementString() {
            return StringTableManager.GetText(StringTableType.Items, OverrideRequirementString);
        }
        public string GetOverrideRequirementString(Gender gender) {
            return StringTableManager.GetText(StringTableType.Items, OverrideRequirementString, gender);
        }

        public DamageType RequireDamageType { get; private set; }
        public HitType RequireHitType { get; private set; }
        public StatusEffectGameData StatusEffectValue { get; private set; }
        public Guid StatusEffectValueID { get; private set; }
        public PrerequisiteData Prerequisites { get; set; }
        public ConditionalExpression Conditional { get; private set; }

        public SoulbindStageUnlock()
            : base() {}

        public override void UpdateReferences(IGameDataProvider gameDataManager) {
            StatusEffectValue = gameDataManager.GetGameDataObject(StatusEffectValueID) as StatusEffectGameData;

            if (StatusEffectValue == null) {
                StatusEffectValue = StatusEffectGameData.Empty;
            }
        }

        protected override void InitEmptyComponent() {
            StatusEffectValue = StatusEffectGameData.Empty;
            // Parse replaces this -1 only when the JSON holds an OverrideRequirementString
            // property.
            OverrideRequirementString = -1;
        }

        public override void Parse(JsonTextReader jsonReader) {
            while (jsonReader.Read()) {
                if (jsonReader.TokenType == JsonToken.PropertyName) {
                    string propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("TargetValue")) {
                        // ReadAsDecimal returns a nullable, so .Value throws on a JSON null. The
                        // decimal is then narrowed to float.
                        TargetValue = (float)jsonReader.ReadAsDecimal().Value;
                    } else if (propertyName.Equals("StatType")) {
                        // Enum.Parse here is case-sensitive and throws on a name that is not in
                        // the enum. The same holds for the two enum fields below.
                        StatType = (SoulbindUnlockType)Enum.Parse(typeof(SoulbindUnlockType), jsonReader.ReadAsString());
                    } else if (propertyName.Equals("OverrideRequirementString")) {
                        // As with TargetValue, a JSON null here throws from .Value.
                        OverrideRequirementString = jsonReader.ReadAsInt32().Value;
                    } else if (propertyName.Equals("RequireDamageType")) {
                        RequireDamageType = (DamageType)Enum.Parse(typeof(DamageType), jsonReader.ReadAsString());
                    } else if (propertyName.Equals("RequireHitType")) {
                        RequireHitType = (HitType)Enum.Parse(typeof(HitType), jsonReader.ReadAsString());
                    }else if (propertyName.Equals("StatusEffectValueID")) {
                        StatusEffectValueID = new Guid(jsonReader.ReadAsString());
                    } else if (propertyName.Equals("Prerequisites")) {
                        Prerequisites = new PrerequisiteData();
                        // A new PrerequisiteData is created before each read, so a repeated
                        // Prerequisites property replaces the earlier one instead of merging with
                        // it.
                        Parse(jsonReader, Prerequisites);
                    } else if (propertyName.Equals("Conditional")) {
                        Conditional = Onyx.GameDataObject.ParseConditional(jsonReader);
                    } else {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                } else if (jsonReader.TokenType == JsonToken.EndObject) {
                    return;
                }
            }
        }
    }
}
