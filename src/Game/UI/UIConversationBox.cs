using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Manages elements of a conversation box, such as image, text, and responses.
	/// </summary>
	public class UIConversationBox : MonoBehaviour
	{
		public UISprite Background;
		public UISprite NoPortraitBackground;
		public UISprite BackgroundGradient;
		public UISprite NoPortraitGradient;
		public UITexture PortraitTexture;
		public GameObject TextPanel;
		public TMPro.TextMeshPro Label;
		public GameObject NoPortraitTextPanel;
		public TMPro.TextMeshPro NoPortraitLabel;
        public UIConversationResponses Responses;
		public UIDraggablePanel DragPanel;
		public UIDraggablePanel DragPanelNoPortrait;
		public UITexture Padding;

		/// <summary>
		/// The object which is speaking. Null means the Player is speaking.
		/// </summary>
		public GameObject SpeakerObject { get { return m_speakerObject; } }
		GameObject m_speakerObject;

		/// <summary>
		/// The visible name of the speaker.
		/// </summary>
		public string SpeakerName { get { return m_speakerName; } }
		string m_speakerName;

		/// <summary>
		/// The conversation text.
		/// </summary>
		public string Text { get{ return m_text; } }
		string m_text;

		/// <summary>
		/// Opacity percentage to apply to the background gradient.
		/// </summary>
		public float GradientColorAlphaRatio = 0.01f;

		/// <summary>
		/// Whether the dialogue is of the party speaker or dialogues from the environment.
		/// </summary>
		public bool IsPartyDialogue { get {
			// A null speaker counts as the player, so as party dialogue.
			return (m_speakerObject == null) || Onyx.SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(m_speakerObject);
		} }

		/// <summary>
		/// Fill this object with the appropriate information based on the state of the conversation.
		/// </summary>
		public void FillContent(FlowChartPlayer activeFlowChart)
        {
			bool hideSpeakerName = false;

			// Get the speaker - if one isn't found, look for SpeakerName to get the info from a temp speaker
			m_speakerObject = Conversation.GetSpeaker(activeFlowChart, false);
			if(m_speakerObject == null)
			{
				// Hide the speaker name if the dialog comes from the player, e.g. thought bubbles,
				// so it is not mistaken for a companion name.
				hideSpeakerName = true;

				m_speakerObject = Conversation.GetSpeaker(activeFlowChart, true);
			}
			// Responses being set marks this as the player's box, and the player character
			// replaces any speaker found above.
			if(Responses != null)    // Player's turn
			{
                m_speakerObject = GameState.PlayerCharacter.gameObject;
				BackgroundGradient.color = GetPlayerColor();
				SetPortrait(m_speakerObject);
                Responses.Set(activeFlowChart);
			}
			else    // Someone else's turn
			{
				// Fill the text line
				m_text = UIConversationManager.Instance.BuildTextForActiveNode(false, true);
				GameState.CountWords(m_text);

				// Hide speaker name?
				if(UIConversationManager.Instance.ActiveConversation.IsSpeakerNameOfActiveNodeHidden(activeFlowChart) || hideSpeakerName)
				{
					// The name is only ever cleared here and copied in history; it is never filled
					// from the speaker.
					m_speakerName = string.Empty;
				}

				if (SetPortrait(m_speakerObject))
				{
					NoPortraitTextPanel.SetActive(false);
					TextPanel.SetActive(true);

					// The gradient is tinted from the speaker's colour override with its alpha
					// scaled down. The branch with no portrait does the same for its own gradient.
					BackgroundGradient.color = ConversationUtilities.GetColorOverrideAlpha(m_speakerObject, 0.0f, GradientColorAlphaRatio);
					Label.text = m_text;
				}
				else
				{
					TextPanel.SetActive(false);
					NoPortraitTextPanel.SetActive(true);
					NoPortraitGradient.color = ConversationUtilities.GetColorOverrideAlpha(m_speakerObject, 0.0f, GradientColorAlphaRatio);
					NoPortraitLabel.text = m_text;
				}
			}
		}

		/// <summary>
		/// Create a conversation box from an existing box, for conversation history.
		/// </summary>
		public void CopyBoxForHistory(UIConversationBox box)
        {
			m_speakerObject = box.SpeakerObject;
			m_speakerName = box.SpeakerName;
			m_text = box.Text;

			// Whether the source box had a portrait decides which panel is shown. AppendBox later
			// checks the same thing.
			if (box.PortraitTexture.mainTexture == null)
			{
				TextPanel.SetActive(false);
				NoPortraitTextPanel.SetActive(true);
				NoPortraitGradient.color = box.NoPortraitGradient.color;
				PortraitTexture.mainTexture = null;
				NoPortraitLabel.text = m_text;
				// The background is stretched to span from its own position to the padding. For
				// non-party speakers, the padding's width is also removed so the box stays clear
				// of the opposite side.
				float width = Math.Abs(NoPortraitBackground.transform.localPosition.x - Padding.transform.localPosition.x);
				if (IsPartyDialogue)
				{
					NoPortraitBackground.transform.localScale = new Vector3(width, NoPortraitBackground.transform.localScale.y, NoPortraitBackground.transform.localScale.z);
				}
				else
				{
					width = width - Padding.transform.localScale.x;
					NoPortraitBackground.transform.localScale = new Vector3(width, NoPortraitBackground.transform.localScale.y, NoPortraitBackground.transform.localScale.z);
				}
			}
			else
			{
				NoPortraitTextPanel.SetActive(false);
				TextPanel.SetActive(true);
				BackgroundGradient.color = box.BackgroundGradient.color;
				PortraitTexture.mainTexture = box.PortraitTexture.mainTexture;
				Label.text = m_text;
				float width = Math.Abs(Background.transform.localPosition.x - Padding.transform.localPosition.x);
				if (IsPartyDialogue)
				{
					Background.transform.localScale = new Vector3(width, Background.transform.localScale.y, Background.transform.localScale.z);
				}
				else
				{
					width = width - Padding.transform.localScale.x;
					Background.transform.localScale = new Vector3(width, Background.transform.localScale.y, Background.transform.localScale.z);
				}
			}
		}

		/// <summary>
		/// Create a conversation box from an existing string (only for the player), for conversation history.
		/// </summary>
		public void CopyTextForHistory(string text, bool usePlayerPortrait = true)
		{
			m_text = text;
			if (usePlayerPortrait)
			{
				m_speakerObject = GameState.PlayerCharacter.gameObject;

				NoPortraitTextPanel.SetActive(false);
				TextPanel.SetActive(true);
				BackgroundGradient.color = GetPlayerColor();
				SetPortrait(m_speakerObject);
				Label.text = m_text;
				float width = Math.Abs(Background.transform.localPosition.x - Padding.transform.localPosition.x);
				Background.transform.localScale = new Vector3(width, Background.transform.localScale.y, Background.transform.localScale.z);
			}
			else
			{
				TextPanel.SetActive(false);
				NoPortraitTextPanel.SetActive(true);
				NoPortraitLabel.text = m_text;
				float width = Math.Abs(NoPortraitBackground.transform.localPosition.x - Padding.transform.localPosition.x);
				NoPortraitBackground.transform.localScale = new Vector3(width, NoPortraitBackground.transform.localScale.y, NoPortraitBackground.transform.localScale.z);
			}
		}

		/// <summary>
		/// Append the text and speaker from this box to the text of this box.
		/// </summary>
		public void AppendBox(UIConversationBox box)
		{
			// Appended text is separated by a blank line. The label is picked from the other box's
			// portrait, so both boxes should use the same layout.
			m_text = m_text + "\n\n" + box.Text;
			if (box.PortraitTexture.mainTexture == null)
			{
				NoPortraitLabel.text = m_text;
			}
			else
			{
				Label.text = m_text;
			}
		}

		/// <summary>
		/// Get the player color with the adjustment to the alpha applied.
		/// </summary>
		public Color GetPlayerColor()
		{
			Color color = UIConversationManager.Instance.ConversationPlayerNameColor;
			// With the ratio at its default of 0.01, an opaque colour ends with an alpha of 0.01.
			color.a = color.a * GradientColorAlphaRatio;
			return color;
		}

		/// <summary>
		/// Handle any input to conversation boxes.
		/// </summary>
		public void HandleInput()
		{
			if (Responses != null)
			{
				Responses.HandleInput();
			}
		}

		/// <summary>
		/// Reset the drag panel component.
		/// </summary>
		public void ResetPosition()
		{
			if (DragPanel)
			{
				DragPanel.ResetPosition();
			}
			if (DragPanelNoPortrait)
			{
				DragPanelNoPortrait.ResetPosition();
			}
		}

		/// <summary>
		/// Clear any data associated with this box.
		/// </summary>
		public void Clear()
		{
			if (Responses)
				Responses.Clear();
		}

		#region Implementation

		/// <summary>
		/// Set the portrait for this conversation box.
		/// </summary>
		private bool SetPortrait(GameObject from)
		{
			Texture2D texture = Portrait.GetTexture(from, Portrait.Style.ConversationLarge);
			if (texture == null)
			{
				// The texture is also cleared on hide, because CopyBoxForHistory and AppendBox
				// read a null mainTexture to mean there is no portrait.
				PortraitTexture.gameObject.SetActive(false);
				PortraitTexture.mainTexture = null;
				return false;
			}
			else
			{
				PortraitTexture.gameObject.SetActive(true);
				PortraitTexture.mainTexture = texture;
				return true;
			}
		}

		#endregion
	}
}
