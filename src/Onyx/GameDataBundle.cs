using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// One .gamedatabundle file: a JSON object whose "GameDataObjects" array holds the records.
	/// Each record object starts with its "$type" (the record class name, resolved with
	/// Type.GetType) and the record parses the rest itself (GameDataObject.Parse).
	/// </summary>
	public class GameDataBundle : DataBundle<GameDataObject>
	{
		protected const string GameDataObjectsTag = "GameDataObjects";
		protected const string TypeTag = "$type";

		private List<GameDataObject> m_gameDataObjects = new List<GameDataObject>();

		public GameDataBundle()
		{
		}

		public override List<GameDataObject> DataObjects
		{
			get { return m_gameDataObjects; }
		}

		/// <summary>
		/// Returns an empty bundle, never null, when the file is missing or fails to parse; the
		/// failure is logged with the file name.
		/// </summary>
		public static GameDataBundle LoadJson(string filename)
		{
			GameDataBundle bundle = new GameDataBundle();
			if (File.Exists(filename))
			{
				using (var file = new StreamReader(filename))
				{
					using (var jsonTextReader = new JsonTextReader(file))
					{
						try
						{
							bundle.Parse(jsonTextReader);
						}
						catch (Exception e)
						{
							Debug.LogException(e);
							Debug.LogError("Failed to load game data bundle " + filename + ".");
							bundle = new GameDataBundle();
						}
					}
				}
			}
			IDataBundleUtilities.RebuildLookupTable(bundle);
			return bundle;
		}

		private void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName && GameDataObjectsTag.Equals(jsonReader.Value as string))
				{
					jsonReader.Read();
					if (jsonReader.TokenType != JsonToken.StartArray)
					{
						throw new GameDataBundleLoadException("Expected an array for '" + GameDataObjectsTag + "', got '" + jsonReader.TokenType + "'.");
					}
					while (jsonReader.Read() && jsonReader.TokenType != JsonToken.EndArray)
					{
						if (jsonReader.TokenType == JsonToken.StartObject)
						{
							m_gameDataObjects.Add(ParseGameDataObject(jsonReader));
						}
					}
				}
			}
		}

		private static GameDataObject ParseGameDataObject(JsonTextReader jsonReader)
		{
			jsonReader.Read();
			if (jsonReader.TokenType != JsonToken.PropertyName || !TypeTag.Equals(jsonReader.Value as string))
			{
				throw new GameDataBundleLoadException("Expected '" + TypeTag + "' as the first property of a game data object, got '" + jsonReader.Value + "'.");
			}
			string typeName = jsonReader.ReadAsString();
			Type type = Type.GetType(typeName);
			if (type == null)
			{
				throw new GameDataBundleLoadException("Game data object of unknown type '" + typeName + "'.");
			}
			GameDataObject gameDataObject = Activator.CreateInstance(type) as GameDataObject;
			if (gameDataObject == null)
			{
				throw new GameDataBundleLoadException("Type '" + typeName + "' is not a GameDataObject.");
			}
			gameDataObject.Parse(jsonReader);
			return gameDataObject;
		}
	}
}
