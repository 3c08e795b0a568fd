/*
 * Shows the selected vendor's display name, or a fixed fallback string when no vendor is selected.
 */
namespace Game.UI
{
	using UnityEngine;
	using Onyx;

	public class UIVendorNameGetter : UIParentSelectorListener<Vendor>
	{
		private TMPro.TextMeshPro m_label;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_label = GetComponent<TMPro.TextMeshPro>();
		}

		protected override void NotifySelectionChanged(Vendor selection)
		{
			base.NotifySelectionChanged(selection);

			m_label.text = selection != null ? IDisplayNameUtilities.GetName(selection) : GuiStringTable.GetText(745);
		}
	}
}
