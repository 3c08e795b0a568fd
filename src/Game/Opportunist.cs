using System;

namespace Game
{
	/// <summary>
	/// A passive bonus against enemies that are already affected.
	/// </summary>
	[Serializable]
	public class Opportunist : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "2f0376d1-11bd-5f2e-a66e-178bb5597f75" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
