/*
 * Holds the list of float thresholds for one Axis, read from JSON. It has no references to
 * resolve.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The reputation values at which each rank of one axis starts.
	/// </summary>
	public class ReputationThresholdComponent : GameDataComponent
	{
		private static ReputationThresholdComponent s_empty;

		public static ReputationThresholdComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ReputationThresholdComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public Axis Axis { get; private set; }
		public List<float> Thresholds { get; private set; }

		/// <summary>
		/// Only the Empty instance gets an empty list here. A parsed instance takes its list from
		/// ParseFloatArray, or keeps null if its JSON has no Thresholds.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			Thresholds = new List<float>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Axis"))
					{
						// The string must name an Axis member; any other string throws.
						Axis = (Axis)Enum.Parse(typeof(Axis), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Thresholds"))
					{
						Thresholds = GameDataObject.ParseFloatArray(jsonReader);
					}
					else
					{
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
