/*
 * Keeps a tooltip trigger on this object pointed at the character chosen by the parent selector.
 * On each selection change it passes the new selection to the trigger. The trigger is fetched, or
 * added if absent, the first time a selection arrives.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UICharacterTooltipGetter
	//-----------------------------------------------------------------------------
	public class UICharacterTooltipGetter : UIParentSelectorListener<CharacterStats>
	{
		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		public UICharacterTooltipGetter()
		{
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// NotifySelectionChanged
		//-----------------------------------------------------------------------------
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			if(m_tooltipTrigger==null)
			{
				// Reuses an existing trigger on this GameObject or adds one, then caches it for
				// later changes.
				m_tooltipTrigger=ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(gameObject);
			}

			// Hands over the selection argument exactly as received.
			m_tooltipTrigger.SetTooltipContent(selection);
		}

		#endregion

		#region fields

		private UITooltipContentTrigger m_tooltipTrigger;

		#endregion
	}
}
