using System;

namespace Game
{
	/// <summary>
	/// An ability that swaps the positions of its owner and its target.
	/// </summary>
	[Serializable]
	public class GenericAbilityWithPositionSwap : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "9a717c06-fb6c-557f-b49e-25dd824503f8" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
