using System;

namespace Game
{
	/// <summary>
	/// A passive that grows stronger the more enemies engage its owner.
	/// </summary>
	[Serializable]
	public class OneStandsAlone : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "52d4dc1f-c53e-5d25-af38-343adbf5cd28" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
