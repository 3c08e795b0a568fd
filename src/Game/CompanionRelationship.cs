using Game.GameData;

namespace Game
{
	/// <summary>
	/// Relationship thresholds as signed steps from neutral.
	/// </summary>
	public static class CompanionRelationship
	{
		/// <summary>
		/// VeryNegative is -2, Negative -1, Neutral 0, Positive 1 and VeryPositive 2.
		/// </summary>
		public static int RelationThresholdToInt(RelationshipThreshold threshold)
		{
			return (int)threshold - (int)RelationshipThreshold.Neutral;
		}
	}
}
