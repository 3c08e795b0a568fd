using System;

namespace Game
{
	/// <summary>
	/// An ability that shields its owner when its health runs low.
	/// </summary>
	[Serializable]
	public class Safeguard : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "f2e014b3-6000-59e3-aee3-2b75ceff888d" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
