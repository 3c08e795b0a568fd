/*
 * Describes one ambient music choice: a static track name, a dynamic track referenced by ID, and
 * the condition attached to it. Parse fills the name, ID and condition from JSON. UpdateReferences
 * later resolves the ID to a DynamicAmbientMusicGameData, so DynamicTrack only holds the real
 * track after that second step.
 */
using System;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
    public class AmbientMusicTrackItem : Onyx.GameDataStructure
    {
        //
        // Properties
        //
        public string StaticTrack { get; private set; }
        public DynamicAmbientMusicGameData DynamicTrack { get; private set; }
        public Guid DynamicTrackID { get; private set; }
        public ConditionalExpression TrackCondition { get; private set; }
        //
        // Public methods
        //
        public AmbientMusicTrackItem () {
        }
        /// <summary>
        /// A lookup that finds nothing, or finds an object of another type, gives null through the
        /// as cast, and the shared Empty track replaces it, so DynamicTrack is never null
        /// afterwards. If no ID was parsed, Guid.Empty is what gets looked up.
        /// </summary>
        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager) {
        
            DynamicTrack = gameDataManager.GetGameDataObject(DynamicTrackID) as DynamicAmbientMusicGameData;
            if ((DynamicTrack == null)) {
                DynamicTrack = DynamicAmbientMusicGameData.Empty;
            }
        }
        protected override void InitEmptyComponent() {
            DynamicTrack = DynamicAmbientMusicGameData.Empty;
        }
        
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
                        // A missing, null or badly formatted ID string makes the Guid constructor
                        // throw.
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

    } // AmbientMusicTrackItem
} // Game.GameData
