using System;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Shield data for one item: the defense bonuses it gives its bearer, an accuracy bonus
	/// (usually a penalty) and, optionally, the animation stance it is held in.
	/// </summary>
	public class ShieldComponent : GameDataComponent
	{
		/// <summary>
		/// An animation stance that may be left unset.
		/// </summary>
		public struct StanceSetting
		{
			private bool m_isSet;
			private int m_value;

			public StanceSetting(int value)
			{
				m_isSet = true;
				m_value = value;
			}

			public int Value
			{
				get { return m_value; }
			}

			public bool IsEmpty()
			{
				return !m_isSet;
			}
		}

		private static ShieldComponent s_empty;

		public static ShieldComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShieldComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DeflectBonus { get; private set; }
		public int FortitudeBonus { get; private set; }
		public int ReflexBonus { get; private set; }
		public int WillBonus { get; private set; }
		public int BaseAccuracyBonus { get; private set; }
		public StanceSetting AnimationStance { get; private set; }

		/// <summary>
		/// The shield's bonus to the defense; 0 for a defense it gives none.
		/// </summary>
		public int GetBaseDefenseBonus(DefenseType defense)
		{
			switch (defense)
			{
				case DefenseType.Deflect:
					return DeflectBonus;
				case DefenseType.Fortitude:
					return FortitudeBonus;
				case DefenseType.Reflex:
					return ReflexBonus;
				case DefenseType.Will:
					return WillBonus;
				default:
					return 0;
			}
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DeflectBonus"))
					{
						DeflectBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("FortitudeBonus"))
					{
						FortitudeBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("ReflexBonus"))
					{
						ReflexBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("WillBonus"))
					{
						WillBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("BaseAccuracyBonus"))
					{
						BaseAccuracyBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("AnimationStance"))
					{
						// Left unset when the entry has no stance.
						string stance = jsonReader.ReadAsString();
						if (!string.IsNullOrEmpty(stance))
						{
							AnimationStance = new StanceSetting((int)(Game.AnimationStance)Enum.Parse(typeof(Game.AnimationStance), stance));
						}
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
