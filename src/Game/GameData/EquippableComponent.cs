/*
 * Reads the equippable part of an item record from JSON and then resolves its two GUID references.
 * Parse first restores the Empty defaults for the ability and summon. It then reads slot, IDs, the
 * sheathe flag and an optional appearance piece, and skips unknown properties. UpdateReferences
 * then swaps each ID for its object, falling back to the type's Empty when the lookup fails, so
 * ProficientAbility and AttackSummon are never null after either call.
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
    /// Values of a Equippable record.
    /// </summary>
    public class EquippableComponent : GameDataComponent
    {
        private static EquippableComponent s_empty;
        public static EquippableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EquippableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public EquippableComponent()
        {
        }

        public EquipmentSlot EquipmentSlot { get; private set; }
        public GenericAbilityGameData ProficientAbility { get; private set; }
        public Guid ProficientAbilityID { get; private set; }
        public AttackSummonGameData AttackSummon { get; private set; }
        public Guid AttackSummonID { get; private set; }
        /// <summary>
        /// Defaults to false when the record omits it.
        /// </summary>
        public bool CannotSheathe { get; private set; }
        /// <summary>
        /// The model the item puts on its wearer; null for an item that shows none.
        /// </summary>
        public AppearancePiece AppearancePiece { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // An unresolved or wrongly typed ID yields null from the as-cast, which the next lines
            // replace with the shared empty ability.
            ProficientAbility = gameDataManager.GetGameDataObject(ProficientAbilityID) as GenericAbilityGameData;
            if (ProficientAbility == null)
            {
                ProficientAbility = Game.GameData.GenericAbilityGameData.Empty;
            }
            AttackSummon = gameDataManager.GetGameDataObject(AttackSummonID) as AttackSummonGameData;
            if (AttackSummon == null)
            {
                AttackSummon = Game.GameData.AttackSummonGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            // The Empty defaults are used here so that a component read from data without these
            // IDs still returns non-null objects before UpdateReferences runs.
            ProficientAbility = Game.GameData.GenericAbilityGameData.Empty;
            AttackSummon = Game.GameData.AttackSummonGameData.Empty;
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
                    if (propertyName.Equals("EquipmentSlot"))
                    {
                        // Enum.Parse matches names case-sensitively and throws ArgumentException
                        // for a name the EquipmentSlot enum lacks; a record without this field
                        // keeps the enum's default value.
                        EquipmentSlot = (EquipmentSlot)Enum.Parse(typeof(EquipmentSlot), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProficientAbilityID"))
                    {
                        ProficientAbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AttackSummonID"))
                    {
                        AttackSummonID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CannotSheathe"))
                    {
                        // bool.Parse accepts "true" or "false" in any letter case and throws
                        // FormatException on anything else.
                        CannotSheathe = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AppearancePiece"))
                    {
                        // A fresh piece is made only when the property is present, so an item
                        // without it keeps AppearancePiece null.
                        AppearancePiece = new AppearancePiece();
                        GameDataStructure.Parse(jsonReader, AppearancePiece);
                    }
                    else
                    {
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
