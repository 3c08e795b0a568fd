using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One item of a drop-down list: it knows the option it stands for (m_Content), which its menu
	/// gives it when the item is shown. Subclasses react to hovering with the option's details.
	/// </summary>
	public class UIDropdownItem : MonoBehaviour
	{
		protected object m_Content;

		public object Content
		{
			get { return m_Content; }
		}

		protected virtual void OnEnable()
		{
			UIDropdownMenu menu = GetComponentInParent<UIDropdownMenu>(true);
			if (menu != null)
			{
				m_Content = menu.GetOptionFor(gameObject);
			}
		}
	}
}
