/*
 * A toggle for one subrace: assigning Subrace also writes its display name to the label, it counts
 * as selected when the character's subrace type matches, and Set applies that type and shows its
 * description.
 */
using TMPro;
using UnityEngine;

using Onyx;

using Game;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationSubraceSetter : UICharacterCreationToggleSetter
	{
		[SerializeField] private TextMeshPro	m_subraceLabel;

		private SubraceGameData					m_selectedSubrace;

		public SubraceGameData		Subrace
		{
			get { return m_selectedSubrace; }
			set
			{
				m_selectedSubrace = value;
				m_subraceLabel.text = m_selectedSubrace.GetDisplayName();
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			SignalValueChanged( ValueType.Subrace );
		}

		protected override bool GetIsSelected()
		{
			return !Subrace.IsNullOrEmpty() && (m_character.Subrace == Subrace.Type);
		}

		public override void Set()
		{
			UICharacterCreationEnumSetter.SetSubRace( Owner, Subrace.Type );
			Owner.DescriptionWindow.Set( Subrace );
		}

		public override void SignalValueChanged( ValueType type )
		{
			// Only subrace, race or all-value changes refresh this toggle; any other type is
			// ignored.
			if (type == ValueType.Subrace || type == ValueType.Race || type == ValueType.All)
			{
				base.SignalValueChanged( type );
			}
		}
	}
}
