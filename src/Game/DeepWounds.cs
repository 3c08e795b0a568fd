using System;

namespace Game
{
	/// <summary>
	/// A passive that adds damage over time to its owner's hits.
	/// </summary>
	[Serializable]
	public class DeepWounds : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "e56129e5-a731-53e5-ad1f-abc84071e77e" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
