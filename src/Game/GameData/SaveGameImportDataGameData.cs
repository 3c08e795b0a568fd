using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// What the import of a save from the earlier game looks for.
	/// </summary>
	public class SaveGameImportDataGameData : GameDataObject
	{
		private static SaveGameImportDataGameData s_empty;

		public static SaveGameImportDataGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SaveGameImportDataGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SaveGameImportDataComponent SaveGameImportDataComponent { get; private set; }

		public LegacyVariableNamePair[] AbilitiesOrTalentsToSearchFor { get { return SaveGameImportDataComponent.AbilitiesOrTalentsToSearchFor; } }

		private static SaveGameImportDataGameData s_instance;

		/// <summary>
		/// The first loaded record of this type; looked up again while none is loaded.
		/// </summary>
		public static SaveGameImportDataGameData Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<SaveGameImportDataGameData>();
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

			SaveGameImportDataComponent = GetComponent(typeof(SaveGameImportDataComponent)) as SaveGameImportDataComponent;
			if (SaveGameImportDataComponent == null)
			{
				SaveGameImportDataComponent = Game.GameData.SaveGameImportDataComponent.Empty;
			}
		}
	}
}
