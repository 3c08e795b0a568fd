using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Colours the widget or text on its object with one of the global preset colours, from
	/// Color when it wakes and from SetColor afterwards.
	/// </summary>
	public class UIFetchColor : MonoBehaviour
	{
		public PresetColor Color;

		private void Start()
		{
			Apply();
		}

		public void SetColor(PresetColor color)
		{
			Color = color;
			Apply();
		}

		private void Apply()
		{
			if (UIGlobalColor.Instance == null)
			{
				return;
			}
			UnityEngine.Color color = UIGlobalColor.Instance.Get(Color);
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = color;
			}
			TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
			if (text != null)
			{
				text.color = color;
			}
		}
	}
}
