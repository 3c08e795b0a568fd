// Stand-in for the maker's data-format library (OEIFormats.GlobalScripts): the records of a global
// script bundle, each found by its Guid: scripts, conditional expressions and targeting preferences
// that other data calls by ID.
using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;

namespace OEIFormats.GlobalScripts
{
	[Serializable]
	public abstract class GlobalScriptBase : IDataObject
	{
		static GlobalScriptBase()
		{
			LibraryAssembly.Register();
		}

		public Guid ID { get; set; }
		public string Name { get; set; } = string.Empty;

		public override string ToString()
		{
			return string.IsNullOrEmpty(Name) ? ID.ToString() : Name;
		}
	}

	/// <summary>A list of script calls run together.</summary>
	[Serializable]
	public class GlobalScriptData : GlobalScriptBase
	{
		public List<ScriptCall> Scripts { get; set; } = new List<ScriptCall>();
	}

	/// <summary>A conditional expression evaluated wherever it is called.</summary>
	[Serializable]
	public class GlobalExpressionData : GlobalScriptBase
	{
		public ConditionalExpression Expression { get; set; } = new ConditionalExpression();
	}

	/// <summary>A list of targeting preference calls evaluated in order.</summary>
	[Serializable]
	public class GlobalPreferenceData : GlobalScriptBase
	{
		public List<ScriptCall> Preferences { get; set; } = new List<ScriptCall>();
	}
}
