using System;

namespace Game
{
	/// <summary>
	/// An ability that makes an extra attack when its attack misses and when it ends.
	/// </summary>
	[Serializable]
	public class GenericAbilityWithExtraAttackOnMissAndEnd : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "1046cfdb-cd27-56ee-8995-638a10ef57a5" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
