/*
 * Holds one flag parsed from JSON game data that marks an AI cast intro state as the secondary
 * half of a full attack. Empty is created on first use and then shared.
 */
using Onyx;

namespace Game.GameData
{
	public class AICastIntroComponent : GameDataComponent
    {
        private static AICastIntroComponent s_empty = null;
        public static AICastIntroComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AICastIntroComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public bool IsSecondaryAttack { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string s = jsonReader.Value as string;

                    if (s.Equals("IsSecondaryAttack"))
                    {
                        // Read as a string and passed to bool.Parse, so the text must be true or
                        // false in any case; other text throws.
                        IsSecondaryAttack = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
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
