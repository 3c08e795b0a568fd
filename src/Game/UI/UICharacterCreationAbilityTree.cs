/*
 * Tracks which character class the ability tree shows and rebuilds its rows each time the
 * component is enabled. Assigning a different class raises both the class and the subclass change
 * events, because the subclass is derived from the class and the character rather than stored. A
 * row populator fills the rows with a power level that defaults to 10 and comes from the
 * character's classes only when leveling up.
 */
using Game;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Responsible for populating ability rows in the ability selection window and always listening to select a character
	/// class 
	/// </summary>
	public class UICharacterCreationAbilityTree : UIParentCharacterSelectorListener, ISelectAnObjectMutable<CharacterClassGameData>, ISelectAnObject<CharacterSubClassGameData>
	{
		[SerializeField]
		private UICharacterCreationAbilityTreeRowPopulator		m_rowPopulator;

		private CharacterClassGameData							m_selectedObject;

		#region Interface Fields

		private OnyxEvent										m_onSelectedClassObjectChanged = new OnyxEvent();
		private OnyxEvent										m_onSelectedSubclassObjectChanged = new OnyxEvent();

		public CharacterClassGameData SelectedObject {
			get { return m_selectedObject; }
			set {
				if(m_selectedObject != value) {
					m_selectedObject = value;
					m_onSelectedClassObjectChanged.Trigger();
					m_onSelectedSubclassObjectChanged.Trigger();
				}
			}
		}

		public OnyxEvent OnSelectedObjectChanged { get { return m_onSelectedClassObjectChanged; } }

		CharacterSubClassGameData ISelectAnObject<CharacterSubClassGameData>.SelectedObject {
			get {
				// Gives the character's subclass for the selected class when the character object
				// exposes its classes; otherwise it gives the Empty subclass.
				if(this.CharacterObject is IHasCharacterClasses hasCharacterClasses)
					return hasCharacterClasses.GetSubClass((CharacterClass)SelectedObject);

				return CharacterSubClassGameData.Empty;
			}
		}

		OnyxEvent ISelectAnObject<CharacterSubClassGameData>.OnSelectedObjectChanged { get { return m_onSelectedSubclassObjectChanged; } }

		#endregion

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			UpdateRows();
		}

		protected void UpdateRows()
		{
			int power = 10;
			bool incrementsPower = false;
			bool isMulticlassed = false;

			IHasCharacterClasses characterClasses = CharacterObject as IHasCharacterClasses;
			// A character chosen in the parent creation selector takes precedence over this
			// listener's own character object.
			if(ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
				characterClasses = ParentCreationSelector.SelectedObject;

			if(characterClasses != null && UISingletonHudWindow<UICharacterCreationManager>.Instance.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp) {
				// During level-up SelectedObject must already be set before enabling, since its
				// Type is read here.
				power = characterClasses.GetClassPowerLevel(SelectedObject.Type);
				incrementsPower = characterClasses.DoesPowerLevelIncreasesAtCurrentLevel();
				isMulticlassed = characterClasses.IsMulticlassed();
			}

			m_rowPopulator.ClearClones();
			// Clones are cleared first so rows from a previous class don't linger; the first
			// argument is a fixed 9.
			m_rowPopulator.Set(9, power, incrementsPower, isMulticlassed);
		}
	}
}
