namespace Game
{
	/// <summary>
	/// The choices that the targeting preferences of a decision tree take as parameters: how a
	/// target's value compares with the one given, and whether the highest or the lowest value
	/// wins.
	/// </summary>
	public static class Targeting
	{
		public enum Operator
		{
			Equals,
			NotEqualTo,
			GreaterThan,
			GreaterThanOrEqualTo,
			LessThan,
			LessThanOrEqualTo,
		}

		public enum FindType
		{
			Highest,
			Lowest,
		}
	}
}
