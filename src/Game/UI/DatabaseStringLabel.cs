using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Fills the label on its object with a string table entry, for a gender. With a FormatString,
	/// the entry's text is put in place of its {0}.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	public class DatabaseStringLabel : MonoBehaviour
	{
		public DatabaseString DatabaseString = new DatabaseString(StringTableType.Gui);

		public Gender Gender = Gender.Neuter;

		[Tooltip("If set, the text shown; {0} stands for the string table entry.")]
		public string FormatString = string.Empty;

		private TMP_Text m_label;

		void OnEnable()
		{
			RefreshText();
		}

		public void SetString(StringTableType stringTable, int stringId, Gender gender)
		{
			DatabaseString = new DatabaseString(stringTable, stringId);
			Gender = gender;
			RefreshText();
		}

		public void SetString(DatabaseString databaseString, Gender gender)
		{
			DatabaseString = databaseString;
			Gender = gender;
			RefreshText();
		}

		/// <summary>
		/// Writes the entry's text, or the format with the text in it, to the label.
		/// </summary>
		public void RefreshText()
		{
			if (m_label == null)
			{
				m_label = GetComponent<TMP_Text>();
			}
			if (m_label == null)
			{
				return;
			}
			string text = DatabaseString != null && DatabaseString.IsValidString ? DatabaseString.GetText(Gender) : string.Empty;
			if (!string.IsNullOrEmpty(FormatString))
			{
				text = FormatString.Replace("{0}", text);
			}
			m_label.text = text;
		}
	}
}
