using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The window where a chanter's chants are edited. Its widgets show the chants of the selected
	/// character and refresh when the selection changes.
	/// </summary>
	public class UIChantEditor : UISingletonHudWindow<UIChantEditor>, ISelectAnObjectMutable<CharacterStats>
	{
		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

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
