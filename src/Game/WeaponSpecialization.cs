using System;

namespace Game
{
	/// <summary>
	/// A passive bonus with one weapon.
	/// </summary>
	[Serializable]
	public class WeaponSpecialization : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "8443c8e4-4492-55cb-8ab9-d57aa9cb7ffd" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
