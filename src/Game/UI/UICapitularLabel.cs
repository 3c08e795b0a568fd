using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A text whose first letter is set large (a capital drop letter): the first letter goes to the
	/// capital labels and the rest of the text to the body label.
	/// </summary>
	public class UICapitularLabel : MonoBehaviour
	{
		[Tooltip("The labels that show the first letter (e.g. the letter and its shadow).")]
		public TextMeshPro[] CapitalLabels = new TextMeshPro[0];

		[Tooltip("The label that shows the text after the first letter.")]
		public TextMeshPro BodyLabel;

		private string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? string.Empty;
				// Leading spaces and line breaks stay with the body; the first visible letter is
				// the capital.
				string trimmed = m_text.TrimStart();
				string capital = trimmed.Length > 0 ? trimmed.Substring(0, 1) : string.Empty;
				string body = trimmed.Length > 1 ? trimmed.Substring(1) : string.Empty;
				for (int i = 0; i < CapitalLabels.Length; i++)
				{
					if (CapitalLabels[i] != null)
					{
						CapitalLabels[i].text = capital;
					}
				}
				if (BodyLabel != null)
				{
					BodyLabel.text = body;
				}
			}
		}
	}
}
