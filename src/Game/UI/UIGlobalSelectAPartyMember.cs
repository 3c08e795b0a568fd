using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The party member selected in the party windows (character sheet, inventory ...). The
	/// windows share it, so a member picked in one is the one the others show. It follows the
	/// party's own selection, so the windows open on the party's selected member.
	/// </summary>
	public class UIGlobalSelectAPartyMember : SingletonBehavior<UIGlobalSelectAPartyMember>, ISelectAnObjectMutable<CharacterStats>
	{
		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			PartyManager.OnAnySelectionChanged.Subscribe(OnPartySelectionChanged);
			OnPartySelectionChanged();
		}

		protected override void OnyxDisable()
		{
			PartyManager.OnAnySelectionChanged.UnsubscribeSafe(OnPartySelectionChanged);
			base.OnyxDisable();
		}

		/// <summary>
		/// The party's highest priority selected member becomes the selection; with none selected
		/// the last one stays.
		/// </summary>
		private void OnPartySelectionChanged()
		{
			if (PartyManager.Instance.GetSelectedPartyMembers().Count > 0)
			{
				SelectedObject = PartyManager.Instance.GetHighestPrioritySelectedPartyMember().GetComponent<CharacterStats>();
			}
		}

		/// <summary>
		/// Setting a different member fires OnSelectedObjectChanged.
		/// </summary>
		public CharacterStats SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (m_selectedObject != value)
				{
					m_selectedObject = value;
					m_onSelectedObjectChanged.Trigger();
				}
			}
		}
	}
}
