/*
 * Loads a quest bundle from a JSON file through one shared serializer and rebuilds the bundle's
 * lookup table after reading. A missing file, or any exception while reading, gives an empty
 * bundle instead; an exception is also logged and shown on screen.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using OEIFormats.FlowCharts.Quests;
using Onyx;

public class QuestBundle : DataBundle<QuestData>
{
    private List<QuestData> Quests = new List<QuestData>();
    /// <summary>
    /// Built on the first load and reused by every later one.
    /// </summary>
    private static JsonSerializer s_jsonSerializer = null;

    public override List<QuestData> DataObjects
    {
        get { return Quests; }
    }

    public static QuestBundle LoadJson(string filename)
    {
        if (File.Exists(filename))
        {
            using (var reader = new StreamReader(filename))
            using (var jsonReader = new JsonTextReader(reader))
            {
                try
                {
                    if (s_jsonSerializer == null)
                    {
                        s_jsonSerializer = new JsonSerializer();
                        // Auto reads the type name written in the file wherever it is present, so
                        // objects come back as their stored derived types.
                        s_jsonSerializer.TypeNameHandling = TypeNameHandling.Auto;
                        // Non-public instance members are included so the private Quests list can
                        // be filled from the file.
                        s_jsonSerializer.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                        {
                            DefaultMembersSearchFlags =
                                System.Reflection.BindingFlags.Public |
                                System.Reflection.BindingFlags.NonPublic |
                                System.Reflection.BindingFlags.Instance
                        };
                    }

                    var bundle = s_jsonSerializer.Deserialize<QuestBundle>(jsonReader);
                    // Runs after deserialization so that the lookup table matches the quests just
                    // read.
                    IDataBundleUtilities.RebuildLookupTable(bundle);
                    return bundle;
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    Game.UIDebug.LogOnScreenWarning("Failed to load Quest bundle " + filename + ".", Game.UIDebug.Department.None, 30f);
                }
            }
        }
        // Reached when the file is missing or when loading threw.
        return new QuestBundle();
    }
}
