using System;

namespace Game
{
	/// <summary>
	/// A passive bonus against enemies attacked from behind or unaware.
	/// </summary>
	[Serializable]
	public class BackStabAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "e787566d-8332-58e1-8ad4-904344c09175" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
