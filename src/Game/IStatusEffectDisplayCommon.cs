using Game.GameData;

namespace Game
{
	/// <summary>
	/// What status effect game data and live status effects share for display.
	/// </summary>
	public interface IStatusEffectDisplayCommon
	{
		StatusEffectGameData GameData { get; }

		AdjustedValue CalculateValue( IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, StatBreakdown breakdown = null );

		float GetDurationLeft( IStatusEffectOrigin origin, IStatusEffectTarget target );

		string GetDisplayString( StatusEffectFormatProvider formatProvider = null );

		bool GetShowInUI( StatusEffectFormatMode mode, bool advancedMode );
	}
}
