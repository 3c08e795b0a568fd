using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class GUIDatabaseString : DatabaseString
	{
		public GUIDatabaseString() : base(StringTableType.Gui) {}

		public override bool IsStringTableMutable
		{
			// Interface strings always read from the GUI table.
			get { return false; }
		}

		public override StringTableType GetStringTable()
		{
			return StringTableType.Gui;
		}
	}
}
