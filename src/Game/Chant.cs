using System;

namespace Game
{
	/// <summary>
	/// A chanter's chant, made of phrases.
	/// </summary>
	[Serializable]
	public class Chant : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "66c3638e-16b7-5d56-9ada-f59f963e1d6d" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// The chant's place among its owner's chants, or -1 without an owner.
		/// </summary>
		public int UiIndex
		{
			get
			{
				if ( OwnerStats == null )
				{
					return -1;
				}
				int index = 0;
				foreach ( GenericAbility ability in OwnerStats.AbilityList.Abilities )
				{
					if ( ability == this )
					{
						return index;
					}
					if ( ability is Chant )
					{
						++index;
					}
				}
				return -1;
			}
		}
	}
}
