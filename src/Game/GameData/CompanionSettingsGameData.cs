/*
 * Exposes the companion relationship settings record by forwarding each accessor to its
 * CompanionSettingsComponent. AssignComponentLinks sets that component from the record's own
 * components, or from the shared empty one when the record has none.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The companion relationship settings; the game reads them through CompanionManager.GameData.
	/// </summary>
	public class CompanionSettingsGameData : GameDataObject
	{
		private static CompanionSettingsGameData s_empty;

		public static CompanionSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CompanionSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CompanionSettingsComponent CompanionSettingsComponent { get; private set; }

		/// <summary>
		/// Each pass-through reads the linked component live, so it reflects whatever component
		/// AssignComponentLinks chose.
		/// </summary>
		public float ConversationDelay { get { return CompanionSettingsComponent.ConversationDelay; } }
		public int NegativeThreshold { get { return CompanionSettingsComponent.NegativeThreshold; } }
		public int NeutralThreshold { get { return CompanionSettingsComponent.NeutralThreshold; } }
		public int PositiveThreshold { get { return CompanionSettingsComponent.PositiveThreshold; } }
		public int VeryPositiveThreshold { get { return CompanionSettingsComponent.VeryPositiveThreshold; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as cast yields null both when no component of this type is attached and when the
			// lookup returns another type.
			CompanionSettingsComponent = GetComponent(typeof(CompanionSettingsComponent)) as CompanionSettingsComponent;
			if (CompanionSettingsComponent == null)
			{
				// Fully qualified because the property of the same name hides the type inside this
				// class.
				CompanionSettingsComponent = Game.GameData.CompanionSettingsComponent.Empty;
			}
		}
	}
}
