using System;

namespace Game
{
	/// <summary>
	/// An ability whose attack goes against the target's lowest defense.
	/// </summary>
	[Serializable]
	public class AttackLowestDefenseAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "0a97e518-243f-521b-96b2-cdab60c56a18" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
