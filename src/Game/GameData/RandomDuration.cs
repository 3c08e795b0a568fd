/*
 * Holds a probability together with a minimum and a maximum duration, all set by Parse from one
 * JSON object such as Probability 60, MinDuration 12 and MaxDuration 120. Parse stores the values
 * as read and stops at the object's EndObject. It does not check that the minimum is at most the
 * maximum, and it does not bound the probability.
 */
namespace Game.GameData
{
    public class RandomDuration : Onyx.GameDataStructure
    {
        public RandomDuration()
        {
        }

        public int Probability { get; private set; }

        public float MinDuration { get; private set; }

        public float MaxDuration { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"Probability": 60,
            //"MinDuration": 12.000000,
            //"MaxDuration": 120.000000
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("Probability"))
                    {
                        // A null Probability throws InvalidOperationException from the int cast
                        // rather than storing 0.
                        Probability = (int)jsonReader.ReadAsInt32();
                    }
                    else if (value.Equals("MinDuration"))
                    {
                        // A value of 12.000000 becomes 12f by way of decimal.
                        MinDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("MaxDuration"))
                    {
                        MaxDuration = (float)jsonReader.ReadAsDecimal().Value;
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
