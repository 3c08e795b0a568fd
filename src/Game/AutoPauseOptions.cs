namespace Game
{
	/// <summary>
	/// The events on which the game pauses by itself, as the player set them.
	/// </summary>
	public class AutoPauseOptions
	{
		public enum PauseEvent
		{
			CharacterAttacked,
			CharacterDamaged,
			CharacterDown,
			CombatStart,
			CombatTimer,
			EnemySpotted,
			ExtraordinaryDefence,
			HiddenObjectFound,
			LowHealth,
			MeleeEngaged,
			PartyMemberAboutToCastLongAbility,
			PartyMemberAttacked,
			PartyMemberCastFinished,
			SpellCast,
			TargetDestroyed,
			TrapDetected,
			WeaponIneffective,
		}

		/// <summary>
		/// One bit a PauseEvent; combat start, a party member down and enemies spotted pause by default.
		/// </summary>
		public int EventFlags = (1 << (int)PauseEvent.CombatStart) | (1 << (int)PauseEvent.CharacterDown) | (1 << (int)PauseEvent.EnemySpotted);

		public bool IsEventSet(PauseEvent pauseEvent)
		{
			return (EventFlags & (1 << (int)pauseEvent)) != 0;
		}
	}
}
