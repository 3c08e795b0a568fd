/*
 * Reads AI behaviour data from a JSON file into a bundle. LoadJson builds one serializer on first
 * use and reuses it for later loads, deserialises the bundle, then rebuilds its lookup table
 * before returning it. If the file is missing or the parse throws, the error is logged and shown
 * on screen, and a fresh bundle is returned instead.
 */
using Newtonsoft.Json;
using Onyx;
using System;
using System.Collections.Generic;
using System.IO;

namespace Game.AI
{
	/// <summary>
	/// Deserialised from JSON by LoadJson; the behaviour list is filled through private members, so the
	/// serializer must search non-public fields.
	/// </summary>
	public class AIBehaviorBundle : DataBundle<OEIFormats.FlowCharts.AI.AIBehaviorData>
	{
		public AIBehaviorBundle()
		{
		}

		public override List<OEIFormats.FlowCharts.AI.AIBehaviorData> DataObjects
		{
			get { return AIBehaviors; }
		}

		public static AIBehaviorBundle LoadJson(string filename)
		{
			if (File.Exists(filename))
			{
				using (var file = new StreamReader(filename))
				{
					using (var jsonTextReader = new JsonTextReader(file))
					{
						try
						{
							// Built lazily and shared by every later load; TypeNameHandling.Auto
							// lets type names in the JSON choose derived behaviour types.
							if (s_jsonSerializer == null)
							{
								s_jsonSerializer = new JsonSerializer();
								s_jsonSerializer.TypeNameHandling = TypeNameHandling.Auto;
								s_jsonSerializer.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
								{
									DefaultMembersSearchFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance
								};
							}

							var bundle = s_jsonSerializer.Deserialize<AIBehaviorBundle>(jsonTextReader);
							IDataBundleUtilities.RebuildLookupTable(bundle);

							return bundle;
						}
						catch (Exception e)
						{
							UnityEngine.Debug.LogException(e);
							UIDebug.LogOnScreenWarning("Failed to load AI behaviour bundle " + filename + ".");
						}
					}
				}
			}

			// A missing file or failed parse ends here, with a bundle whose behaviour list is
			// still null, so DataObjects returns null.
			return new AIBehaviorBundle();
		}

		/// <summary>
		/// Only the serializer fills this list; no code here assigns it.
		/// </summary>
		List<OEIFormats.FlowCharts.AI.AIBehaviorData> AIBehaviors;
		static JsonSerializer s_jsonSerializer;
	}
} //namespace Game.AI
