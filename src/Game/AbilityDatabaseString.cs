using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class AbilityDatabaseString : DatabaseString
	{
		public AbilityDatabaseString() : base(StringTableType.Abilities) {}

		public override bool IsStringTableMutable
		{
			// Ability strings always read from their own table.
			get { return false; }
		}

		public override StringTableType GetStringTable()
		{
			return StringTableType.Abilities;
		}
	}
}
