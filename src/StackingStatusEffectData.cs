public static partial class StatusEffectUtility
{
	/// <summary>
	/// The strongest non-stacking effect found so far for a stat, with its value; a null
	/// StatusEffect means none yet.
	/// </summary>
	public struct StackingStatusEffectData
	{
		public Game.StatusEffectInstance StatusEffect;
		public float Value;
	}
}
