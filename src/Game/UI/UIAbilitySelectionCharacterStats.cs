/*
 * Exposes the CharacterStats of the creation manager's target character as the selected object.
 * The getter looks the component up on every read, and nothing here triggers the change event.
 */
namespace Game.UI
{
	public class UIAbilitySelectionCharacterStats : Onyx.OnyxBehavior, ISelectAnObject<CharacterStats>
	{
		#region Properties

		public CharacterStats SelectedObject {
			get { return UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter.GetComponent<CharacterStats>(); }
		}

		private Onyx.OnyxEvent m_onSelectedCharacterStatsChanged = new Onyx.OnyxEvent();
		public Onyx.OnyxEvent OnSelectedObjectChanged {
			get { return m_onSelectedCharacterStatsChanged; }
		}

		#endregion
	}
}
