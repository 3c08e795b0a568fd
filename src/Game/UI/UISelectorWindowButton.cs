/*
 * Shows one option's display name on a label and, when clicked, passes that option to the selector
 * window singleton. Set rejects null, so after a successful Set the click always has an option.
 */
using Game.GameData;
using TMPro;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	public class UISelectorWindowButton : OnyxBehavior
	{
		[SerializeField] TextMeshPro m_label;
		IDisplayName m_option;
		public void Set(IDisplayName content)
		{
			if(content == null)
			{
				throw new System.ArgumentNullException("content");
			}
			m_option = content;
			m_label.text = m_option.GetName();
		}
		void OnClick()
		{
			UISingletonHudWindow<UISelectorWindow>.Instance.Select(m_option);
		}
	}
}
