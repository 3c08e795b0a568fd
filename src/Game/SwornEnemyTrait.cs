using System;

namespace Game
{
	/// <summary>
	/// The trait that marks a sworn enemy for bonus damage.
	/// </summary>
	[Serializable]
	public class SwornEnemyTrait : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "cc703a21-132e-59cb-a867-93251b78f692" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
