using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The interface's colour palette: the preset colours, the colours of conversation responses
	/// for each conversation style, and a few colours of particular widgets. The UI scene holds
	/// one; if none is there when a colour is asked for, one with the default palette is made.
	/// </summary>
	public class UIGlobalColor : MonoBehaviour
	{
		public enum ConversationResponseType
		{
			Response,
			Read,
			MouseOver,
			Invalid,
			Count
		}

		/// <summary>
		/// The colours of the links in a label, as shown and when hovered.
		/// </summary>
		[Serializable]
		public class LinkColors
		{
			public Color Normal = new Color(0.85f, 0.7f, 0.4f);
			public Color Hovered = new Color(1f, 0.9f, 0.6f);
		}

		private static UIGlobalColor s_instance;

		public static UIGlobalColor Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<UIGlobalColor>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIGlobalColor").AddComponent<UIGlobalColor>();
					}
				}
				return s_instance;
			}
		}

		[Tooltip("Indexed by PresetColor.")]
		public Color[] PresetColors = new Color[]
		{
			Color.white,                            // White
			new Color(0.55f, 0.43f, 0.3f),          // BrownNeutral
			new Color(0.42f, 0.36f, 0.3f),          // BrownInactive
			new Color(0.3f, 0.3f, 0.3f),            // DarkDisabled
			new Color(0.8f, 0.2f, 0.15f),           // HostileEffect
			new Color(0.5f, 0.3f, 0.28f),           // HostileSuppressedEffect
			new Color(0.5f, 0.5f, 0.5f),            // SuppressedEffect
			new Color(0.45f, 0.65f, 0.95f),         // Concentration
			new Color(0.75f, 0.75f, 0.6f),          // ConsoleSystemMessage
			new Color(0.95f, 0.8f, 0.3f),           // Money
			new Color(0.7f, 0.55f, 0.3f),           // Rations
			new Color(0.4f, 0.6f, 0.9f),            // Water
		};

		[Tooltip("Conversation response colours, indexed by ConversationResponseType.")]
		public Color[] ConversationResponseColors = new Color[]
		{
			new Color(0.9f, 0.85f, 0.75f),          // Response
			new Color(0.6f, 0.57f, 0.5f),           // Read
			Color.white,                            // MouseOver
			new Color(0.45f, 0.4f, 0.35f),          // Invalid
		};

		[Tooltip("Scripted interaction response colours, indexed by ConversationResponseType.")]
		public Color[] ScriptedInteractionResponseColors = new Color[]
		{
			new Color(0.2f, 0.15f, 0.1f),           // Response
			new Color(0.4f, 0.33f, 0.25f),          // Read
			new Color(0.55f, 0.2f, 0.1f),           // MouseOver
			new Color(0.5f, 0.47f, 0.43f),          // Invalid
		};

		public Color FailedCheck = new Color(0.7f, 0.1f, 0.1f);
		public Color NoAppearanceColor = new Color(0.6f, 0.6f, 0.6f);
		public Color SkillAssist = new Color(0.35f, 0.6f, 0.3f);
		public Color SuppressedEffect = new Color(0.5f, 0.5f, 0.5f);

		void Awake()
		{
			s_instance = this;
		}

		void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
		}

		public Color Get(PresetColor color)
		{
			int index = (int)color;
			return index >= 0 && index < PresetColors.Length ? PresetColors[index] : Color.white;
		}

		public static Color SGet(PresetColor color)
		{
			return Instance.Get(color);
		}

		public Color Get(UIConversationStyle style, ConversationResponseType type)
		{
			Color[] colors = style == UIConversationStyle.ScriptedInteraction ? ScriptedInteractionResponseColors : ConversationResponseColors;
			int index = (int)type;
			return index >= 0 && index < colors.Length ? colors[index] : Color.white;
		}

		/// <summary>
		/// The rich-text tag that starts text in the colour; close it with &lt;/color&gt;.
		/// </summary>
		public string GetColorOpenTag(PresetColor color)
		{
			return TextTagging.CreateColorTag(Get(color));
		}
	}
}
