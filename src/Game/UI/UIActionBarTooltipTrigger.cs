using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows a text in the action bar tooltip while the pointer rests on its widget.
	/// </summary>
	public class UIActionBarTooltipTrigger : MonoBehaviour
	{
		[SerializeField]
		private string m_text = string.Empty;

		public string Text
		{
			get { return m_text; }
		}

		public void SetText(string text)
		{
			m_text = text ?? string.Empty;
		}

		public void SetText(StringTableType stringTable, int stringId)
		{
			SetText(StringTableManager.GetText(stringTable, stringId));
		}

		void OnTooltip(bool show)
		{
			if (show && enabled && !string.IsNullOrEmpty(m_text))
			{
				UIActionBarTooltip.GlobalShow(GetComponent<UIWidget>(), m_text);
			}
		}
	}
}
