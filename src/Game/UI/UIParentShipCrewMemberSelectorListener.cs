using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the widgets that show a ship crew member selected above them, either a hired crew
	/// member (ParentInstanceSelector) or the data of one (ParentDataSelector). The widget reloads
	/// when either selection changes.
	/// </summary>
	public class UIParentShipCrewMemberSelectorListener : OnyxBehavior
	{
		private ISelectAnObject<ShipCrewMember> m_parentInstanceSelector;
		private ISelectAnObject<ShipCrewMemberData> m_parentDataSelector;
		private bool m_init;

		public ISelectAnObject<ShipCrewMember> ParentInstanceSelector
		{
			get { return m_parentInstanceSelector; }
		}

		public ISelectAnObject<ShipCrewMemberData> ParentDataSelector
		{
			get { return m_parentDataSelector; }
		}

		/// <summary>
		/// The data of the selected crew member, from the hired one when there is one.
		/// </summary>
		public ShipCrewMemberData CrewMemberData
		{
			get
			{
				if (m_parentInstanceSelector != null && m_parentInstanceSelector.SelectedObject != null)
				{
					return m_parentInstanceSelector.SelectedObject.CrewMemberData;
				}
				return (m_parentDataSelector != null) ? m_parentDataSelector.SelectedObject : null;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if (!m_init)
			{
				FindParent();
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_parentInstanceSelector != null)
			{
				m_parentInstanceSelector.OnSelectedObjectChanged.UnsubscribeSafe(ReloadCharacter);
			}
			if (m_parentDataSelector != null)
			{
				m_parentDataSelector.OnSelectedObjectChanged.UnsubscribeSafe(ReloadCharacter);
			}
			base.OnyxDestroy();
		}

		public virtual void FindParent()
		{
			m_init = true;
			UIParentSelectorListener<ShipCrewMember>.FindAndSubscribe(ref m_parentInstanceSelector, transform, ReloadCharacter, false);
			UIParentSelectorListener<ShipCrewMemberData>.FindAndSubscribe(ref m_parentDataSelector, transform, ReloadCharacter, false);
			if (m_parentInstanceSelector == null && m_parentDataSelector == null)
			{
				Debug.LogError(string.Format("UIParentShipCrewMemberSelectorListener '{0}' does not have a crew member selector in its parents.", name));
			}
		}

		protected virtual void ReloadCharacter()
		{
		}
	}
}
