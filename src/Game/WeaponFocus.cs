using System;

namespace Game
{
	/// <summary>
	/// A passive bonus with a group of weapon types.
	/// </summary>
	[Serializable]
	public class WeaponFocus : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "ea9d78bc-a233-5cea-8f14-7bee70e111c4" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
