/*
 * Fills the voice-set list for character creation on each enable. Speakers come from the first
 * PlayerVoiceSetGameData found, sorted by display name, and only those matching the active
 * character's gender are shown. Each gets a setter clone that shares this component's
 * ChatterTypeOrder list. The template is hidden afterwards, even when no voice-set data exists.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Onyx;

using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationVoicePopulator : UIPopulator
	{
		/// <summary>
		/// Handed by reference to every clone, so each setter cycles through this same chatter
		/// order.
		/// </summary>
		public List<ChatterEventType>				ChatterTypeOrder = new List<ChatterEventType> ();

		private CharacterCreationCharacter			m_character
		{
			get { return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter; }
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			Repopulate();
		}

		private UICharacterCreationVoiceSetter ActivateClone( PlayerVoiceSetStructure voiceSet )
		{
			UICharacterCreationVoiceSetter clone = ActivateClone<UICharacterCreationVoiceSetter>();
			clone.VoiceSetStructure = voiceSet;
			clone.ChatterTypeOrder = ChatterTypeOrder;
			return clone;
		}

		private void Repopulate()
		{
			if (RootPopulatedObject.GetComponent<UICharacterCreationVoiceSetter>())
			{
				ClearClones();

				List<PlayerVoiceSetGameData> voiceSetArray = new List<PlayerVoiceSetGameData>();
				ResourceManager.GetGameDataObjects<PlayerVoiceSetGameData>(voiceSetArray);

				if (voiceSetArray.Count > 0)
				{
					PlayerVoiceSetStructure voiceSet = null;
					PlayerVoiceSetStructure customVoiceSet = null;

					// Only the first voice-set data object is read; its speakers are sorted by
					// display name so the clones appear in that order.
					List<PlayerVoiceSetStructure> voiceSetOrderedByName = voiceSetArray[0].PlayerSpeakers.OrderBy(x => x.GetSpeakerDisplayName()).ToList();
					for (int i = 0; i < voiceSetOrderedByName.Count; ++i)
					{
						voiceSet = voiceSetOrderedByName[ i ];
						if (voiceSet.SpeakerReference.IsNullOrEmpty())
						{
							continue;
						}

						// A same-gender speaker whose ChatterFile equals System.Guid.Empty is held
						// back instead of listed in order; if several qualify, the last one in
						// name order is kept.
						if (voiceSet.SpeakerReference.Gender == m_character.Gender.GenderComponent.Type)
						{
							if (System.Guid.Empty.Equals(voiceSet.SpeakerReference.ChatterFile))
							{
								customVoiceSet = voiceSet;
								continue;
							}
						}
						// Other same-gender speakers are listed only when their Conditionals
						// script evaluates true.
						if (voiceSet.SpeakerReference.Gender == m_character.Gender.GenderComponent.Type && ScriptManager.EvaluateExpression(voiceSet.Conditionals))
						{
							UICharacterCreationVoiceSetter voiceSetSetter = ActivateClone(voiceSet);
							voiceSetSetter.gameObject.name = "PlayerVoiceSet_" + voiceSet.SpeakerReference.Gender.ToString() + "_" + GuiStringTable.GetText(voiceSet.SpeakerDisplayName);
							voiceSetSetter.SignalValueChanged(UICharacterCreationElement.ValueType.Voice);
						}
					}

					// The held-back speaker is appended after all the others and is not checked
					// against Conditionals.
					if (customVoiceSet != null)
					{
						UICharacterCreationVoiceSetter customVoiceSetter = ActivateClone( customVoiceSet );
						customVoiceSetter.gameObject.name = "PlayerVoiceSet_" + customVoiceSet.SpeakerReference.Gender.ToString() + "_" + GuiStringTable.GetText( customVoiceSet.SpeakerDisplayName );
						customVoiceSetter.SignalValueChanged( UICharacterCreationElement.ValueType.Voice );
					}
				}

				RootPopulatedObject.SetActive(false);
			}
			else
			{
				Debug.LogError ("Error: RootPopulatedObject on " + name + " is missing its UICharacterCreationVoiceSetter component");
			}
		}
	}
}
