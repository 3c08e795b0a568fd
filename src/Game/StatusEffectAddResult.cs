using Game.GameData;

namespace Game
{
	/// <summary>
	/// What happened when a status effect was offered to a character: added, stacked or merged
	/// with another effect, or turned away and why.
	/// </summary>
	public class StatusEffectAddResult
	{
		/// <summary>
		/// The result for an effect that could not even be created.
		/// </summary>
		public static readonly StatusEffectAddResult Invalid = new StatusEffectAddResult( StatusEffectAddResultType.Invalid, null );

		public StatusEffectAddResultType ResultType { get; private set; }

		/// <summary>
		/// The effect that was offered.
		/// </summary>
		public StatusEffectInstance StatusEffect { get; private set; }

		/// <summary>
		/// The effect already on the character that the offered one stacked or merged with.
		/// </summary>
		public StatusEffectInstance OtherEffect { get; private set; }

		public StatusEffectGameData GameData { get; private set; }

		/// <summary>
		/// Why the effect was cancelled out or failed its requirements.
		/// </summary>
		public string Message { get; private set; }

		public StatusEffectAddResult( StatusEffectAddResultType resultType, StatusEffectInstance statusEffect )
		{
			ResultType = resultType;
			StatusEffect = statusEffect;
			GameData = statusEffect == null ? null : statusEffect.GameData;
		}

		public StatusEffectAddResult( StatusEffectAddResultType resultType, StatusEffectInstance statusEffect, StatusEffectInstance otherEffect )
			: this( resultType, statusEffect )
		{
			OtherEffect = otherEffect;
		}

		public StatusEffectAddResult( StatusEffectAddResultType resultType, StatusEffectInstance statusEffect, string message )
			: this( resultType, statusEffect )
		{
			Message = message;
		}

		public StatusEffectAddResult( StatusEffectAddResultType resultType, StatusEffectGameData gameData, string message )
		{
			ResultType = resultType;
			GameData = gameData;
			Message = message;
		}

		public bool WasEffectAdded
		{
			get { return ResultType == StatusEffectAddResultType.Success; }
		}
	}
}
