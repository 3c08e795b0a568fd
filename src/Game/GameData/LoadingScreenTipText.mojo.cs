/*
 * Holds a loading tip's title and description as integer IDs into the LoadingTips string table.
 * Parse fills the IDs from JSON. Each Get method turns its ID into text through
 * StringTableManager.GetText on every call, and the overloads also pass a Gender along.
 */
namespace Game.GameData
{
  public class LoadingScreenTipText : Onyx.GameDataStructure
    {
    public LoadingScreenTipText()
      {
      }
    
    public int Title { get; private set; }
    /// <summary>
    /// Always LoadingTips, the same table that GetTitle and its overload read from.
    /// </summary>
    public StringTableType TitleStringTable { get { return Game.StringTableType.LoadingTips; } }
    public string GetTitle()
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, Title);
    }
    public string GetTitle(Game.GameData.Gender gender)
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, Title, gender);
    }

    public int DescriptionText { get; private set; }
    public StringTableType DescriptionTextStringTable { get { return Game.StringTableType.LoadingTips; } }
    public string GetDescriptionText()
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, DescriptionText);
    }
    public string GetDescriptionText(Game.GameData.Gender gender)
    {
        return StringTableManager.GetText(StringTableType.LoadingTips, DescriptionText, gender);
    }


    /// <summary>
    /// Sets both IDs to -1 instead of leaving them at the int default of 0.
    /// </summary>
    protected override void InitEmptyComponent()
        {
            Title = -1;
            DescriptionText = -1;
        }

    public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
      {
      // Cheat-Sheet for how this data looks in the Json File:
      //"Title": 1717987427,
      //"DescriptionText": 45892257
      while (jsonReader.Read())
        {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
          string propValue = jsonReader.Value as string;
            if (propValue.Equals("Title")) {
        // The value is read as Int32, so 1717987427 is stored unchanged; a JSON null makes .Value
        // throw InvalidOperationException.
        Title = jsonReader.ReadAsInt32().Value;
        }
    else if (propValue.Equals("DescriptionText")) {
        DescriptionText = jsonReader.ReadAsInt32().Value;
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
