/*
 * A toggle for one class in one slot, m_classIndex, of the character's class selections. Assigning
 * SelectedObject appends the class name to the object name and fires OnSelectedObjectChanged only
 * when the class differs, but always refreshes the label formatting. Set clears the slot, stores
 * the class, raises its level and picks a subclass, then signals Subclass and Class, fires
 * OnClassSet and shows the class in the description window. For a later slot of a multiclass
 * character, the label carries the hybrid title formed with slot 0's class.
 */
using System.Collections.ObjectModel;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationClassSetter : UICharacterCreationToggleSetter, ISelectAnObjectMutable<CharacterClassGameData>
    {
        [SerializeField]
        private DatabaseStringLabel m_label;

        [SerializeField]
        private int m_classIndex;

        private CharacterClassGameData m_class;
        private UIMultiSpriteImageButton m_button;

        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
        private OnyxEvent<UICharacterCreationClassSetter> m_onClassSet = new OnyxEvent<UICharacterCreationClassSetter>();

        public CharacterClassGameData SelectedObject
        {
            get { return m_class; }
            set
            {
                if (m_class != value)
                {
                    m_class = value;
                    // The suffix is added to the current name, so each change of class lengthens
                    // it, e.g. "Setter" becomes "Setter_A", then "Setter_A_B".
                    name = name + "_" + m_class.GetDisplayName();
                    OnSelectedObjectChanged.Trigger();
                }
                RefreshLabelFormatting();
            }
        }

        public OnyxEvent OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }

        public OnyxEvent<UICharacterCreationClassSetter> OnClassSet { get{return m_onClassSet;} }

        protected override bool GetIsSelected()
        {
            // The bounds check makes a slot past the end of ClassSelections report not selected
            // instead of indexing out of range.
            return SelectedObject != null &&
                   m_classIndex < m_character.ClassSelections.Length &&
                   m_character.ClassSelections[m_classIndex] == SelectedObject;
        }

        public override void SetIfUndefined()
        {
            // Only an in-range slot that is still empty is filled; an occupied slot keeps its
            // class.
            if (m_classIndex < m_character.ClassSelections.Length)
            {
                if (DataObject.IsNullOrEmpty(m_character.ClassSelections[m_classIndex]))
                {
                    Set();
                }
            }
        }

        public override void Set()
        {
            // SelectClass signals Subclass before the Class signal below, so Subclass listeners
            // run first.
            SelectClass(SelectedObject);
            Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Class);
            OnClassSet.Trigger(this);
            Owner.DescriptionWindow.Set(SelectedObject);
        }

        public void SetButtonToggleState(bool active)
        {
            if (m_button == null)
            {
                m_button = GetComponent<UIMultiSpriteImageButton>();
            }

            // Without a UIMultiSpriteImageButton nothing is toggled and the label is not
            // refreshed.
            if (m_button)
            {
                m_button.IsToggle = active;
                m_button.SetToggleState(active);
                RefreshLabelFormatting();
            }
        }

        private void RefreshLabelFormatting()
        {
            if (m_label == null || SelectedObject == null)
                return;

            // Only slots after the first of a multiclass character get the hybrid title; slot 0
            // and single-class characters get an empty format string.
            if (m_character.IsMulticlassCharacter && m_classIndex > 0)
            {
                if (m_character.ClassSelections[0] == null)
                {
                    m_label.FormatString = string.Empty;
                    m_label.RefreshText();
                }
                else
                {
                    // String 3185 is the format, with the class name as {0} and, as {1}, the
                    // hybrid title text looked up from slot 0's class type and this class type.
                    m_label.FormatString = string.Format(GuiStringTable.GetText(3185), m_class.GetDisplayName(),
                        GuiStringTable.GetText(CharacterProgressionGameData.Instance.GetHybridClassTitleID(m_character.ClassSelections[0].Type, SelectedObject.Type)));
                    m_label.RefreshText();
                }
            }
            else
            {
                m_label.FormatString = string.Empty;
                m_label.RefreshText();
            }
        }

        private CharacterSubClassGameData GetFirstSubclass(CharacterClassGameData classGameData)
        {
            ReadOnlyCollection<CharacterSubClassGameData> allSubclasses =
                CustomGameDataLookup.GetAllSubclasses();
            // Returns the first subclass whose class equals SelectedObject; the classGameData
            // argument is not read.
            for (int i = 0; i < allSubclasses.Count; ++i)
            {
                if (allSubclasses[i].ForClass.Equals(SelectedObject))
                {
                    // For slot 1, subclasses incompatible with the character's subclass for slot
                    // 0's class are skipped.
                    if (m_classIndex == 1 &&
                        !CharacterSubClassGameData.SubclassesAreCompatible(
                            m_character.GetSubClass((CharacterClass)m_character.ClassSelections[0]),
                            allSubclasses[i]))
                        continue;

                    return allSubclasses[i];
                }
            }

            // With no match, an error is logged and the None subclass is used.
            Debug.LogError(string.Format("Error: No subclasses found for class [{0}]", SelectedObject.GetDisplayName()));
            return GlobalReferencesGameData.Instance.NoneSubclass;
        }

        private void SelectClass(CharacterClassGameData classData)
        {
            // The previous class in the slot is deselected before being overwritten.
            m_character.DeselectClass(m_classIndex);

            m_character.ClassSelections[m_classIndex] = classData;
            m_character.LastClassSelection = classData;
            IHasCharacterClassesUtility.IncrementClassLevel(m_character, (CharacterClass)classData);
            // Classes that do not require a subclass get the None subclass; the rest get the first
            // match from GetFirstSubclass.
            m_character.AllClassLevelData[(CharacterClass)classData].CharacterSubClass =
                classData.RequireSubclass == false ? GlobalReferencesGameData.Instance.NoneSubclass : GetFirstSubclass(classData);
            Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Subclass);
        }
    }
}
