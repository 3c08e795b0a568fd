using System;

namespace Game
{
	/// <summary>
	/// A passive that hurts enemies near its owner when it is hit.
	/// </summary>
	[Serializable]
	public class RootingPain : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "ea6ec5de-e018-5143-84d1-bf13930e6bc4" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
