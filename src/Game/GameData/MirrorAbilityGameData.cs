/*
 * Ability data type that adds a MirrorAbilityComponent, carrying a copy count, to the generic
 * ability data. AssignComponentLinks finds the component by type after the base links are set, and
 * replaces it with its Empty when it is absent.
 */
using System;
using Onyx;

namespace Game.GameData
{
	public class MirrorAbilityGameData : GenericAbilityGameData
	{
		#region Public Constants

		public const string DataTypeID = "8c7ee6d7-1f27-4fd8-b6a0-2ecd00dc87c0";
		public const string BundleName = "abilities";

		#endregion Public Constants

		#region Public Properties

		public MirrorAbilityComponent MirrorAbilityComponent { get; private set; }
		
		/// <summary>
		/// Reads the component, so it works only after AssignComponentLinks has run.
		/// </summary>
		public Int32 NumberOfCopies { get { return MirrorAbilityComponent.NumberOfCopies; } }

		#endregion Public Properties

		#region Constructors

		static MirrorAbilityGameData() {}
		public MirrorAbilityGameData() {}

		#endregion Constructors

		#region Static Properties

		static MirrorAbilityGameData s_empty;
		/// <summary>
		/// Built once on first request and reused afterwards.
		/// </summary>
		public static MirrorAbilityGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new MirrorAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		#endregion Static Properties

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

	  	MirrorAbilityComponent = GetComponent(typeof(MirrorAbilityComponent)) as MirrorAbilityComponent;
	  
			if( MirrorAbilityComponent == null ) 
			{
				MirrorAbilityComponent = MirrorAbilityComponent.Empty;
			}
		}
	}
}
