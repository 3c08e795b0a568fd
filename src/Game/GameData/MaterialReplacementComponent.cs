/*
 * Holds one material replacement record read from JSON. Parse walks the object's tokens and fills
 * the material path and the five flags by exact property name, and MaterialReplacementGameData
 * reads them back through its pass-throughs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Path of the replacing material and the maps it replaces.
	/// </summary>
	public class MaterialReplacementComponent : GameDataComponent
	{
		private static MaterialReplacementComponent s_empty;

		public static MaterialReplacementComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MaterialReplacementComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string Material { get; private set; }
		public bool ReplaceColor { get; private set; }
		public bool ReplaceNormal { get; private set; }
		public bool ReplaceEmissive { get; private set; }
		public bool ReplaceTint { get; private set; }
		public bool OnlySkinnedRenderers { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					// Names are compared with string.Equals, which is ordinal and case-sensitive,
					// so a key spelled "material" falls through to the discard branch.
					if (propertyName.Equals("Material"))
					{
						Material = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("ReplaceColor"))
					{
						// ReadAsBoolean returns a nullable, so a JSON null here makes .Value throw
						// InvalidOperationException; the same holds for each flag below.
						ReplaceColor = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("ReplaceNormal"))
					{
						ReplaceNormal = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("ReplaceEmissive"))
					{
						ReplaceEmissive = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("ReplaceTint"))
					{
						ReplaceTint = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("OnlySkinnedRenderers"))
					{
						OnlySkinnedRenderers = jsonReader.ReadAsBoolean().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// The first EndObject seen at this level ends the component, and any key that
					// did not appear keeps the value it already had.
					return;
				}
			}
		}
	}
}
