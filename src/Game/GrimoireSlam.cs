using System;

namespace Game
{
	/// <summary>
	/// An ability that strikes with a wizard's grimoire.
	/// </summary>
	[Serializable]
	public class GrimoireSlam : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "26d48a9a-2080-5b83-8088-b33f1ad15181" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
