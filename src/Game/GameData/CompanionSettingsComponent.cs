/*
 * Reads the companion relationship settings from one JSON object: a conversation delay and four
 * integer thresholds. Unknown properties are skipped, and reading stops at the object's end. Parse
 * does not reset fields first, so a property that is absent from the JSON keeps whatever value the
 * instance already held.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How companion relationships work: the lowest relationship value of each threshold above
	/// VeryNegative, and how long a pending companion conversation waits before it is tried.
	/// </summary>
	public class CompanionSettingsComponent : GameDataComponent
	{
		private static CompanionSettingsComponent s_empty;

		/// <summary>
		/// Built once on first read and shared by every settings record that has no component of
		/// its own.
		/// </summary>
		public static CompanionSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CompanionSettingsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float ConversationDelay { get; private set; }
		public int NegativeThreshold { get; private set; }
		public int NeutralThreshold { get; private set; }
		public int PositiveThreshold { get; private set; }
		public int VeryPositiveThreshold { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ConversationDelay"))
					{
						// The number is read as a decimal and narrowed to float, so 2.5 stays 2.5.
						// A JSON null makes .Value throw InvalidOperationException.
						ConversationDelay = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("NegativeThreshold"))
					{
						// ReadAsInt32 fails on a value that is not a whole number that fits in
						// int. A null makes .Value throw, the same as for the delay.
						NegativeThreshold = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("NeutralThreshold"))
					{
						NeutralThreshold = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("PositiveThreshold"))
					{
						PositiveThreshold = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("VeryPositiveThreshold"))
					{
						VeryPositiveThreshold = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						// Any other property has its whole value skipped so that the loop resumes
						// at the next property name.
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
