/*
 * Parses the ability audio settings from JSON: the name of the sound bank shared by all abilities
 * and the name of the cast-time audio parameter. Reading stops at the end of the component's
 * object.
 */
using Onyx;

namespace Game.GameData
{
	public class AbilityAudioComponent : GameDataComponent
    {
        private static AbilityAudioComponent s_empty = null;
        public static AbilityAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    // Created on first access and reused afterwards, so all callers of Empty share
                    // one instance.
                    s_empty = new AbilityAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public string SharedAbilitySoundBank { get; private set; }
        public string CastTimeParam { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string s = jsonReader.Value as string;

                    if (s.Equals("SharedAbilitySoundBank"))
                    {
                        SharedAbilitySoundBank = jsonReader.ReadAsString();
                    }
                    else if (s.Equals("CastTimeParam"))
                    {
                        CastTimeParam = jsonReader.ReadAsString();
                    }
                    else
                    {
                        // Skipping the whole block keeps the nested values of unknown properties
                        // from being read as this component's properties.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
