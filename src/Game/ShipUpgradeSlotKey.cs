using Game.GameData;

namespace Game
{
	/// <summary>
	/// Names one upgrade slot of a ship: the slot type and, for types with more than one slot, its index.
	/// </summary>
	public struct ShipUpgradeSlotKey
	{
		public ShipUpgradeSlotType SlotType;
		public int Index;

		public ShipUpgradeSlotKey(ShipUpgradeSlotType slotType) : this(slotType, 0)
		{
		}

		public ShipUpgradeSlotKey(ShipUpgradeSlotType slotType, int index)
		{
			SlotType = slotType;
			Index = index;
		}

		public override bool Equals(object obj)
		{
			return obj is ShipUpgradeSlotKey && this == (ShipUpgradeSlotKey)obj;
		}

		public override int GetHashCode()
		{
			return (int)SlotType * 31 + Index;
		}

		public static bool operator ==(ShipUpgradeSlotKey a, ShipUpgradeSlotKey b)
		{
			return a.SlotType == b.SlotType && a.Index == b.Index;
		}

		public static bool operator !=(ShipUpgradeSlotKey a, ShipUpgradeSlotKey b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return SlotType + "[" + Index + "]";
		}
	}
}
