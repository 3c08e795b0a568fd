/*
 * Holds a consumable item's parsed values and links the two abilities it names. Parse resets the
 * fields to the empty state and fills those present in the JSON object. UpdateReferences must
 * follow: it resolves SkillRequirement's own references, then AbilityID and PickpocketAbilityID.
 * Either ability falls back to the shared empty ability when its ID does not resolve. A lazily
 * built shared Empty instance serves records without this component.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A consumable item: its kind, how often it can be used and by whom, the ability it grants when used (and when pickpocketed).
    /// </summary>
    public class ConsumableComponent : GameDataComponent
    {
        private static ConsumableComponent s_empty;
        /// <summary>
        /// Created on first read. Its abilities are already the empty ability, so readers of an
        /// empty consumable never see null abilities.
        /// </summary>
        public static ConsumableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ConsumableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ConsumableComponent()
        {
        }

        public ConsumableType Type { get; private set; }
        public int UsageCount { get; private set; }
        public ConsumableUsageType UsageType { get; private set; }
        public SkillValue SkillRequirement { get; private set; }
        public int AnimationVariation { get; private set; }
        /// <summary>
        /// Resolved from AbilityID by UpdateReferences; until then it holds the empty ability set
        /// by the reset.
        /// </summary>
        public GenericAbilityGameData Ability { get; private set; }
        public Guid AbilityID { get; private set; }
        public GenericAbilityGameData PickpocketAbility { get; private set; }
        public Guid PickpocketAbilityID { get; private set; }
        /// <summary>
        /// Parsed from a JSON number through decimal, so fractional values keep their digits up to
        /// float precision.
        /// </summary>
        public float Timer { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // This has to come first and needs a non-null SkillRequirement, which the reset in
            // Parse always supplies.
            SkillRequirement.UpdateReferences(gameDataManager);
            // An unknown ID or a record of another type both give null from the as cast, and the
            // check below replaces it with the empty ability.
            Ability = gameDataManager.GetGameDataObject(AbilityID) as GenericAbilityGameData;
            if (Ability == null)
            {
                Ability = Game.GameData.GenericAbilityGameData.Empty;
            }
            // Resolved independently of Ability, so one can fall back to the empty ability while
            // the other resolves.
            PickpocketAbility = gameDataManager.GetGameDataObject(PickpocketAbilityID) as GenericAbilityGameData;
            if (PickpocketAbility == null)
            {
                PickpocketAbility = Game.GameData.GenericAbilityGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            // A new SkillValue per reset, so a parsed record never shares its requirement object
            // with another.
            SkillRequirement = new SkillValue();
            Ability = Game.GameData.GenericAbilityGameData.Empty;
            PickpocketAbility = Game.GameData.GenericAbilityGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Type"))
                    {
                        // Enum.Parse matches names case-sensitively in this overload and throws
                        // ArgumentException on an unknown name.
                        Type = (ConsumableType)Enum.Parse(typeof(ConsumableType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UsageCount"))
                    {
                        UsageCount = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("UsageType"))
                    {
                        UsageType = (ConsumableUsageType)Enum.Parse(typeof(ConsumableUsageType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SkillRequirement"))
                    {
                        // A fresh instance is filled in place by GameDataStructure.Parse,
                        // replacing the one the reset created.
                        SkillRequirement = new SkillValue();
                        GameDataStructure.Parse(jsonReader, SkillRequirement);
                    }
                    else if (propertyName.Equals("AnimationVariation"))
                    {
                        AnimationVariation = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("AbilityID"))
                    {
                        // Only the ID is stored here; the ability object is looked up later in
                        // UpdateReferences.
                        AbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PickpocketAbilityID"))
                    {
                        PickpocketAbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Timer"))
                    {
                        Timer = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Unrecognised properties are skipped whole so the loop stays aligned on
                        // property names.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
