using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The objects a scheduled character uses, one entry for each time slice of its schedule.
	/// </summary>
	[Serializable]
	public class ScheduleInteractionObjects
	{
		[Serializable]
		public class InteractionObject
		{
			public Guid InteractionObjectGuid = Guid.Empty;
		}

		public List<InteractionObject> InteractionObjects = new List<InteractionObject>();
	}
}
