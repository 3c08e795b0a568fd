namespace Game
{
	public partial class GameState
	{
		/// <summary>
		/// True while a cutscene plays or a conversation or scripted interaction is open.
		/// </summary>
		public static bool IsCutsceneOrConversationRunning()
		{
			ConversationManager conversationManager = ConversationManager.Instance;
			return Cutscene.CutsceneActive || (conversationManager != null && conversationManager.IsConversationOrSIRunning());
		}
	}
}
