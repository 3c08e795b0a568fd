/*
 * A toggle standing for one race's body type. Assigning the race writes its display name to the
 * label. The toggle reports selected when the character's body type equals that race's type, and
 * Set passes the type to the shared enum setter. Only BodyType, All and Race signals reach the
 * base refresh; other signal types are dropped.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationBodyTypeSetter : UICharacterCreationToggleSetter
    {
        [SerializeField]
        private TextMeshPro m_bodyTypeLabel;

        private RaceGameData m_selectedBodyType;

        public RaceGameData RacialBodyType
        {
            get { return m_selectedBodyType; }
            set
            {
                m_selectedBodyType = value;
                m_bodyTypeLabel.text = m_selectedBodyType.GetDisplayName();
            }
        }

        protected override bool GetIsSelected()
        {
            // IsNullOrEmpty keeps a toggle with no race assigned from reading Type and reporting
            // selected.
            return !DataObject.IsNullOrEmpty(RacialBodyType) && m_character.RacialBodyType == RacialBodyType.Type;
        }

        public override void Set()
        {
            UICharacterCreationEnumSetter.SetBodyType(Owner, RacialBodyType.Type);
        }

        public override void SignalValueChanged(ValueType type)
        {
            switch (type)
            {
                case ValueType.BodyType:
                case ValueType.All:
                case ValueType.Race:
                    base.SignalValueChanged(type);
                    break;
            }
        }
    }
}
