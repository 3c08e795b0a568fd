using System;

namespace Game
{
	/// <summary>
	/// A passive that rewards flanking with an ally.
	/// </summary>
	[Serializable]
	public class TacticalMeld : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "71e2195c-5773-5d71-8d45-be9ec503fb42" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
