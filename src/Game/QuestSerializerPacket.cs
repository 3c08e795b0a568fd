using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// What is saved of a quest: which quest, its active states and its current description.
	/// </summary>
	[Serializable]
	public class QuestSerializerPacket
	{
		public Guid ID;
		public List<int> ActiveStates;
		public int QuestDescriptionID;

		public QuestSerializerPacket()
		{
			ActiveStates = new List<int>();
		}

		public QuestSerializerPacket(Guid id, List<int> activeStates, int questDescriptionID)
		{
			ID = id;
			ActiveStates = new List<int>(activeStates);
			QuestDescriptionID = questDescriptionID;
		}
	}
}
