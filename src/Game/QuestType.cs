namespace Game
{
	/// <summary>
	/// The kind of a quest, which sorts it in the journal: the main quest (and each expansion's),
	/// ordinary quests, tasks and journal entries, and the quests of each faction.
	/// </summary>
	public enum QuestType
	{
		Quest,
		MainQuest,
		MainQuestLAX1,
		MainQuestLAX2,
		MainQuestLAX3,
		MainQuestLAX4,
		Task,
		Journal,
		FactionHuana,
		FactionPirate,
		FactionVTC,
		FactionRDC,
	}
}
