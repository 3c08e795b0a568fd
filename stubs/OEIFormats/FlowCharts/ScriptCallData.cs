// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): the signature of a script
// method and its parameters as strings.
using System;
using System.Collections.Generic;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ScriptCallData
	{
		/// <summary>
		/// The method signature, for example "Boolean IsGlobalValue(String, Operator, Int32)".
		/// </summary>
		public string FullName { get; set; } = string.Empty;
		public List<string> Parameters { get; set; } = new List<string>();

		/// <summary>
		/// Hash of the signature alone.
		/// </summary>
		public int FunctionHash
		{
			get { return Hash(FNVOffset, FullName); }
		}

		/// <summary>
		/// Hash of the signature and every parameter, so two calls of the same script with the
		/// same parameters share it.
		/// </summary>
		public int ParameterHash
		{
			get
			{
				int hash = Hash(FNVOffset, FullName);
				if (Parameters != null)
				{
					for (int i = 0; i < Parameters.Count; ++i)
					{
						hash = Hash(hash, "\u0001");
						hash = Hash(hash, Parameters[i]);
					}
				}
				return hash;
			}
		}

		public ScriptCallData Clone()
		{
			ScriptCallData copy = new ScriptCallData();
			copy.FullName = FullName;
			copy.Parameters = Parameters != null ? new List<string>(Parameters) : null;
			return copy;
		}

		public override string ToString()
		{
			return FullName + (Parameters != null && Parameters.Count > 0 ? " [" + string.Join(", ", Parameters) + "]" : string.Empty);
		}

		private const int FNVOffset = unchecked((int)2166136261);

		// FNV-1a over the characters, so the value is the same in every run.
		private static int Hash(int hash, string text)
		{
			if (text == null)
			{
				return hash;
			}
			unchecked
			{
				for (int i = 0; i < text.Length; ++i)
				{
					hash = (hash ^ text[i]) * 16777619;
				}
			}
			return hash;
		}
	}
}
