namespace Game
{
	public static partial class TextUtils
	{
		/// <summary>
		/// The breakdown's total, linked to the text of its breakdown.
		/// </summary>
		public static string FormatBase(this StatBreakdown breakdown)
		{
			return StatBlockUtils.FormatBase(breakdown.FormatValue(breakdown.TotalRange), breakdown.GetString(GuiStringTable.Comma(), false), breakdown.GetAdjustedValueLinkProtocol());
		}

		/// <summary>
		/// Positive when the bonuses raised the total above the base value, negative when they
		/// lowered it, neutral otherwise.
		/// </summary>
		public static TextTagging.LinkProtocol GetAdjustedValueLinkProtocol(this StatBreakdown breakdown)
		{
			float total = breakdown.TotalRange.Max;
			float baseValue = breakdown.BaseValueRange.Max;
			if (total > baseValue)
			{
				return TextTagging.LinkProtocol.PositiveValue;
			}
			if (total < baseValue)
			{
				return TextTagging.LinkProtocol.NegativeValue;
			}
			return TextTagging.LinkProtocol.NeutralValue;
		}
	}
}
