namespace Game {
	/// <summary>
	/// Describes one parameter of a script method by its index, the same as ScriptParam0Attribute to
	/// ScriptParam7Attribute do by their names; a method may carry one per parameter.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ScriptParamAttribute : BaseScriptParamAttribute {
		public ScriptParamAttribute(int index, string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { Index = index; }
		public ScriptParamAttribute(int index, string displayName, string description, string defaultValue, Scripts.BrowserType browser) : base(displayName, description, defaultValue, browser) { Index = index; }
		public ScriptParamAttribute(int index, string displayName, string description, string defaultValue, string dataTypeID, Scripts.BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { Index = index; }

		/// <summary>Index of the parameter this describes.</summary>
		public int Index { get; private set; }
	}
}
