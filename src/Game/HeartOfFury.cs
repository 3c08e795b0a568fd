using System;

namespace Game
{
	/// <summary>
	/// An ability that attacks every enemy in reach at once.
	/// </summary>
	[Serializable]
	public class HeartOfFury : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "4ebd759a-d148-5989-a32a-d8a99fbe3cb6" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
