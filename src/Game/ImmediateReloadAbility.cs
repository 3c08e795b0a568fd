using System;

namespace Game
{
	/// <summary>
	/// An ability that reloads its owner's firearm at once.
	/// </summary>
	[Serializable]
	public class ImmediateReloadAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "2fce92d2-1629-5269-938a-c8ab61aec451" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
