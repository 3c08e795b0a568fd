/*
 * Describes how the parameters of a script method are presented for editing: display name,
 * description, default text, and how a value is browsed. Browsing is set by a browser type, a data
 * type ID with a browser, or a file extension with a root directory. Each ScriptParamN attribute
 * is a sealed subclass that only forwards to a BaseScriptParamAttribute constructor.
 * ScriptAttributeTypes lists the eight of them in index order. Only the data-type constructor
 * parses an ID into DataTypeGuid through SetGuid; the other constructors leave it as Guid.Empty.
 */
using System;
using Game;
using static Game.Scripts;
using Onyx;
using UnityEngine;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class BaseScriptParamAttribute : Attribute
    {
        /// <summary>
        /// Every constructor sets this to true, either directly or through SetGuid.
        /// </summary>
        private bool m_guidSet = false;
        /// <summary>
        /// Converts the default with ToString before chaining, so 5 becomes "5" and true becomes
        /// "True".
        /// </summary>
        protected BaseScriptParamAttribute(string displayName, string description, object defaultValue)
            : this(displayName, description, defaultValue.ToString())
        {
        }

        /// <summary>
        /// Plain parameter: no browser, and empty data type ID, file extension and root directory.
        /// </summary>
        protected BaseScriptParamAttribute(string displayName, string description, string defaultValue)
        {
            DisplayName = displayName;
            Description = description;
            DefaultValue = defaultValue;
            DataTypeID = string.Empty;
            FileExtension = string.Empty;
            RootDirectory = string.Empty;
            Browser = BrowserType.None;
            m_guidSet = true;
        }

        protected BaseScriptParamAttribute(string displayName, string description, string defaultValue, BrowserType browser)
        {
            DisplayName = displayName;
            Description = description;
            DefaultValue = defaultValue;
            DataTypeID = string.Empty;
            FileExtension = string.Empty;
            RootDirectory = string.Empty;
            Browser = browser;
            m_guidSet = true;
        }

        /// <summary>
        /// On a valid ID, DataTypeGuid holds the parsed value and DataTypeID becomes null. On a
        /// null or malformed ID, DataTypeGuid stays Guid.Empty and DataTypeID keeps the raw text.
        /// </summary>
        protected BaseScriptParamAttribute(string displayName, string description, string defaultValue, string dataTypeID, BrowserType browser)
        {
            DisplayName = displayName;
            Description = description;
            DefaultValue = defaultValue;
            DataTypeID = dataTypeID;
            Browser = browser;
            FileExtension = string.Empty;
            RootDirectory = string.Empty;
            SetGuid();
        }

        /// <summary>
        /// File-browsing parameter: keeps the extension and root directory with Browser set to
        /// None.
        /// </summary>
        protected BaseScriptParamAttribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory)
        {
            DisplayName = displayName;
            Description = description;
            DefaultValue = defaultValue;
            DataTypeID = string.Empty;
            FileExtension = fileExtension;
            RootDirectory = rootDirectory;
            Browser = BrowserType.None;
            m_guidSet = true;
        }

        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public string DefaultValue { get; private set; }
        public string DataTypeID { get; private set; }
        private Guid m_dataTypeGuid = Guid.Empty;

        public string FileExtension { get; private set; }
        public string RootDirectory { get; private set; }
        public BrowserType Browser { get; private set; }

        public Guid DataTypeGuid
        {
            get
            {
                if (!m_guidSet)
                {
                    SetGuid();
                }
                // Guid.Empty unless SetGuid parsed an ID.
                return m_dataTypeGuid;
            }
            private set { m_dataTypeGuid = value; }
        }

        protected void SetGuid()
        {
            try
            {
                // The Guid constructor throws on null or badly formatted text. DataTypeID is
                // cleared only after parsing succeeds, because the catch keeps the raw text.
                DataTypeGuid = new Guid(DataTypeID);
                DataTypeID = null;
            }
            catch (Exception)
            {
                DataTypeGuid = Guid.Empty;
            }
            m_guidSet = true;
        }

        /// <summary>
        /// Index i holds the attribute type for parameter i; for example, ScriptAttributeTypes[5]
        /// is ScriptParam5Attribute.
        /// </summary>
        public static Type[] ScriptAttributeTypes = new Type[]{typeof(ScriptParam0Attribute), typeof(ScriptParam1Attribute), typeof(ScriptParam2Attribute), typeof(ScriptParam3Attribute),
				typeof(ScriptParam4Attribute), typeof(ScriptParam5Attribute), typeof(ScriptParam6Attribute), typeof(ScriptParam7Attribute)};
    }

    /// <summary>
    /// Attribute for parameter 4; every constructor forwards its arguments unchanged, and one is
    /// allowed per method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ScriptParam4Attribute : BaseScriptParamAttribute
    {
        public ScriptParam4Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam4Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam4Attribute(string displayName, string description, string defaultValue, BrowserType browser) : base(displayName, description, defaultValue, browser) { }
        public ScriptParam4Attribute(string displayName, string description, string defaultValue, string dataTypeID, BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
        public ScriptParam4Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
    }

    /// <summary>
    /// Attribute for parameter 5, forwarding like the others.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ScriptParam5Attribute : BaseScriptParamAttribute
    {
        public ScriptParam5Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam5Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam5Attribute(string displayName, string description, string defaultValue, BrowserType browser) : base(displayName, description, defaultValue, browser) { }
        public ScriptParam5Attribute(string displayName, string description, string defaultValue, string dataTypeID, BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
        public ScriptParam5Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
    }

    /// <summary>
    /// Attribute for parameter 6, forwarding like the others.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ScriptParam6Attribute : BaseScriptParamAttribute
    {
        public ScriptParam6Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam6Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam6Attribute(string displayName, string description, string defaultValue, BrowserType browser) : base(displayName, description, defaultValue, browser) { }
        public ScriptParam6Attribute(string displayName, string description, string defaultValue, string dataTypeID, BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
        public ScriptParam6Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
    }

    /// <summary>
    /// Attribute for parameter 7, the last index in ScriptAttributeTypes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ScriptParam7Attribute : BaseScriptParamAttribute
    {
        public ScriptParam7Attribute(string displayName, string description, object defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam7Attribute(string displayName, string description, string defaultValue) : base(displayName, description, defaultValue) { }
        public ScriptParam7Attribute(string displayName, string description, string defaultValue, BrowserType browser) : base(displayName, description, defaultValue, browser) { }
        public ScriptParam7Attribute(string displayName, string description, string defaultValue, string dataTypeID, BrowserType browser) : base(displayName, description, defaultValue, dataTypeID, browser) { }
        public ScriptParam7Attribute(string displayName, string description, string defaultValue, string fileExtension, string rootDirectory) : base(displayName, description, defaultValue, fileExtension, rootDirectory) { }
    }

}
