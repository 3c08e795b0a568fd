/*
 * Holds one AI action record. Parse reads the ability's ID, the allowed movement and the cooldown
 * from JSON. UpdateReferences then turns the ID into the loaded ability, and CheckInvalidGuids can
 * report an ID that found nothing. Custom AI skips parsing and fills the same properties through
 * the OverrideSet methods. Until references are updated, Ability holds the empty ability rather
 * than null.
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
    /// An AI decision tree action: the ability it uses, how it may move to the target and its cooldown.
    /// </summary>
    public class AIActionComponent : GameDataComponent
    {
        private static AIActionComponent s_empty;
        /// <summary>
        /// Built on first use and then shared by every caller, so changing it through the
        /// OverrideSet methods would change it for all of them.
        /// </summary>
        public static AIActionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIActionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIActionComponent()
        {
        }

        public GenericAbilityGameData Ability { get; private set; }
        public Guid AbilityID { get; private set; }
        public AllowedMovementToTargetType AllowedMovementType { get; private set; }
        public float Cooldown { get; private set; }

        /// <summary>
        /// The setters below fill an action built in code (custom AI) rather than parsed.
        /// </summary>
        public void OverrideSetAbility(GenericAbilityGameData ability)
        {
            Ability = ability;
            // A null ability clears the ID too, so CheckInvalidGuids has nothing to report for it.
            AbilityID = ability == null ? Guid.Empty : ability.ID;
        }

        public void OverrideSetCooldown(float cooldown)
        {
            Cooldown = cooldown;
        }

        public void OverrideSetAllowedMovementType(AllowedMovementToTargetType allowedMovementType)
        {
            AllowedMovementType = allowedMovementType;
        }

        /// <summary>
        /// Logs the action when its data names an ability that is not loaded.
        /// </summary>
        public void CheckInvalidGuids()
        {
            if (AbilityID != Guid.Empty && DataObject.IsNullOrEmpty(Ability))
            {
                Debug.LogError("AI action refers to ability '" + AbilityID + "', which is not loaded.");
            }
        }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The 'as' cast turns a record of another type into null as well, and both cases fall
            // back to the empty ability, so Ability is never null afterwards.
            Ability = gameDataManager.GetGameDataObject(AbilityID) as GenericAbilityGameData;
            if (Ability == null)
            {
                Ability = Game.GameData.GenericAbilityGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            Ability = Game.GameData.GenericAbilityGameData.Empty;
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
                    if (propertyName.Equals("AbilityID"))
                    {
                        // Guid's constructor throws on text that is not a GUID, so a malformed ID
                        // stops the parse.
                        AbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AllowedMovementType"))
                    {
                        AllowedMovementType = (AllowedMovementToTargetType)Enum.Parse(typeof(AllowedMovementToTargetType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Cooldown"))
                    {
                        // ReadAsDecimal gives null for a JSON null, and .Value then throws; a
                        // value of 1.5 reads as 1.5f.
                        Cooldown = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // The value of any other property is handed to
                        // JsonUtilities.DiscardNextBlock, so only the three names above are kept.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Ends at the EndObject that closes this action and leaves the reader on it
                    // for the caller.
                    return;
                }
            }
        }
    }
}
