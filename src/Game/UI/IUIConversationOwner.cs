namespace Game.UI
{
	/// <summary>
	/// A window that runs a conversation flow chart and owns a list of responses (the conversation
	/// window, the scripted interaction window): the responses move its conversation on.
	/// </summary>
	public interface IUIConversationOwner
	{
		/// <summary>
		/// Goes on past the current node (the Continue and End responses).
		/// </summary>
		void Continue();

		/// <summary>
		/// The player picked the response node; the conversation moves on from it.
		/// </summary>
		void AdvancePlayerResponse(int nodeID);

		FlowChartPlayer GetFlowChartPlayer();
	}
}
