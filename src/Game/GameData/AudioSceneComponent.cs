/*
 * Holds one scene's audio setup: a weather audio record, a default ground material, and arrays of
 * acoustic environments, ambient tracks, music tracks, music states and sound banks. Parse fills
 * the ID, the enum and the arrays from JSON. UpdateReferences must run afterwards to turn
 * WeatherAudioID into a record and to let every array element resolve its own references. The
 * empty form has zero-length arrays and the empty weather record, so readers can loop and read
 * weather without null checks.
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
    /// Parsed part of a AudioScene record: the values its record and references read.
    /// </summary>
    public class AudioSceneComponent : GameDataComponent
    {
        private static AudioSceneComponent s_empty;
        /// <summary>
        /// A single instance, set up by InitEmptyComponent on first access and shared by every
        /// scene without this component.
        /// </summary>
        public static AudioSceneComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AudioSceneComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AudioSceneComponent()
        {
        }

        public WeatherAudioGameData WeatherAudio { get; private set; }
        /// <summary>
        /// Only this ID comes from the JSON. WeatherAudio is derived from it later, in
        /// UpdateReferences.
        /// </summary>
        public Guid WeatherAudioID { get; private set; }
        public GroundMaterialType DefaultGroundMaterial { get; private set; }
        public AcousticEnvironmentConditional[] AcousticEnvironments { get; private set; }
        public SoundEventConditional[] AmbientTracks { get; private set; }
        public AmbientMusicTrackItem[] EnvironmentMusicTracks { get; private set; }
        public DynamicAmbientMusicStateItem[] DynamicAmbientMusicStates { get; private set; }
        public CombatMusicTrackItem[] CombatMusicTracks { get; private set; }
        public DynamicCombatMusicStateItem[] DynamicCombatMusicStates { get; private set; }
        public SoundBankItem[] SoundBanks { get; private set; }

        /// <summary>
        /// Resolves the weather record first, then hands the provider to each element of the seven
        /// arrays in declaration order. The loops need non-null arrays, which Parse ensures by
        /// calling InitEmptyComponent before it reads anything.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            WeatherAudio = gameDataManager.GetGameDataObject(WeatherAudioID) as WeatherAudioGameData;
            // The as cast turns a record of another type into a miss as well. For example, an ID
            // that names an attribute record still leaves WeatherAudio as
            // WeatherAudioGameData.Empty.
            if (WeatherAudio == null)
            {
                WeatherAudio = Game.GameData.WeatherAudioGameData.Empty;
            }
            for (int i = 0; i < AcousticEnvironments.Length; ++i)
            {
                AcousticEnvironments[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < AmbientTracks.Length; ++i)
            {
                AmbientTracks[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < EnvironmentMusicTracks.Length; ++i)
            {
                EnvironmentMusicTracks[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < DynamicAmbientMusicStates.Length; ++i)
            {
                DynamicAmbientMusicStates[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < CombatMusicTracks.Length; ++i)
            {
                CombatMusicTracks[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < DynamicCombatMusicStates.Length; ++i)
            {
                DynamicCombatMusicStates[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < SoundBanks.Length; ++i)
            {
                SoundBanks[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// WeatherAudioID and DefaultGroundMaterial are not touched here. On a fresh instance they
        /// keep Guid.Empty and the enum's zero value, and on a reused one they keep their earlier
        /// values.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            WeatherAudio = Game.GameData.WeatherAudioGameData.Empty;
            AcousticEnvironments = new AcousticEnvironmentConditional[0];
            AmbientTracks = new SoundEventConditional[0];
            EnvironmentMusicTracks = new AmbientMusicTrackItem[0];
            DynamicAmbientMusicStates = new DynamicAmbientMusicStateItem[0];
            CombatMusicTracks = new CombatMusicTrackItem[0];
            DynamicCombatMusicStates = new DynamicCombatMusicStateItem[0];
            SoundBanks = new SoundBankItem[0];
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
                    if (propertyName.Equals("WeatherAudioID"))
                    {
                        // A JSON null or a malformed GUID string makes the Guid constructor throw,
                        // which ends the parse with an exception.
                        WeatherAudioID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefaultGroundMaterial"))
                    {
                        // Enum.Parse matches member names case-sensitively and also accepts a
                        // numeric string. An unknown name throws ArgumentException.
                        DefaultGroundMaterial = (GroundMaterialType)Enum.Parse(typeof(GroundMaterialType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AcousticEnvironments"))
                    {
                        // This replaces the zero-length array set by InitEmptyComponent. The
                        // elements' references stay unresolved until UpdateReferences runs.
                        AcousticEnvironments = GameDataObject.ParseArray<AcousticEnvironmentConditional>(jsonReader);
                    }
                    else if (propertyName.Equals("AmbientTracks"))
                    {
                        AmbientTracks = GameDataObject.ParseArray<SoundEventConditional>(jsonReader);
                    }
                    else if (propertyName.Equals("EnvironmentMusicTracks"))
                    {
                        EnvironmentMusicTracks = GameDataObject.ParseArray<AmbientMusicTrackItem>(jsonReader);
                    }
                    else if (propertyName.Equals("DynamicAmbientMusicStates"))
                    {
                        DynamicAmbientMusicStates = GameDataObject.ParseArray<DynamicAmbientMusicStateItem>(jsonReader);
                    }
                    else if (propertyName.Equals("CombatMusicTracks"))
                    {
                        CombatMusicTracks = GameDataObject.ParseArray<CombatMusicTrackItem>(jsonReader);
                    }
                    else if (propertyName.Equals("DynamicCombatMusicStates"))
                    {
                        DynamicCombatMusicStates = GameDataObject.ParseArray<DynamicCombatMusicStateItem>(jsonReader);
                    }
                    else if (propertyName.Equals("SoundBanks"))
                    {
                        SoundBanks = GameDataObject.ParseArray<SoundBankItem>(jsonReader);
                    }
                    else
                    {
                        // Unknown properties, including any the data adds later, are passed over
                        // through JsonUtilities.DiscardNextBlock rather than failing the parse.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returning on EndObject leaves the reader at this object's closing brace.
                    return;
                }
            }
        }
    }
}
