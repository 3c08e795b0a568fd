/*
 * On enable, hides the head, hair and facial hair option objects whose type has at most one model
 * variation for the active character, and shows them otherwise, so only options with an
 * alternative are offered. Objects left unassigned are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
namespace Game.UI
{
	public class UICharacterCreationFaceOptionToggle : OnyxBehavior
	{
		public GameObject HeadApperance;
		public GameObject FacialHairAppearance;
		public GameObject HairAppearance;
		
		/// <summary>
		/// Read from the manager singleton on each access, so it follows whichever character is
		/// active.
		/// </summary>
		private CharacterCreationCharacter	m_character
		{
			get { return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter; }
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			List<string> variations = UICharacterCreationManager.GetModelVariations( m_character, UICharacterCreationAppearanceSetter.AppearanceType.Head );
			if ( HeadApperance &&
				 variations.Count <= 1 )
			{
				HeadApperance.SetActive( false );
			}
			else if ( HeadApperance )
			{
				HeadApperance.SetActive( true );
			}
			
			variations = UICharacterCreationManager.GetModelVariations( m_character, UICharacterCreationAppearanceSetter.AppearanceType.Hair );
			if ( HairAppearance &&
				 variations.Count <= 1 )
			{
				HairAppearance.SetActive( false );
			}
			else if ( HairAppearance )
			{
				HairAppearance.SetActive( true );
			}
			
			variations = UICharacterCreationManager.GetModelVariations( m_character, UICharacterCreationAppearanceSetter.AppearanceType.FacialHair );
			if ( FacialHairAppearance &&
				 variations.Count <= 1 )
			{
				FacialHairAppearance.SetActive( false );
			}
			else if ( FacialHairAppearance )
			{
				FacialHairAppearance.SetActive( true );
			}
		}
	}
}
