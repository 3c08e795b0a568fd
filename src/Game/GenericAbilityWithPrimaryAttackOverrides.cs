using System;

namespace Game
{
	/// <summary>
	/// An ability that changes its owner's primary weapon attack while active.
	/// </summary>
	[Serializable]
	public class GenericAbilityWithPrimaryAttackOverrides : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "c1bcff6a-fc06-5186-8066-48c246ecc1d3" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
