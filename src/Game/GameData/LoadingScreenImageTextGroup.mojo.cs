/*
 * Groups loading-screen image file references with tip texts read from one JSON object. Parse
 * hands each array property to Onyx.GameDataObject.ParseArray with its element type:
 * FileReferenceStructure for "Images" and LoadingScreenTipText for "TipTexts". It stops at the
 * object's EndObject.
 */
namespace Game.GameData
{
  public class LoadingScreenImageTextGroup : Onyx.GameDataStructure
    {
    public LoadingScreenImageTextGroup()
      {
      }
    
    /// <summary>
    /// Stays null when the JSON has no "Images" key. Both arrays have public setters, so code other
    /// than Parse can replace them.
    /// </summary>
    public FileReferenceStructure[] Images { get; set; }

    public LoadingScreenTipText[] TipTexts { get; set; }


    public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
      {
      // Cheat-Sheet for how this data looks in the Json File:
      //"Images": [
      //      {
      //        "File": "AssetBundles/LoadingScreen/Loadingscreen_InGameTips_01.png"
      //      }
      //    ],
      //    "TipTexts": [
      //      {
      //        "Title": 1717987427,
      //        "DescriptionText": 45892257
      //      }
      //    ]
      while (jsonReader.Read())
        {
        if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
          string propValue = jsonReader.Value as string;
            if (propValue.Equals("Images")) {
        Images = Onyx.GameDataObject.ParseArray<FileReferenceStructure>(jsonReader);
    }
    else if (propValue.Equals("TipTexts")) {
        TipTexts = Onyx.GameDataObject.ParseArray<LoadingScreenTipText>(jsonReader);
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
