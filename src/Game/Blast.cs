using System;

namespace Game
{
	/// <summary>
	/// A passive that adds an area burst to its owner's attacks.
	/// </summary>
	[Serializable]
	public class Blast : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "3b32a86a-e9e2-5db0-a5c0-008482a76326" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
