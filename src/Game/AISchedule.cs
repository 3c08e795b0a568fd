using System;

namespace Game
{
	/// <summary>
	/// Where a character's schedule wants it to be now: the object it should go to and use in the
	/// current time slice (Guid.Empty when the slice names none).
	/// </summary>
	public class AISchedule
	{
		public Guid DesiredDestinationObjectGuid = Guid.Empty;

		/// <summary>
		/// The index of the time slice the destination was taken from, or -1.
		/// </summary>
		public int TimeSliceIndex = -1;

		public void Clear()
		{
			DesiredDestinationObjectGuid = Guid.Empty;
			TimeSliceIndex = -1;
		}
	}
}
