using Game.GameData;

namespace Game
{
	/// <summary>
	/// Names one crew seat of a ship: the job and the seat's index among that job's seats.
	/// </summary>
	public struct ShipCrewSlotKey
	{
		public ShipCrewJobType JobType;
		public int Index;

		public ShipCrewSlotKey(ShipCrewJobType jobType, int index)
		{
			JobType = jobType;
			Index = index;
		}

		public override bool Equals(object obj)
		{
			return obj is ShipCrewSlotKey && this == (ShipCrewSlotKey)obj;
		}

		public override int GetHashCode()
		{
			return (int)JobType * 31 + Index;
		}

		public static bool operator ==(ShipCrewSlotKey a, ShipCrewSlotKey b)
		{
			return a.JobType == b.JobType && a.Index == b.Index;
		}

		public static bool operator !=(ShipCrewSlotKey a, ShipCrewSlotKey b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return JobType + "[" + Index + "]";
		}
	}
}
