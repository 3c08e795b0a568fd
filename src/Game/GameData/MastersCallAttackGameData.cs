using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An attack that jumps the character towards the target
	/// </summary>
	public class MastersCallAttackGameData : TeleportAttackGameData
	{
		#region Public Datamembers

		public new const string DataTypeID = "50f126b7-2fd5-41a9-a357-2bef574dada5";
		public const string BundleName = "attacks";

		#endregion Public Datamembers

		#region Private Datamembers

		/// <summary>
		/// Created lazily on first access to Empty and shared by every caller afterwards.
		/// </summary>
		private static MastersCallAttackGameData s_empty = null;

		#endregion Private Datamemebrs

		#region Constructor

		public MastersCallAttackGameData()
		{
		}

		#endregion Constructor

		#region Public Properties

		public static MastersCallAttackGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new MastersCallAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public MastersCallAttackComponent MastersCallAttackComponent { get; private set; }

		#region Overrides

		public override void AssignComponentLinks()
		{
			// ORDER: This should ALWAYS be the first thing in the function.
			base.AssignComponentLinks();

			// Assign links
			MastersCallAttackComponent = GetComponent( typeof( MastersCallAttackComponent ) ) as MastersCallAttackComponent;
			// Falls back to the shared Empty component, so the link is never null.
			if( MastersCallAttackComponent == null )
			{
				MastersCallAttackComponent = Game.GameData.MastersCallAttackComponent.Empty;
			}
		}

		#endregion Overrides

		#endregion //Public Properties

	} // End class
} // End namespace
