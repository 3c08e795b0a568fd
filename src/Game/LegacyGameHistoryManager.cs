using Onyx;

namespace Game
{
	/// <summary>
	/// The history of the earlier game that this one continues: its variables are imported into
	/// the global variables (LegacySaveGameImporter), so they are read from there.
	/// </summary>
	public static class LegacyGameHistoryManager
	{
		/// <summary>
		/// The value of the history variable; 0 when there are no global variables.
		/// </summary>
		public static int GetVariable(string name)
		{
			GlobalVariables globals = GlobalVariables.Instance;
			return globals != null ? globals.GetVariable(name) : 0;
		}
	}
}
