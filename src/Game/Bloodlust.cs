using System;

namespace Game
{
	/// <summary>
	/// A passive that rewards kills with bonuses.
	/// </summary>
	[Serializable]
	public class Bloodlust : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "1edeb532-b62d-5ece-bcac-2e4bc138d8e5" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
