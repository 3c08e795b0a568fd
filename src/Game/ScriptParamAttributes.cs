/*
 * Declares three method attributes with identical constructor sets, each passing its arguments
 * unchanged to BaseScriptParamAttribute: display name, description, default value and, optionally,
 * a browser type, data type ID, or file extension with root directory. Each type allows one
 * instance per method, so separate types let one method carry metadata for several parameters at
 * once.
 */
namespace Game {
	/// <summary>
	/// Used to display pretty names and tooltip descriptions for the parameters of script methods.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ScriptParam0Attribute : BaseScriptParamAttribute {
		/// <summary>
		/// Takes a default of any type; a string literal or null argument binds to the string
		/// overload below instead, since string is the more specific type.
		/// </summary>
		public ScriptParam0Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam0Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam0Attribute(string displayName, string description, string defaultValue, Scripts.BrowserType browser) : base(displayName, description, defaultValue, browser) { }
		/// <summary>
		/// Differs from the next overload only in its last argument: a Scripts.BrowserType selects
		/// this one, a fifth string selects the file-extension and root-directory form.
		/// </summary>
		public ScriptParam0Attribute(string displayName, string description, string defaultValue, string dataTypeID, Scripts.BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
		public ScriptParam0Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
    }
	
	/// <summary>
	/// Mirrors ScriptParam0Attribute's overloads; as a distinct type it can sit on the same method
	/// alongside it even though AllowMultiple is false.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ScriptParam1Attribute: BaseScriptParamAttribute {
		public ScriptParam1Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam1Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam1Attribute(string displayName, string description, string defaultValue, Scripts.BrowserType browser) : base(displayName, description, defaultValue, browser) { }
		public ScriptParam1Attribute(string displayName, string description, string defaultValue, string dataTypeID, Scripts.BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
		public ScriptParam1Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
	}

	/// <summary>
	/// Same overload set as ScriptParam0Attribute, for the third parameter.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ScriptParam2Attribute: BaseScriptParamAttribute {
		/// <summary>
		/// Every overload forwards to the base unchanged, so a change to BaseScriptParamAttribute's
		/// constructors must be matched in all three classes.
		/// </summary>
		public ScriptParam2Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam2Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
		public ScriptParam2Attribute(string displayName, string description, string defaultValue, Scripts.BrowserType browser) : base(displayName, description, defaultValue, browser) { }
		public ScriptParam2Attribute(string displayName, string description, string defaultValue, string dataTypeID, Scripts.BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
		public ScriptParam2Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
	}
}
