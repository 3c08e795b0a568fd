using System;

namespace Game
{
	/// <summary>
	/// An ability that rewards attacking the same target as an ally.
	/// </summary>
	[Serializable]
	public class SharedTargetAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "aa57e494-81ca-53d1-bd8b-fb67577238fb" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
