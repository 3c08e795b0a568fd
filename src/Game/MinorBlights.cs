using System;

namespace Game
{
	/// <summary>
	/// A cipher-style ability that cycles through elemental blights.
	/// </summary>
	[Serializable]
	public class MinorBlights : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "76ae1f3e-d368-546d-bc5d-97ca181c0f99" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
