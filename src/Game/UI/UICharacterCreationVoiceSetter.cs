/*
 * A toggle for one voice set that also previews it. Selecting a new set writes its speaker into
 * the creation data and onto the preview target's stats, while selecting the already chosen set
 * again advances a click counter. Each selection then signals a Voice change and plays the chatter
 * line that the counter picks from ChatterTypeOrder.
 */
using System.Collections.Generic;

using TMPro;
using UnityEngine;

using Onyx;

using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationVoiceSetter : UICharacterCreationToggleSetter
	{
		[SerializeField] private TextMeshPro						m_voiceSetLabel;

		/// <summary>
		/// Index into ChatterTypeOrder, reset to 0 when a different voice set is chosen and wrapped
		/// back to 0 once it reaches the list's length.
		/// </summary>
		private int													m_clickCount;

		private CharacterStatsMutable								m_targetStatsMutable;
		private CharacterStats										m_targetStats;
		private GameObject											m_targetGameObject;

		private PlayerVoiceSetStructure								m_voiceSetStructure;

		public PlayerVoiceSetStructure		VoiceSetStructure
		{
			get { return m_voiceSetStructure; }
			set
			{
				m_voiceSetStructure = value;
				m_voiceSetLabel.text = GuiStringTable.GetText(m_voiceSetStructure.SpeakerDisplayName);
			}
		}

		private List<ChatterEventType> m_chatterTypeOrder;
		public List<ChatterEventType>		ChatterTypeOrder
		{
			get { return m_chatterTypeOrder; }
			set
			{
				m_chatterTypeOrder = value;
			}
		}

		protected override bool GetIsSelected()
		{
			return m_voiceSetStructure != null && m_voiceSetStructure.SpeakerReference != null 
				&& !m_voiceSetStructure.SpeakerReference.IsEmpty() && !m_character.Speaker.IsNullOrEmpty() 
				&& m_character.Speaker.ID.Equals(m_voiceSetStructure.SpeakerReference.ID);
		}

		public override void Set()
		{
			// The target's stats components are fetched again only when the manager's target
			// GameObject changes.
			if (m_targetGameObject == null || UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter != m_targetGameObject)
			{
				m_targetGameObject = UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter;
				m_targetStats = m_targetGameObject.GetComponent<CharacterStats>();
				m_targetStatsMutable = m_targetGameObject.GetComponent<CharacterStatsMutable>();
			}

			// We don't want to reset the click count if the voice set has already been selected
			if (m_character.Speaker == m_voiceSetStructure.SpeakerReference)
			{
				m_clickCount++;
			}
			else
			{
				SetSpeaker(m_voiceSetStructure.SpeakerReference);
				m_clickCount = 0;
			}

			Owner.SignalValueChanged( ValueType.Voice );

			ChatterEventType chatterType = GetChatterEventType();
			ChatterManager.Instance.StartSoundSetChatter( chatterType, UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, true );
		}

		public override void SignalValueChanged( ValueType type )
		{
			base.SignalValueChanged( type );
		}


		private void SetSpeaker(SpeakerGameData speakerData)
		{
			m_character.Speaker = speakerData;
			m_targetStats.OverrideStartingSpeakerData = speakerData;
			m_targetStatsMutable.SetSpeaker(speakerData);
		}

		/// <summary>
		/// Picks the chatter for the current click. With three entries, selecting the set and then
		/// clicking it three more times gives indices 0, 1 and 2, and the next count of 3 wraps to
		/// 0. A null or empty list gives InventoryFull.
		/// </summary>
		private ChatterEventType GetChatterEventType()
		{
			if (ChatterTypeOrder == null || ChatterTypeOrder.Count == 0)
			{
				return ChatterEventType.InventoryFull;
			}
			if (m_clickCount >= ChatterTypeOrder.Count)
			{
				m_clickCount = 0;
			}

			return ChatterTypeOrder[m_clickCount];
		}
	}
}
