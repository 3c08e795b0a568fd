using System;

namespace Game
{
	/// <summary>
	/// An aura that reaches the whole party.
	/// </summary>
	[Serializable]
	public class PartyAuraAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "0dd6e6bf-645b-532d-837f-1ad8740a1449" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
