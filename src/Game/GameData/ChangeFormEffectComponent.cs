/*
 * Holds what a change-form effect applies: an appearance name, an animation controller and state
 * name, an animation-audio list, a form variation, and lists of temporary abilities and equipment.
 * Parse stores only GUIDs for the linked records, and UpdateReferences must run afterwards to turn
 * them into objects through an IGameDataProvider. Single links fall back to the matching Empty
 * object, while the two lists keep only the ids that resolve. Parse starts from
 * InitEmptyComponent, so a record without the list properties still has empty id lists when
 * UpdateReferences walks them.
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
    /// Values of a ChangeFormEffect record.
    /// </summary>
    public class ChangeFormEffectComponent : GameDataComponent
    {
        private static ChangeFormEffectComponent s_empty;
        /// <summary>
        /// Shared fallback for records with no change-form component, built once on first access
        /// with empty lists and Empty links.
        /// </summary>
        public static ChangeFormEffectComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChangeFormEffectComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ChangeFormEffectComponent()
        {
        }

        public string NewFormAppearance { get; private set; }
        public AnimationAudioEventListGameData AnimationAudio { get; private set; }
        public Guid AnimationAudioID { get; private set; }
        public string AnimationController { get; private set; }
        public string StateName { get; private set; }
        public List<GenericAbilityGameData> TempAbilities { get; private set; }
        public List<Guid> TempAbilitiesIDs { get; private set; }
        public List<EquippableGameData> TempEquipment { get; private set; }
        public List<Guid> TempEquipmentIDs { get; private set; }
        public FormVariationGameData FormVariation { get; private set; }
        public Guid FormVariationID { get; private set; }

        /// <summary>
        /// Each call rebuilds both resolved lists rather than appending to them, so calling it
        /// twice does not duplicate entries.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast turns a missing id and an object of another type alike into null, which
            // is then replaced by the shared Empty list.
            AnimationAudio = gameDataManager.GetGameDataObject(AnimationAudioID) as AnimationAudioEventListGameData;
            if (AnimationAudio == null)
            {
                AnimationAudio = Game.GameData.AnimationAudioEventListGameData.Empty;
            }
            FormVariation = gameDataManager.GetGameDataObject(FormVariationID) as FormVariationGameData;
            if (FormVariation == null)
            {
                FormVariation = Game.GameData.FormVariationGameData.Empty;
            }
            // Ids that don't resolve to a GenericAbilityGameData are dropped and the order is
            // kept: ids [a, b, c] with b unknown give TempAbilities [A, C], so indexes no longer
            // line up with TempAbilitiesIDs.
            TempAbilities = new List<GenericAbilityGameData>(TempAbilitiesIDs.Count);
            for (int i = 0; i < TempAbilitiesIDs.Count; ++i)
            {
                GenericAbilityGameData gameDataObject = gameDataManager.GetGameDataObject(TempAbilitiesIDs[i]) as GenericAbilityGameData;
                if (gameDataObject != null)
                {
                    TempAbilities.Add(gameDataObject);
                }
            }
            TempEquipment = new List<EquippableGameData>(TempEquipmentIDs.Count);
            for (int i = 0; i < TempEquipmentIDs.Count; ++i)
            {
                EquippableGameData gameDataObject = gameDataManager.GetGameDataObject(TempEquipmentIDs[i]) as EquippableGameData;
                if (gameDataObject != null)
                {
                    TempEquipment.Add(gameDataObject);
                }
            }
        }

        /// <summary>
        /// Resets the links and lists only; NewFormAppearance, AnimationController, StateName and
        /// the two single GUIDs are not touched, so a fresh instance leaves them at null or their
        /// default.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            AnimationAudio = Game.GameData.AnimationAudioEventListGameData.Empty;
            TempAbilitiesIDs = new List<Guid>();
            TempAbilities = new List<GenericAbilityGameData>();
            TempEquipmentIDs = new List<Guid>();
            TempEquipment = new List<EquippableGameData>();
            FormVariation = Game.GameData.FormVariationGameData.Empty;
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
                    if (propertyName.Equals("NewFormAppearance"))
                    {
                        NewFormAppearance = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AnimationAudioID"))
                    {
                        // new Guid throws FormatException on text that isn't a GUID and
                        // ArgumentNullException when the value is a JSON null.
                        AnimationAudioID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AnimationController"))
                    {
                        AnimationController = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("StateName"))
                    {
                        StateName = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("TempAbilitiesIDs"))
                    {
                        // Replaces the empty list set by InitEmptyComponent; TempAbilities itself
                        // stays empty until UpdateReferences runs.
                        TempAbilitiesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("TempEquipmentIDs"))
                    {
                        TempEquipmentIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("FormVariationID"))
                    {
                        FormVariationID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Any other name, such as TempAbilities or FormVariation, is passed to
                        // JsonUtilities.DiscardNextBlock; only the ID forms are read from data.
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
