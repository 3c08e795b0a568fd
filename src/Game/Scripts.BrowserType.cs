namespace Game
{
	public static partial class Scripts
	{
		/// <summary>
		/// Which picker the script editor opens for a script parameter.
		/// </summary>
		public enum BrowserType
		{
			None,
			ObjectGuid,
			GameData,
			Quest,
			Conversation,
			GlobalVariable,
			GlobalConditional,
			GlobalPreference,
		}

		/// <summary>
		/// What a script keeps in step with (see ScriptSyncInfoAttribute): a local variable, which
		/// may be written, or a global variable, which is only read.
		/// </summary>
		public enum ScriptSyncType
		{
			Variable,
			GlobalVariables,
		}
	}
}
