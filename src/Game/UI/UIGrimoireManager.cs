using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The window where a character's grimoire is read and edited. It is opened on the character and
	/// the grimoire item the character has equipped; its widgets refresh when the selection changes.
	/// </summary>
	public class UIGrimoireManager : UISingletonHudWindow<UIGrimoireManager>, ISelectAnObject<CharacterStats>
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
		}

		/// <summary>
		/// The grimoire item shown.
		/// </summary>
		public Equippable GrimoireItem { get; private set; }

		/// <summary>
		/// The grimoire of the item shown, or null.
		/// </summary>
		public Grimoire Grimoire
		{
			get { return GrimoireItem != null ? GrimoireItem.Grimoire : null; }
		}

		/// <summary>
		/// Opens the window on the character's grimoire item.
		/// </summary>
		public bool ShowWindow(CharacterStats character, Equippable grimoireItem)
		{
			GrimoireItem = grimoireItem;
			if (m_selectedObject != character)
			{
				m_selectedObject = character;
				m_onSelectedObjectChanged.Trigger();
			}
			return ShowWindow();
		}
	}
}
