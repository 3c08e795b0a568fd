/*
 * Game data object for NPC appearance options: body visual data, appearance data per subrace, hair
 * lists per sex and colour lists. Besides the usual Empty placeholder, it offers Instance, the
 * first object of this type the ResourceManager holds. AssignComponentLinks sets the component,
 * falling back to its Empty, and must run before the pass-through properties or
 * GetSubraceAppearanceData are used.
 */
using System;
using Onyx;
using OEIFormats;
using System.Collections.Generic;

namespace Game.GameData 
{
	public class NPCAppearanceOptionsGameData : GameDataObject
	{
		#region Public Constants

		public const string DataTypeID = "7b60d776-67ea-42c1-9fbb-c4436dcc130a";
		public const string BundleName = "characters";

		#endregion Public Constants

		#region Public Properties

		public NPCAppearanceOptionsComponent NPCAppearanceOptionsComponent { get; private set; }
		
		public String NudeBodyVisualData { get { return NPCAppearanceOptionsComponent.NudeBodyVisualData; } }
		public SubraceAppearanceData[] SubraceAppearanceDatas { get { return NPCAppearanceOptionsComponent.SubraceAppearanceDatas; } }
		public HairLists MaleHairLists { get { return NPCAppearanceOptionsComponent.MaleHairLists; } }
		public HairLists FemaleHairLists { get { return NPCAppearanceOptionsComponent.FemaleHairLists; } }
		public List<OEIColor> MajorColorList { get { return NPCAppearanceOptionsComponent.MajorColorList; } }
		public List<OEIColor> TattooColorList { get { return NPCAppearanceOptionsComponent.TattooColorList; } }

		#endregion Public Properties

		#region Constructors

		static NPCAppearanceOptionsGameData() {}
		public NPCAppearanceOptionsGameData() {}

		#endregion Constructors

		#region Static Properties

		static NPCAppearanceOptionsGameData s_empty;
		/// <summary>
		/// Built and initialised on first use, then shared.
		/// </summary>
		public static NPCAppearanceOptionsGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new NPCAppearanceOptionsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		#endregion Static Properties

		#region Singleton Stuff

		static NPCAppearanceOptionsGameData s_instance;
		public static NPCAppearanceOptionsGameData Instance
		{
			get 
			{
				// The result is cached only once the lookup returns an object. While the lookup
				// returns null, each read tries again.
				if( s_instance == null )
				{
					s_instance = ResourceManager.GetFirstGameDataObject<NPCAppearanceOptionsGameData>();
				}

				return s_instance;
			}
		}

		#endregion Singleton Stuff

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

	  	NPCAppearanceOptionsComponent = GetComponent(typeof(NPCAppearanceOptionsComponent)) as NPCAppearanceOptionsComponent;
	  
			if( NPCAppearanceOptionsComponent == null ) 
			{
				NPCAppearanceOptionsComponent = NPCAppearanceOptionsComponent.Empty;
			}
		}

		/// <summary>
		/// Linear scan that returns the first entry whose Subrace matches, or null when none does.
		/// For example, an array holding entries for two subraces returns null when asked for a
		/// third.
		/// </summary>
		public SubraceAppearanceData GetSubraceAppearanceData( Subrace subrace )
		{
			for( int i = 0; i < SubraceAppearanceDatas.Length; i++ )
			{
				if( SubraceAppearanceDatas[ i ].Subrace == subrace )
				{
					return SubraceAppearanceDatas[ i ];
				}
			}

			return null;
		}
	}
}
