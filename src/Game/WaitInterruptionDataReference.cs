using System;
using Onyx;

namespace Game
{
	/// <summary>
	/// A reference to the game data of one interruption that can cut a party's wait short (an
	/// ambush, a visitor); a WaitInterruptor lists the ones that can happen in its scene.
	/// </summary>
	[Serializable]
	public class WaitInterruptionDataReference : DataReference
	{
		private GameDataObject m_data;

		public GameDataObject Data
		{
			get
			{
				if ( m_data == null )
					AssignReference();
				return m_data;
			}
		}

		public override DataObjectType GetDataType()
		{
			return DataObjectType.GameData;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject( ID );
		}
	}
}
