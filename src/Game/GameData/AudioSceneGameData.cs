/*
 * Declares a combat music state item and the audio scene data object. The item holds a state ID
 * and its condition, read from JSON. The scene object exposes an audio scene component's settings
 * through read-only forwarding properties: weather audio, default ground material, acoustic
 * environments, ambient tracks, ambient and combat music tracks and states, and sound banks.
 * AssignComponentLinks binds that component and substitutes the shared empty component when none
 * is found; the forwarding properties can only be read after that. Empty supplies one lazily
 * created shared instance.
 */
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using System;

namespace Game.GameData
{
    /// <summary>
    /// Pairs a combat music state ID with its condition; AudioSceneGameData exposes arrays of these
    /// through DynamicCombatMusicStates.
    /// </summary>
    public class DynamicCombatMusicStateItem : Onyx.GameDataStructure
    {
        //
        // Properties
        //
        public string StateID { get; private set; }
        public ConditionalExpression StateCondition { get; private set; }
        //
        // Public methods
        //
        public DynamicCombatMusicStateItem () {
        }
        /// <summary>
        /// Reads properties until this object's closing brace, so the reader is left just past this
        /// item for the caller's array loop. Unknown properties are skipped together
        /// with their values.
        /// </summary>
        public override void  Parse(JsonTextReader jsonReader) {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("StateID"))
                    {
                        StateID = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("StateCondition")) {
                        StateCondition = Onyx.GameDataObject.ParseConditional(jsonReader);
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

    } // DynamicCombatMusicStateItem

    public class AudioSceneGameData : Onyx.GameDataObject
    {
        public const string DataTypeID = "62d9cdbe-615a-480e-bdfc-72ea513c5d2b";
        public const string BundleName = "audio";
        private static AudioSceneGameData s_empty;


        //
        // Properties
        //
        public static AudioSceneGameData Empty {
            get {
                // Created and initialized as an empty data object on first access; later reads
                // return the same instance.
                if ((s_empty == null)) {
                    s_empty = new AudioSceneGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }
        /// <summary>
        /// Null until AssignComponentLinks runs; every forwarding property below dereferences it,
        /// so reading them earlier throws a NullReferenceException.
        /// </summary>
        public AudioSceneComponent AudioSceneComponent { get; private set; }
        public WeatherAudioGameData WeatherAudio {
            get { return AudioSceneComponent.WeatherAudio; }
        }
        public Guid WeatherAudioID {
            get { return AudioSceneComponent.WeatherAudioID; }
        }
        public GroundMaterialType DefaultGroundMaterial {

            get { return AudioSceneComponent.DefaultGroundMaterial; }
        }
        public AcousticEnvironmentConditional[] AcousticEnvironments {
            get { return AudioSceneComponent.AcousticEnvironments; }
        }
        public SoundEventConditional[] AmbientTracks {
            get { return AudioSceneComponent.AmbientTracks; }
        }
        public AmbientMusicTrackItem[] EnvironmentMusicTracks {
            get { return AudioSceneComponent.EnvironmentMusicTracks; }
        }
        public DynamicAmbientMusicStateItem[] DynamicAmbientMusicStates {
            get { return AudioSceneComponent.DynamicAmbientMusicStates; }
        }
        public CombatMusicTrackItem[] CombatMusicTracks
        {
            get { return AudioSceneComponent.CombatMusicTracks; }
        }
        public DynamicCombatMusicStateItem[] DynamicCombatMusicStates
        {
            get { return AudioSceneComponent.DynamicCombatMusicStates; }
        }
        public SoundBankItem[] SoundBanks {
            get { return AudioSceneComponent.SoundBanks;}
        }
        //
        // Public methods
        //

        public override  void AssignComponentLinks() {
            base.AssignComponentLinks();

            // The as cast turns a missing or differently typed component into null, and the shared
            // empty component replaces it so the forwarding properties always have an object to
            // read.
            AudioSceneComponent = GetComponent(typeof(AudioSceneComponent)) as AudioSceneComponent;
            if ((AudioSceneComponent == null)) {
                AudioSceneComponent = AudioSceneComponent.Empty;
            }
        }
   } // AudioSceneGameData
} // Game.GameData
