namespace Game.GameData
{
	/// <summary>
	/// The game events that can show a tutorial. EnteredMap, ItemCollected and the UI window
	/// events also name the map, item kind or window they must concern.
	/// </summary>
	public enum TutorialEventType
	{
		None,
		EnteredMap,
		ItemCollected,
		UIWindowOpen,
		UIWindowClose,
		LevelUpAvailable,
		PartyMemberEngaged,
		PartyMemberInterrupted,
		PartyMemberHasAffliction,
		PartyMemberHasEmpower,
		CompanionJoin,
		SidekickJoin,
		CompanionReputationGain,
		ConversationStatCheck,
	}
}
