using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows a fading icon for each item that goes to the stash as it is looted. Icons are clones
	/// of a template kept below this object and are reused once their fade ends.
	/// </summary>
	public class UILootStashIconManager : SingletonBehavior<UILootStashIconManager>
	{
		[Tooltip("The icon cloned for each item; it stays hidden itself.")]
		public UILootStashIcon Template;

		private readonly Stack<UILootStashIcon> m_freeIcons = new Stack<UILootStashIcon>();

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (Template != null)
			{
				Template.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Takes back an icon whose fade has ended.
		/// </summary>
		public void RecycleIcon(UILootStashIcon icon)
		{
			if (icon != null && !m_freeIcons.Contains(icon))
			{
				m_freeIcons.Push(icon);
			}
		}
	}
}
