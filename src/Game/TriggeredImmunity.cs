using System;

namespace Game
{
	/// <summary>
	/// An ability that grants an immunity when triggered.
	/// </summary>
	[Serializable]
	public class TriggeredImmunity : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "af7e8fc2-a059-5392-b555-d5652ebf2c3c" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
