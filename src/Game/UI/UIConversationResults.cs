using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Handles the display and state of the results of a conversation box.
	/// </summary>
	public class UIConversationResults : Onyx.OnyxBehavior
	{
		private enum ResultType
		{
			None,				// No results to display
			ShipDuelMessage,	// Result is message from ship duel
			ItemReward			// Result is reward of an item
		}

		/// <summary>
		/// Whether this box has content that needs to be read by the player.
		/// </summary>
		public bool IsHoldingContent { get; set; }

		/// <summary>
		/// Whether this object has completed all text for the current box.
		/// </summary>
		public bool IsDone { get { return m_typewriter.IsDone; } }

		[Tooltip("Delay (in seconds) before the first message will be posted."), SerializeField]
		private float m_firstMessageDelay;
		[Tooltip("Default interval between messages being shown (seconds)."), SerializeField]
		private float m_defaultInterval;

		[SerializeField]
		private TMPro.TMP_Text m_text;
		private TypewriterText m_typewriter;

		private List<ConsoleMessage> m_messages;

		private ResultType m_resultType = ResultType.None;

		/// <summary>
		/// Starts the object hidden; the box is shown later by whoever owns it, and Load hides it
		/// again each time.
		/// </summary>
		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_typewriter = m_text.GetComponent<TypewriterText>();
			gameObject.SetActive(false);
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			// The item reward sound plays on enable rather than in Load, so it fires when the box
			// becomes visible, not when it is filled.
			if (m_resultType == ResultType.ItemReward)
				UIAudioManager.Instance.Play(ScriptedInteractionAudioEventType.ItemsRewarded);
		}

		public void Load(List<ConsoleMessage> messages)
		{
			// Reset before UpdateText so a load with no ship duel or item data does not keep the
			// previous type.
			m_resultType = ResultType.None;
			m_messages = messages;
			m_typewriter.ResetAnimation();
			SetSpeed(1f);
			UpdateText();
			// Null and empty lists both count as nothing to read.
			IsHoldingContent = (m_messages != null && m_messages.Count > 0);
			gameObject.SetActive(false);
		}

		public void SetSpeed(float factor)
		{
			m_typewriter.SpeedFactor = factor;
		}

		private void UpdateText()
		{
			string text = string.Empty;
			if (m_messages != null)
			{
				// The delay is relative to the start of the animation, so only the first plain
				// message waits the full first delay.
				float timer = m_firstMessageDelay;
				int lastMax = 0;
				int currentMax = 0;
				int cannonResultsCount = 0;

				//count how many cannon fire messages we have to handle
				foreach (ConsoleMessage message in m_messages)
				{
					ShipDuelLogMessage duelUserData = message.UserData as ShipDuelLogMessage;
					if ((duelUserData != null) && (duelUserData.Type == ShipDuelLogMessage.MessageType.CannonFire))
					{
						cannonResultsCount++;
					}
				}
				
				int cannonFireIndex = 0;
				int cannonResultsIndex = 0;
				for (int i = 0; i < m_messages.Count; i++)
				{
					ConsoleMessage message = m_messages[i];

					// There is detailed UserData if it is a ship duel combat message
					ShipDuelLogMessage duelUserData = message.UserData as ShipDuelLogMessage;
					string firstIndentTag = string.Empty;
					string subsequentIndentTag = string.Empty;
					if (duelUserData != null)
					{
						if(duelUserData.IndentLevel > 0)
						{
							// Only messages nested deeper than level zero get a leading indent.
							// The hanging indent below is always one level deeper, at three ems
							// per level: level 1 gives 3 ems before the bullet and 6 ems for
							// wrapped lines.
							firstIndentTag = TextTagging.CreateEmsIndentTag(3 * duelUserData.IndentLevel);
						}
						subsequentIndentTag = TextTagging.CreateEmsIndentTag(3 * (duelUserData.IndentLevel + 1));

						if (duelUserData.Type == ShipDuelLogMessage.MessageType.CannonFire)
						{
							// Shots ignore the running timer. With a delay of 0.5, shots 0, 1 and
							// 2 start at 0, 0.5 and 1.0 seconds.
							timer = (cannonFireIndex) * ShipDuelSettingsGameData.Instance.CannonInstanceDelay;
							cannonFireIndex++;
						}
						else if (duelUserData.Type == ShipDuelLogMessage.MessageType.CannonMiss || duelUserData.Type == ShipDuelLogMessage.MessageType.Damage)
						{
							// Results queue after the last shot plus an extra gap. With 3 shots, a
							// delay of 0.5 and a result delay of 1, the first result starts at 2.5
							// seconds and the second at 3.0.
							timer = ((cannonResultsCount + cannonResultsIndex) * ShipDuelSettingsGameData.Instance.CannonInstanceDelay) + ShipDuelSettingsGameData.Instance.CannonResultDelay;
							cannonResultsIndex++;
						}
						m_resultType = ResultType.ShipDuelMessage;
					}
					else
					{
						ItemGameData item = message.UserData as ItemGameData;
						if (item != null)
						{
							m_resultType = ResultType.ItemReward;
						}
					}
					// Green colour tags are removed from the message before it is appended.
					text = text + firstIndentTag + " • " + subsequentIndentTag + message.Message.Replace(TextTagging.CreateColorTag(Color.green), string.Empty);

					// Each open indent tag gets its own close tag, so the tags stay balanced.
					if (!string.IsNullOrEmpty(firstIndentTag))
					{
						text = text + "</indent>";
					}
					if (!string.IsNullOrEmpty(subsequentIndentTag))
					{
						text = text + "</indent>";
					}
					text += "\n";

					//virtually set the text and get wrapped span info
					m_text.text = text;
					m_text.Reposition();
					currentMax = m_text.textInfo.characterCount;

					if (m_typewriter)
					{
						TypewriterText.Animation animation = m_typewriter.StartAnimation(lastMax, (currentMax - lastMax), timer);

						if (duelUserData != null)
						{
							animation.OnAnimationStart += duelUserData.NotifyMessageShown;
							if (duelUserData.DamageInfo != null)
							{
								float jumpStart = duelUserData.GetDamageSoundJumpstart();
								// When the damage sound needs more lead time than the message's
								// own start time, a dummy animation fires the jumpstart early.
								// Otherwise the jumpstart is notified at once.
								if (jumpStart < timer)
								{
									//start this a set amount of time prior to the 'standard' timer, so that we can actually play the stuff in the middle
									TypewriterText.Animation delayAnimation = m_typewriter.StartDummyAnimation((timer - jumpStart));
									delayAnimation.OnAnimationStart += duelUserData.NotifyMessageJumpstart;
								}
								else
								{
									duelUserData.NotifyMessageJumpstart();
								}
							}
							else
							{
								duelUserData.NotifyMessageJumpstart();
							}
						}
					}

					//store for next time through
					lastMax = currentMax;
					// Ship duel shots and results overwrite this on their next pass. The interval
					// only spaces out the other messages.
					timer = timer + m_defaultInterval;
				}
			}
			
			// This final assignment also covers a null list, leaving the label empty.
			m_text.text = text;
		}
	}
}
