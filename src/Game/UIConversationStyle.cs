namespace Game
{
	/// <summary>
	/// The look of a conversation window: a spoken conversation, or a scripted interaction (a
	/// storybook-style event with checks).
	/// </summary>
	public enum UIConversationStyle
	{
		Conversation,
		ScriptedInteraction,
	}
}
