/*
 * Ability data type that extends the generic ability data with a component listing equippable
 * weapon prefabs. AssignComponentLinks sets the base links first, then looks up the
 * MinorBlightsAbilityComponent, falling back to its Empty when it is absent.
 */
using Onyx;
using System.Collections.Generic;

namespace Game.GameData
{
	public class MinorBlightsAbilityGameData : GenericAbilityGameData
	{
		#region Public Constants

		public const string DataTypeID = "9d386fc7-2af6-410b-bac8-9cab1a9761cb";
		public const string BundleName = "abilities";

		#endregion Public Constants

		#region Public Properties

		public MinorBlightsAbilityComponent MinorBlightsAbilityComponent { get; private set; }
		
		/// <summary>
		/// Throws NullReferenceException if read before AssignComponentLinks has set the component.
		/// </summary>
		public List<EquippableGameData> WeaponPrefabs { get { return MinorBlightsAbilityComponent.WeaponPrefabs; } }

		#endregion Public Properties

		#region Constructors

		static MinorBlightsAbilityGameData() {}
		public MinorBlightsAbilityGameData() {}

		#endregion Constructors

		#region Static Properties

		static MinorBlightsAbilityGameData s_empty;
		/// <summary>
		/// Shared placeholder, built lazily and returned for every later request.
		/// </summary>
		public static MinorBlightsAbilityGameData Empty
		{
			get
			{
				if( s_empty == null )
				{
					s_empty = new MinorBlightsAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		#endregion Static Properties

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

	  	MinorBlightsAbilityComponent = GetComponent(typeof(MinorBlightsAbilityComponent)) as MinorBlightsAbilityComponent;
	  
			if( MinorBlightsAbilityComponent == null ) 
			{
				MinorBlightsAbilityComponent = MinorBlightsAbilityComponent.Empty;
			}
		}
	}
}
