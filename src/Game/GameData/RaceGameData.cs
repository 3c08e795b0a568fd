using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A race and the attribute adjustments it gives.
	/// </summary>
	public class RaceGameData : GameDataObject, IDisplayName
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
