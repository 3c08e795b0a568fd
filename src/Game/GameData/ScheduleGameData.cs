using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A daily schedule: the time slices an NPC follows.
	/// </summary>
	public class ScheduleGameData : GameDataObject
	{
		private static ScheduleGameData s_empty;

		public static ScheduleGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ScheduleGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ScheduleComponent ScheduleComponent { get; private set; }

		public TimeSliceStructure[] TimeSlices { get { return ScheduleComponent.TimeSlices; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ScheduleComponent = GetComponent(typeof(ScheduleComponent)) as ScheduleComponent;
			if (ScheduleComponent == null)
			{
				ScheduleComponent = Game.GameData.ScheduleComponent.Empty;
			}
		}
	}
}
