using System;

namespace Game
{
	/// <summary>
	/// A passive that weakens the enemies its owner critically hits.
	/// </summary>
	[Serializable]
	public class EnervatingBlows : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "636bb00c-6e19-5e86-a3e0-a0ac5ff9e95b" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
