/*
 * Wraps a PaladinOrderComponent and forwards its name and description IDs. GetName satisfies
 * IDisplayName by calling GetDisplayName, which asks the component for gendered text.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A paladin order.
	/// </summary>
	public class PaladinOrderGameData : GameDataObject, IDisplayName
	{
		private static PaladinOrderGameData s_empty;

		public static PaladinOrderGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinOrderGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs, so reading a pass-through before then throws
		/// NullReferenceException.
		/// </summary>
		public PaladinOrderComponent PaladinOrderComponent { get; private set; }

		public int DisplayName { get { return PaladinOrderComponent.DisplayName; } }
		public string GetDisplayName(Gender gender) { return PaladinOrderComponent.GetDisplayName(gender); }
		public int Description { get { return PaladinOrderComponent.Description; } }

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

			// The as cast turns a component of another type into null, which then takes the Empty
			// fallback as well.
			PaladinOrderComponent = GetComponent(typeof(PaladinOrderComponent)) as PaladinOrderComponent;
			if (PaladinOrderComponent == null)
			{
				PaladinOrderComponent = Game.GameData.PaladinOrderComponent.Empty;
			}
		}
	}
}
