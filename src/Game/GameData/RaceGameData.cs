using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A race and the attribute adjustments it gives.
	/// </summary>
	public class RaceGameData : GameDataObject, IDisplayName, IAbilityTooltipContent, IInspectable
	{
		public const string DataTypeID = "00fef633-262a-46a3-91bd-b4a0d0b84bc3";
		public const string BundleName = "characters";

		private static RaceGameData s_empty;

		public static RaceGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RaceGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public RaceComponent RaceComponent { get; private set; }

		public Race Type { get { return RaceComponent.Type; } }
		public int Might { get { return RaceComponent.Might; } }
		public int Constitution { get { return RaceComponent.Constitution; } }
		public int Dexterity { get { return RaceComponent.Dexterity; } }
		public int Perception { get { return RaceComponent.Perception; } }
		public int Intellect { get { return RaceComponent.Intellect; } }
		public int Resolve { get { return RaceComponent.Resolve; } }
		public int DisplayName { get { return RaceComponent.DisplayName; } }
		public string GetDisplayName() { return RaceComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return RaceComponent.GetDisplayName(gender); }
		public int Description { get { return RaceComponent.Description; } }
		public string GetDescription() { return RaceComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return RaceComponent.GetDescription(gender); }
		public string Icon { get { return RaceComponent.Icon; } }
		public List<SubraceGameData> CharacterCreationSubraces { get { return RaceComponent.CharacterCreationSubraces; } }

		/// <summary>
		/// A race record stands for its Race value where code compares or casts it; no record reads
		/// as Race.None.
		/// </summary>
		public static implicit operator Race(RaceGameData raceGameData)
		{
			return raceGameData == null ? Race.None : raceGameData.Type;
		}

		/// <summary>
		/// The race's adjustment to one attribute; attributes a race does not adjust give 0.
		/// </summary>
		public int GetAttributeBonus(AttributeType attribute)
		{
			switch (attribute)
			{
				case AttributeType.Might:
					return Might;
				case AttributeType.Constitution:
					return Constitution;
				case AttributeType.Dexterity:
					return Dexterity;
				case AttributeType.Perception:
					return Perception;
				case AttributeType.Intellect:
					return Intellect;
				case AttributeType.Resolve:
					return Resolve;
			}
			return 0;
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public SpriteKey GetSpriteIcon()
		{
			// Only the file name without extension is the sprite key in the system icon atlas.
			return new SpriteKey(SingletonBehavior<Game.UI.UIAtlasManager>.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return GetDescription();
		}

		#region IInspectable interface
		/// <summary>
		/// One line per attribute the race adjusts, with its adjustment, e.g. "Might +1", in the order
		/// the attributes are loaded (the same lines as a background's skill block).
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			return GetAttributeBonusBlock(GetAttributeBonus);
		}

		/// <summary>
		/// The lines of a race's or culture's stat block, from its bonus to each attribute.
		/// </summary>
		public static string GetAttributeBonusBlock(Func<AttributeType, int> getAttributeBonus)
		{
			StringBuilder sb = new StringBuilder();
			ReadOnlyCollection<AttributeGameData> attributes = CustomGameDataLookup.GetAllAttributes();
			for (int i = 0; i < attributes.Count; i++)
			{
				int bonus = getAttributeBonus(attributes[i].Type);
				if (bonus == 0)
				{
					continue;
				}
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				sb.Append(attributes[i].GetDisplayName());
				sb.Append(' ');
				sb.Append(TextUtils.NumberBonus(bonus, "#0"));
			}
			return sb.ToString();
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		public string GetFlavorText()
		{
			return GetDescription();
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Small;
		}
		#endregion

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			RaceComponent = GetComponent(typeof(RaceComponent)) as RaceComponent;
			if (RaceComponent == null)
			{
				RaceComponent = Game.GameData.RaceComponent.Empty;
			}
		}
	}
}
