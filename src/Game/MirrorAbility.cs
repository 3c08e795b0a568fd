using System;

namespace Game
{
	/// <summary>
	/// An ability that copies effects onto a mirrored target.
	/// </summary>
	[Serializable]
	public class MirrorAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "bde8ec61-40f8-5a7e-afb5-210171794869" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
