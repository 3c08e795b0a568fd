/*
 * Toggle for one personality pose: assigning Pose sets its localized label, and Set writes the
 * pose to the character and signals the Personality change.
 */
using System;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationPoseSetter : UICharacterCreationToggleSetter
	{
		[SerializeField]
		private TextMeshPro	m_label;

		private GameData.PersonalityGameData	m_pose;
		public GameData.PersonalityGameData		Pose
		{
			get 
			{
				return m_pose;
			}
			set 
			{
				m_pose = value;
				m_label.text = GuiStringTable.GetText( m_pose.LocalizedName );
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// Re-applies when enabled while selected, so the owner is signalled again.
			if ( GetIsSelected() )
			{
				Set();
			}
		}

		public override void Set()
		{
			m_character.Personality = Pose;
			Owner.SignalValueChanged( ValueType.Personality );
		}

		protected override bool GetIsSelected() 
		{ 
			return Pose != null && m_character.Personality.Equals( Pose ); 
		}
	}
}
