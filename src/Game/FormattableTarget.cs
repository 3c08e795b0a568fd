using Game.GameData;

namespace Game
{
	/// <summary>
	/// The words for the target of an effect in a stat block: the text for a target the player
	/// picks, and the text used when the targets are chosen by their type.
	/// </summary>
	public class FormattableTarget
	{
		private string m_text;
		private string m_autoString;

		public FormattableTarget(string text, string autoString)
		{
			m_text = text;
			m_autoString = autoString;
		}

		public string GetText()
		{
			return m_text;
		}

		/// <summary>
		/// The picked-target text when no target type selects the targets, otherwise the text for
		/// targets chosen by type.
		/// </summary>
		public string GetText(TargetType selectFrom)
		{
			return (selectFrom == TargetType.None) ? m_text : m_autoString;
		}

		public override string ToString()
		{
			return m_text;
		}
	}
}
