using System;

namespace Game
{
	/// <summary>
	/// A passive that adds elemental damage to its owner's attacks.
	/// </summary>
	[Serializable]
	public class Wildstrike : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "a7406acb-c363-563d-8f78-0f7a8b88c523" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
