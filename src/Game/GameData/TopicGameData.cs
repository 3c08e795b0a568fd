/*
 * Wraps a topic's game data object around its TopicComponent. AssignComponentLinks finds the
 * component, or uses TopicComponent.Empty, and every property and getter here forwards to it.
 * GetName returns the gendered display name.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A topic companions have opinions on.
	/// </summary>
	public class TopicGameData : GameDataObject, IDisplayName
	{
		private static TopicGameData s_empty;

		public static TopicGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TopicGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TopicComponent TopicComponent { get; private set; }

		public string CircularIcon { get { return TopicComponent.CircularIcon; } }
		public int Value { get { return TopicComponent.Value; } }
		public int DisplayName { get { return TopicComponent.DisplayName; } }
		public string GetDisplayName() { return TopicComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return TopicComponent.GetDisplayName(gender); }
		public int PositiveDescription { get { return TopicComponent.PositiveDescription; } }
		public string GetPositiveDescription(Gender gender) { return TopicComponent.GetPositiveDescription(gender); }
		public int NegativeDescription { get { return TopicComponent.NegativeDescription; } }
		public string GetNegativeDescription(Gender gender) { return TopicComponent.GetNegativeDescription(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			// The base links run first. The forwarding members read TopicComponent, so they must
			// not be used before this method has run.
			base.AssignComponentLinks();

			// The as-cast yields null when no TopicComponent is attached, and the check below
			// replaces that null.
			TopicComponent = GetComponent(typeof(TopicComponent)) as TopicComponent;
			if (TopicComponent == null)
			{
				TopicComponent = Game.GameData.TopicComponent.Empty;
			}
		}
	}
}
