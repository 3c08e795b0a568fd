using System;
using System.Text;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class FormatStringKeyAttribute : PropertyAttribute {
	private string[] m_Keys;

	/// <summary>
	/// Initializes a new instance of the <see cref="FormatStringKeyAttribute"/> class.
	/// </summary>
	/// <param name="keys">The names of the format string arguments; each must be a string.</param>
	public FormatStringKeyAttribute(params object[] keys) {
		// Key order matches format index: keys[0] describes {0}. A null or non-string key throws
		// ArgumentException.
		m_Keys = new string[keys.Length];

		for (int i = 0; i < keys.Length; i++) {
			if (keys[i] is string)
				m_Keys[i] = (string) keys[i];
			else
				throw new ArgumentException("Keys must be strings.", "keys");
		}
	}

	public int GetKeyCount() {
		return m_Keys.Length;
	}

	/// <summary>
	/// The index must be in 0..GetKeyCount()-1, or an exception is thrown.
	/// </summary>
	public string GetKey(int index) {
		return m_Keys[index];
	}

	/// <summary>
	/// For keys ("name", "count") this gives "{0}: name", a newline, then "{1}: count". There is no
	/// trailing newline, and no keys give "".
	/// </summary>
	public string GetTooltip() {
		StringBuilder sb = new StringBuilder();

		for (int i = 0; i < m_Keys.Length; i++) {
			sb.Append('{');
			sb.Append(i);
			sb.Append("}: ");
			sb.Append(m_Keys[i]);

			if (i < m_Keys.Length - 1)
				sb.AppendLine();
		}

		return sb.ToString();
	}
}
