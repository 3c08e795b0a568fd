/*
 * Gathers the game's progression tables and its character creation attribute rules behind one
 * record. Its values come from a ProgressionTableManagerComponent linked in AssignComponentLinks,
 * and Instance hands out the first loaded record of this type so callers need no ID. The
 * pass-throughs read the component on each call, so AssignComponentLinks must have run first.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The progression tables of races, proficiencies and classes, and the character creation attribute rules.
	/// </summary>
	public class ProgressionTableManagerGameData : GameDataObject
	{
		private static ProgressionTableManagerGameData s_empty;

		public static ProgressionTableManagerGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ProgressionTableManagerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs; then it holds the found component or
		/// ProgressionTableManagerComponent.Empty.
		/// </summary>
		public ProgressionTableManagerComponent ProgressionTableManagerComponent { get; private set; }

		public ClassProgressionTableGameData RacialProgressionTable { get { return ProgressionTableManagerComponent.RacialProgressionTable; } }
		public Guid RacialProgressionTableID { get { return ProgressionTableManagerComponent.RacialProgressionTableID; } }
		public ClassProgressionTableGameData ProficienciesProgressionTable { get { return ProgressionTableManagerComponent.ProficienciesProgressionTable; } }
		public Guid ProficienciesProgressionTableID { get { return ProgressionTableManagerComponent.ProficienciesProgressionTableID; } }
		/// <summary>
		/// The class tables are an array of structures, unlike the racial and proficiency tables,
		/// which are single records paired with their GUIDs.
		/// </summary>
		public ClassProgressionTable[] ClassTables { get { return ProgressionTableManagerComponent.ClassTables; } }
		public int CharacterCreationAttributePoints { get { return ProgressionTableManagerComponent.CharacterCreationAttributePoints; } }
		public int CharacterCreationMaxAttributeGulf { get { return ProgressionTableManagerComponent.CharacterCreationMaxAttributeGulf; } }
		public int CharacterCreationAttributeMinimum { get { return ProgressionTableManagerComponent.CharacterCreationAttributeMinimum; } }
		public int CharacterCreationAttributeMaximum { get { return ProgressionTableManagerComponent.CharacterCreationAttributeMaximum; } }
		public int CharacterCreationBaseStat { get { return ProgressionTableManagerComponent.CharacterCreationBaseStat; } }

		/// <summary>
		/// Kept apart from s_empty: Instance may be null while no record is loaded, whereas Empty
		/// is never null.
		/// </summary>
		private static ProgressionTableManagerGameData s_instance;

		/// <summary>
		/// The first loaded record of this type; looked up again while none is loaded.
		/// </summary>
		public static ProgressionTableManagerGameData Instance
		{
			get
			{
				if (s_instance == null)
				{
					// Once set, the cached record is kept and not looked up again, even if the
					// data is reloaded.
					s_instance = ResourceManager.GetFirstGameDataObject<ProgressionTableManagerGameData>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as cast gives null for a missing component, which then takes the Empty fallback
			// below.
			ProgressionTableManagerComponent = GetComponent(typeof(ProgressionTableManagerComponent)) as ProgressionTableManagerComponent;
			if (ProgressionTableManagerComponent == null)
			{
				ProgressionTableManagerComponent = Game.GameData.ProgressionTableManagerComponent.Empty;
			}
		}
	}
}
