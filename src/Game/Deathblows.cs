using System;

namespace Game
{
	/// <summary>
	/// A passive bonus against enemies that are already weakened.
	/// </summary>
	[Serializable]
	public class Deathblows : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "b7fa80da-a2dd-5899-9149-4b70daea2379" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
