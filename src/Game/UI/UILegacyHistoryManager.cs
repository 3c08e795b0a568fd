namespace Game.UI
{
	/// <summary>
	/// The window where the player brings the history of the earlier game into a new one, by
	/// importing a legacy save. Scripts ask whether a legacy save was imported.
	/// </summary>
	public class UILegacyHistoryManager : UISingletonHudWindow<UILegacyHistoryManager>
	{
		private bool m_importedLegacyHistory;

		/// <summary>
		/// True once a legacy save was imported through this window.
		/// </summary>
		public bool ImportedLegacyHistory()
		{
			return m_importedLegacyHistory;
		}
	}
}
