using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The props a character holds for an animation.
	/// </summary>
	public class PropInfoGameData : GameDataObject
	{
		private static PropInfoGameData s_empty;

		public static PropInfoGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PropInfoGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PropInfoComponent PropInfoComponent { get; private set; }

		public ItemGameData PrimaryProp { get { return PropInfoComponent.PrimaryProp; } }
		public Guid PrimaryPropID { get { return PropInfoComponent.PrimaryPropID; } }
		public ItemGameData SecondaryProp { get { return PropInfoComponent.SecondaryProp; } }
		public Guid SecondaryPropID { get { return PropInfoComponent.SecondaryPropID; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			PropInfoComponent = GetComponent(typeof(PropInfoComponent)) as PropInfoComponent;
			if (PropInfoComponent == null)
			{
				PropInfoComponent = Game.GameData.PropInfoComponent.Empty;
			}
		}
	}
}
