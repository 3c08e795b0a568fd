using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The party member selected in the party windows (character sheet, inventory ...). The
	/// windows share it, so a member picked in one is the one the others show.
	/// </summary>
	public class UIGlobalSelectAPartyMember : SingletonBehavior<UIGlobalSelectAPartyMember>, ISelectAnObjectMutable<CharacterStats>
	{
		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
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
