using System;

namespace Game
{
	/// <summary>
	/// An ability that applies its effects once its owner has taken enough damage.
	/// </summary>
	[Serializable]
	public class ApplyOnDamageThreshold : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "71d061a7-7436-5b9f-84ad-8e186ab49d26" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
