using Game.GameData;
using Game.UI;

using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Defines a possible location for the text of a scripted interaction.
	/// </summary>
	[ClassTooltip("Defines a possible location for the text of a scripted interaction."), RequireComponent(typeof(UIContainer))]
	public class UIScriptedInteractionTextLocation : OnyxBehavior
	{
		/// <summary>
		/// The style to use this location for.
		/// </summary>
		[Tooltip("The style to use this location for.")]
		public ScriptedInteractionTextStyle Style;
		UIContainer m_container;
		public UIContainer Container
		{
			get
			{
				// Looked up on first use and then cached. RequireComponent keeps a UIContainer on
				// the same object.
				if(m_container == null)
				{
					m_container = GetComponent<UIContainer>();
				}
				return m_container;
			}
		}
	}
}
