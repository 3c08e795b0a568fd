using System;

namespace Game
{
	/// <summary>
	/// An ability that strikes back when its owner is defeated.
	/// </summary>
	[Serializable]
	public class VengefulDefeat : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "ff26b88d-2107-5d57-98a1-1b87c6179ac5" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
