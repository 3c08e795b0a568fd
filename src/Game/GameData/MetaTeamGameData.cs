/*
 * Game data object for a meta team, whose one component holds a list of teams.
 * AssignComponentLinks must run before MetaTeamComponent or TeamList is read, because until then
 * the component property is null.
 */
using Onyx;
using System.Collections.Generic;

namespace Game.GameData
{
	public class MetaTeamGameData : GameDataObject
	{
		#region Public Constants

		public const string DataTypeID = "61f29beb-f84d-4fd6-ae57-d2d08e49e917";
		public const string BundleName = "factions";

		#endregion Public Constants

		#region Public Properties

		public MetaTeamComponent MetaTeamComponent { get; private set; }
		
		public List<TeamGameData> TeamList { get { return MetaTeamComponent.TeamList; } }

		#endregion Public Properties

		#region Constructors

		static MetaTeamGameData() {}
		public MetaTeamGameData() {}

		#endregion Constructors

		#region Static Properties

		static MetaTeamGameData s_empty;
		/// <summary>
		/// Created and initialised on first use. The same object is then returned on every later
		/// call.
		/// </summary>
		public static MetaTeamGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new MetaTeamGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		#endregion Static Properties

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

	  	MetaTeamComponent = GetComponent(typeof(MetaTeamComponent)) as MetaTeamComponent;
	  
			// A missing component is replaced with its type's Empty, so TeamList has an object to
			// read.
			if( MetaTeamComponent == null ) 
			{
				MetaTeamComponent = MetaTeamComponent.Empty;
			}
		}
	}
}
