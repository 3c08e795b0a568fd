using System;

namespace Game
{
	/// <summary>
	/// A passive bonus with one weapon type.
	/// </summary>
	[Serializable]
	public class WeaponTypeSpecialization : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "1c3b9744-ebef-51ea-8b9c-8bd342f1dc20" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
