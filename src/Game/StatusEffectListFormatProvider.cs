namespace Game
{
	/// <summary>
	/// How a list of status effects is written: where it is shown (which leaves out the effects
	/// not meant for that place), whether the advanced (detailed) text is wanted, what the effects
	/// come from, and the format provider for their values.
	/// </summary>
	public class StatusEffectListFormatProvider
	{
		public StatusEffectFormatMode Mode { get; private set; }

		public IStatusEffectOriginLite OriginLite { get; private set; }

		public IStatusEffectOrigin Origin { get; private set; }

		public bool AdvancedMode { get; private set; }

		public StatusEffectFormatProvider FormatProvider { get; private set; }

		public StatusEffectListFormatProvider(StatusEffectFormatMode mode, IStatusEffectOriginLite origin)
		{
			Mode = mode;
			OriginLite = origin;
			Origin = origin as IStatusEffectOrigin;
			FormatProvider = new StatusEffectFormatProvider(Origin);
		}

		public StatusEffectListFormatProvider(StatusEffectFormatMode mode, IStatusEffectOrigin origin, bool advancedMode, StatusEffectFormatProvider formatProvider)
		{
			Mode = mode;
			Origin = origin;
			OriginLite = origin as IStatusEffectOriginLite;
			AdvancedMode = advancedMode;
			FormatProvider = formatProvider ?? new StatusEffectFormatProvider(origin);
		}
	}
}
