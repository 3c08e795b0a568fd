using System;

namespace Game
{
	/// <summary>
	/// A passive bonus for firearm users.
	/// </summary>
	[Serializable]
	public class PowderBurns : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "e3bf815c-c245-5b57-b3ec-ac768fc31397" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
