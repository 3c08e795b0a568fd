/*
 * Holds an equipment slot and a weapon set index as save data, written by Save and read back by
 * Load for the one known save version.
 */
using System;
using System.IO;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Where an item was equipped before a summoned weapon pushed it out, so it can go back there.
	/// </summary>
	[Serializable]
	public class PushedItemData : IPersistentData
	{
		public static readonly Guid TypeID = new Guid("d4f0a6b2-7c39-4e15-86b9-2a5e1c8d0f73");
		public const int SaveVersion = 1;

		public EquipmentSlot Slot = EquipmentSlot.None;
		public int WeaponSetIndex = -1;

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual void PreSave() { }

		public virtual void PostLoad() { }

		public virtual bool ShouldSave() { return true; }

		public virtual void Save(BinaryWriter writer)
		{
			// Load reads these back in this same order, slot first and then the index, so changing
			// one means changing the other.
			PersistentUtils.WriteEnum(writer, Slot);
			PersistentUtils.WriteInt(writer, WeaponSetIndex);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			// Only data written at SaveVersion loads. Any other version throws instead of reading
			// a layout this code does not know.
			switch (version)
			{
				case SaveVersion:
					Slot = (EquipmentSlot)PersistentUtils.ReadEnum(reader, typeof(EquipmentSlot));
					WeaponSetIndex = PersistentUtils.ReadInt(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into PushedItemData.");
			}
		}

		public override string ToString()
		{
			return Slot + " (weapon set " + WeaponSetIndex + ")";
		}
	}
}
