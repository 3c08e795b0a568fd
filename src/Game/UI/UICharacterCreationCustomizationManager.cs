/*
 * Customization manager whose chain starts at a serialized category. On enable it hides the face
 * button for wild Orlans and shows it otherwise, then selects and shows the first category.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationCustomizationManager : UICharacterCreationSubcontrollerManager
	{
		public UICharacterCreationCustomizationCategory StartingSubcontroller;

		public override ISubcontroller FirstSubcontroller 
		{ 
			get { return StartingSubcontroller; } 
			// The as cast stores null when the value is not a customization category.
			set { StartingSubcontroller = value as UICharacterCreationCustomizationCategory; }
		}
		public GameObject	FaceButton;

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			if ( m_character.Race.Type == GameData.Race.Orlan && m_character.Subrace == GameData.Subrace.Wild_Orlan )
			{
				if ( FaceButton )
				{
					FaceButton.SetActive( false );
				}
			}
			else if ( FaceButton )
			{
				FaceButton.SetActive( true );
			}

			( FirstSubcontroller as UICharacterCreationCustomizationCategory ).Set();
			( FirstSubcontroller as UICharacterCreationCustomizationCategory ).Show();
		}
	}
}
