using System;

namespace Game
{
	/// <summary>
	/// A passive that reflects effects back at the caster.
	/// </summary>
	[Serializable]
	public class SoulMirror : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "56a46f07-31a5-55d8-a3e0-01bc02af57e1" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
