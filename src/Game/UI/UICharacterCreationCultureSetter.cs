/*
 * A toggle for one culture. Assigning Culture renames the object and fills its label and icon. Set
 * writes the culture to the character being created, resets the background, signals both changes
 * to the owner, and shows the culture in the description window.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationCultureSetter : UICharacterCreationToggleSetter
	{
		[SerializeField]
		private DatabaseStringLabel	m_label;
		[SerializeField]
		private UISprite	m_icon;

		private GameData.CultureGameData	m_culture;
		public GameData.CultureGameData		Culture
		{
			get 
			{
				return m_culture;
			}
			set 
			{
				m_culture = value;
				// Appends to the existing name rather than replacing it.
				gameObject.name += "_" + m_culture.GetDisplayName();

				if ( m_label )
				{
					m_label.DatabaseString.StringID = m_culture.DisplayName;
					m_label.RefreshText();
				}
				if ( m_icon )
				{
					m_culture.GetSpriteIcon().CopyDataToSprite( m_icon );
				}
			}
		}

		private Onyx.OnyxEvent<UICharacterCreationCultureSetter> m_onCultureSelect = new Onyx.OnyxEvent<UICharacterCreationCultureSetter>();
		public Onyx.OnyxEvent<UICharacterCreationCultureSetter> OnCultureSelect
		{
			get { return m_onCultureSelect; }
		}


		public override void Set()
		{
			m_character.Culture = m_culture;
			OnCultureSelect.Trigger( this );
			Owner.SignalValueChanged( ValueType.Culture );

			// Background is cleared to Empty after each culture change, so a background picked
			// under the previous culture is not kept; the owner is signalled after each field.
			m_character.Background = GameData.BackgroundGameData.Empty;
			Owner.SignalValueChanged( ValueType.Background );

			Owner.DescriptionWindow.Set( m_culture );
		}

		protected override bool GetIsSelected() 
		{
			// A setter with no culture assigned never counts as selected.
			return m_culture != null && m_character.Culture.Equals( m_culture ); 
		}
	}
}
