using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A tutorial: the events that show it, its pages and its display rules.
	/// </summary>
	public class TutorialGameData : GameDataObject
	{
		private static TutorialGameData s_empty;

		public static TutorialGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TutorialGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TutorialComponent TutorialComponent { get; private set; }

		public TutorialCategoryEnum Category { get { return TutorialComponent.Category; } }
		public TutorialPage[] Display { get { return TutorialComponent.Display; } }
		public TutorialTrigger[] Triggers { get { return TutorialComponent.Triggers; } }
		public OEIFormats.FlowCharts.ConditionalExpression Conditionals { get { return TutorialComponent.Conditionals; } }
		public bool Soft { get { return TutorialComponent.Soft; } }
		public bool ShowEvenIfDisabled { get { return TutorialComponent.ShowEvenIfDisabled; } }
		public bool IgnoreAntiSpamTimer { get { return TutorialComponent.IgnoreAntiSpamTimer; } }
		public int Title { get { return TutorialComponent.Title; } }
		public string GetTitle() { return TutorialComponent.GetTitle(); }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			TutorialComponent = GetComponent(typeof(TutorialComponent)) as TutorialComponent;
			if (TutorialComponent == null)
			{
				TutorialComponent = Game.GameData.TutorialComponent.Empty;
			}
		}
	}
}
