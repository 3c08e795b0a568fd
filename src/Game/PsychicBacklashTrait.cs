using System;

namespace Game
{
	/// <summary>
	/// A passive that hurts enemies who attack its owner's mind.
	/// </summary>
	[Serializable]
	public class PsychicBacklashTrait : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "04f52078-df29-5b06-b578-00642335aacb" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
