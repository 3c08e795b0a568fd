/*
 * Holds one loading tip as an integer ID into the LoadingTips string table, filled by Parse from a
 * JSON "String" property. GetString resolves the ID through StringTableManager.GetText on each
 * call, and an overload also passes a Gender.
 */
namespace Game.GameData
{
  public class LoadingTipDatabaseString : Onyx.GameDataStructure
    {
    public LoadingTipDatabaseString()
      {
      }
    
    public int String { get; private set; }
    public StringTableType StringStringTable { get { return Game.StringTableType.LoadingTips; } }
    public string GetString()
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, String);
    }
    public string GetString(Game.GameData.Gender gender)
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, String, gender);
    }


    protected override void InitEmptyComponent()
        {
            // Uses -1 instead of the int default of 0.
            String = -1;
        }

    public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
      {
      // Cheat-Sheet for how this data looks in the Json File:
      //"String": 84134612
      while (jsonReader.Read())
        {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
          string propValue = jsonReader.Value as string;
            if (propValue.Equals("String")) {
        // A non-integer value makes ReadAsInt32 throw, and a JSON null makes .Value throw
        // InvalidOperationException.
        String = jsonReader.ReadAsInt32().Value;
        }
    else {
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
