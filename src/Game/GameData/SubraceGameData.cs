using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A subrace of a race.
	/// </summary>
	public class SubraceGameData : GameDataObject, IDisplayName, IInspectable
	{
		private static SubraceGameData s_empty;

		public static SubraceGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SubraceGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SubraceComponent SubraceComponent { get; private set; }

		public Subrace Type { get { return SubraceComponent.Type; } }
		public RaceGameData Race { get { return SubraceComponent.Race; } }
		public Guid RaceID { get { return SubraceComponent.RaceID; } }
		public int DisplayName { get { return SubraceComponent.DisplayName; } }
		public string GetDisplayName() { return SubraceComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return SubraceComponent.GetDisplayName(gender); }
		public int Description { get { return SubraceComponent.Description; } }
		public string GetDescription() { return SubraceComponent.GetDescription(); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public string GetDescriptionText()
		{
			return GetDescription();
		}

		/// <summary>
		/// What the subrace gives, or an empty string when it lists nothing.
		/// </summary>
		public string GetSubraceEffects()
		{
			return SubraceComponent.EffectsText < 0 ? string.Empty : SubraceComponent.GetEffectsText();
		}

		#region IInspectable interface
		public string GetStatBlock(GameObject owner)
		{
			return string.Empty;
		}

		/// <summary>
		/// The type line names the subrace's race.
		/// </summary>
		public string GetTypeBlock()
		{
			return Race.GetDisplayName();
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

			SubraceComponent = GetComponent(typeof(SubraceComponent)) as SubraceComponent;
			if (SubraceComponent == null)
			{
				SubraceComponent = Game.GameData.SubraceComponent.Empty;
			}
		}
	}
}
