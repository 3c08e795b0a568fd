using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A status effect that moves its target's visual state.
	/// </summary>
	public class TransitionOVSEffectGameData : StatusEffectGameData
	{
		private static TransitionOVSEffectGameData s_empty;

		public static TransitionOVSEffectGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TransitionOVSEffectGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TransitionOVSEffectComponent TransitionOVSEffectComponent { get; private set; }

		public VisualStateNameGameData StateName { get { return TransitionOVSEffectComponent.StateName; } }
		public Guid StateNameID { get { return TransitionOVSEffectComponent.StateNameID; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			TransitionOVSEffectComponent = GetComponent(typeof(TransitionOVSEffectComponent)) as TransitionOVSEffectComponent;
			if (TransitionOVSEffectComponent == null)
			{
				TransitionOVSEffectComponent = Game.GameData.TransitionOVSEffectComponent.Empty;
			}
		}
	}
}
