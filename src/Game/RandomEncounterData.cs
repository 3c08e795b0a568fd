using System;
using Game.GameData;
using OEIFormats.FlowCharts;

namespace Game
{
	/// <summary>
	/// One encounter a world map trigger can pick: the encounter, its weight in the pick and the
	/// conditions under which it can happen.
	/// </summary>
	[Serializable]
	public class RandomEncounterData
	{
		public WorldMapEncounterGameDataReference GameData = new WorldMapEncounterGameDataReference();

		public float Weight = 1f;

		/// <summary>
		/// The encounter can be picked only while this holds (none: always).
		/// </summary>
		public ConditionalExpression Conditional;

		public bool IsValid()
		{
			if (Onyx.DataReference.IsNullOrEmpty(GameData) || Weight <= 0f)
			{
				return false;
			}
			return Conditional == null || ScriptManager.EvaluateExpression(Conditional);
		}
	}
}
