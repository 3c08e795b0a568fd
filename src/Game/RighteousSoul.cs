using System;

namespace Game
{
	/// <summary>
	/// A passive that shortens the afflictions on its owner.
	/// </summary>
	[Serializable]
	public class RighteousSoul : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "9ec4522d-48d6-5b4a-9255-b03bb0001865" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
