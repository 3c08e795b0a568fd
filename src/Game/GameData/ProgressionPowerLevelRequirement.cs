/*
 * Holds one power-level requirement: a CharacterClass and a minimum power level, both read by
 * Parse from one JSON object that ends at its EndObject. Properties missing from the JSON keep
 * their defaults, which is 0 for MinimumPowerLevel.
 */
namespace Game.GameData
{
    // Encapsulates data about a Power Level requirement for a particular class.
    public class ProgressionPowerLevelRequirement : Onyx.GameDataStructure
    {
        public ProgressionPowerLevelRequirement()
        {
        }

        public CharacterClass Class { get; private set; }

        public int MinimumPowerLevel { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"Class": "<CharacterClass>",
            //"MinimumPowerLevel": 1
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("Class"))
                    {
                        // The cheat-sheet shows a placeholder. The real value must be a
                        // CharacterClass member name in matching case, or Enum.Parse throws
                        // ArgumentException.
                        Class = (CharacterClass)System.Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (value.Equals("MinimumPowerLevel"))
                    {
                        // Casting the nullable result to int throws InvalidOperationException when
                        // the JSON value is null, so a null minimum stops the parse instead of
                        // becoming 0.
                        MinimumPowerLevel = (int)jsonReader.ReadAsInt32();
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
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
