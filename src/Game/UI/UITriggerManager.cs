using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows the icons over usable objects in the world. Icons are reused: a hidden icon goes back
	/// to the pool and is handed out again by the next Show. One icon at a time may be the
	/// "safety" icon, shown for an object even when nothing else asks for it.
	/// </summary>
	public class UITriggerManager : MonoBehaviour
	{
		public static UITriggerManager Instance { get; private set; }

		public UITriggerIcon SafetyIcon { get; set; }

		private List<UITriggerIcon> m_activeIcons = new List<UITriggerIcon>();
		private Stack<UITriggerIcon> m_freeIcons = new Stack<UITriggerIcon>();

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public UITriggerIcon Show(Vector3 worldPosition, string spriteName, string displayName, Usable owner, bool show)
		{
			UITriggerIcon icon;
			if (m_freeIcons.Count > 0)
			{
				icon = m_freeIcons.Pop();
			}
			else
			{
				GameObject iconObject = new GameObject("TriggerIcon");
				iconObject.transform.SetParent(transform, false);
				icon = iconObject.AddComponent<UITriggerIcon>();
			}
			icon.Set(worldPosition, spriteName, displayName, owner, show);
			m_activeIcons.Add(icon);
			return icon;
		}

		public void Hide(UITriggerIcon icon)
		{
			if (icon == null || !m_activeIcons.Remove(icon))
			{
				return;
			}
			if (SafetyIcon == icon)
			{
				SafetyIcon = null;
			}
			icon.Hide();
			m_freeIcons.Push(icon);
		}
	}
}
