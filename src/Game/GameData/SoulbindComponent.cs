using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Makes an equippable item soulbindable: the classes it can be bound to, whether only the
	/// player character may bind it, and the ordered unlocks its stages are reached by.
	/// </summary>
	public class SoulbindComponent : GameDataComponent
	{
		private static SoulbindComponent s_empty;

		public static SoulbindComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SoulbindComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public SoulbindComponent()
		{
		}

		/// <summary>
		/// The classes the item can be bound to; none listed means any class.
		/// </summary>
		public List<CharacterClass> BindableClasses { get; private set; }
		public bool RestrictedToPlayer { get; private set; }
		public SoulbindStageUnlock[] Unlocks { get; private set; }

		/// <summary>
		/// The names of the bindable classes, separated by the language's comma.
		/// </summary>
		public string GetBindableClassesString()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < BindableClasses.Count; i++)
			{
				names.Add(CustomGameDataLookup.GetCharacterClassGameDataObject(BindableClasses[i]).GetDisplayName());
			}
			return string.Join(GuiStringTable.Comma(), names.ToArray());
		}

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			if (Unlocks == null)
			{
				Unlocks = new SoulbindStageUnlock[0];
			}
			for (int i = 0; i < Unlocks.Length; i++)
			{
				Unlocks[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			BindableClasses = new List<CharacterClass>();
			Unlocks = new SoulbindStageUnlock[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			InitEmptyComponent();
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("BindableClasses"))
					{
						BindableClasses = new List<CharacterClass>();
						foreach (string className in GameDataObject.ParseStringArray(jsonReader))
						{
							BindableClasses.Add((CharacterClass)Enum.Parse(typeof(CharacterClass), className));
						}
					}
					else if (propertyName.Equals("RestrictedToPlayer"))
					{
						RestrictedToPlayer = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("Unlocks"))
					{
						Unlocks = GameDataObject.ParseArray<SoulbindStageUnlock>(jsonReader);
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
