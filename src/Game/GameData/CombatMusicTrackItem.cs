/*
 * Holds one combat music choice: a static track name, the ID of a dynamic combat track, and the
 * condition attached to it. Parse reads these from JSON, and UpdateReferences must run afterwards
 * to turn DynamicTrackID into the DynamicTrack object.
 */
using OEIFormats.FlowCharts;
using Newtonsoft.Json;
using System;

namespace Game.GameData
{
    /// <summary>
    /// A wrapper for a static wwise track and a dynamic
    /// conditionalized track selected for playback 
    /// when a given condition is met.
    /// </summary>
    public class CombatMusicTrackItem : Onyx.GameDataStructure
    {
        //
        // Properties
        //
        public string StaticTrack { get; private set; }
        public DynamicCombatMusicGameData DynamicTrack { get; private set; }
        public Guid DynamicTrackID { get; private set; }
        public ConditionalExpression TrackCondition { get; private set; }
        //
        // Public methods
        //
        public CombatMusicTrackItem () {
        }
        /// <summary>
        /// Resolves through the provider; a null result, or an object that is not a
        /// DynamicCombatMusicGameData, falls back to the shared Empty track, so DynamicTrack is
        /// never null after this call.
        /// </summary>
        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager) {
        
            DynamicTrack = gameDataManager.GetGameDataObject(DynamicTrackID) as DynamicCombatMusicGameData;
            if ((DynamicTrack == null)) {
                DynamicTrack = DynamicCombatMusicGameData.Empty;
            }
        }
        /// <summary>
        /// The empty component uses the same shared Empty track, which keeps DynamicTrack non-null
        /// without any lookup.
        /// </summary>
        protected override void InitEmptyComponent() {
            DynamicTrack = DynamicCombatMusicGameData.Empty;
        }
        
        /// <summary>
        /// Returns at the first EndObject reached, so nested values must be consumed whole by the
        /// calls that read them.
        /// </summary>
        public override void  Parse(JsonTextReader jsonReader) {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("StaticTrack"))
                    {
                        StaticTrack = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("DynamicTrackID"))
                    {
                        // Throws if the value is null or not a valid GUID string; when the
                        // property is absent the ID stays Guid.Empty.
                        DynamicTrackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("TrackCondition")) {
                        TrackCondition = Onyx.GameDataObject.ParseConditional(jsonReader);
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject) {
                    return;
                }
            }
        }

    } // CombatMusicTrackItem
} // Game.GameData
