using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A button made of one image (a sprite or a label on the same object) that is tinted by the
	/// button's state: neutral, moused over, pressed (or toggled on) and disabled. The sprite shown
	/// in the neutral state can be changed.
	/// </summary>
	public class UIImageButtonRevised : UIIsButton
	{
		public Color NeutralColor = Color.white;
		public Color MousedColor = Color.white;
		public Color PressedColor = Color.white;
		public Color DisabledColor = Color.gray;

		[Tooltip("If set, the button looks disabled with OverrideDisabledColor.")]
		public bool OverrideDisabled;
		public Color OverrideDisabledColor = Color.gray;

		[Tooltip("If cleared, the image keeps its own color.")]
		public bool ColorSprite = true;

		private UISprite m_sprite;
		private UIWidget m_widget;
		private TMP_Text m_text;
		private bool m_hovered;
		private bool m_pressed;
		private bool m_overridePressed;
		private bool m_toggleState;

		void Awake()
		{
			m_widget = GetComponent<UIWidget>();
			m_sprite = m_widget as UISprite;
			m_text = GetComponent<TMP_Text>();
		}

		void OnEnable()
		{
			UpdateImage();
		}

		void OnDisable()
		{
			m_hovered = false;
			m_pressed = false;
			UpdateImage();
		}

		/// <summary>
		/// Sets the sprite shown by the image.
		/// </summary>
		public void ChangeNormalSprite(string spriteName)
		{
			if (m_sprite != null)
			{
				m_sprite.spriteName = spriteName;
			}
		}

		/// <summary>
		/// Keeps the button looking pressed (or not) whatever the mouse does.
		/// </summary>
		public void SetOverridePressed(bool pressed)
		{
			m_overridePressed = pressed;
			UpdateImage();
		}

		/// <summary>
		/// Sets the pressed state, e.g. to release a button whose click was handled elsewhere.
		/// </summary>
		public void ForceDown(bool down)
		{
			m_pressed = down;
			UpdateImage();
		}

		public void SetToggleState(bool state)
		{
			m_toggleState = state;
			UpdateImage();
		}

		public void UpdateImage()
		{
			if (!ColorSprite)
			{
				return;
			}
			Color color;
			if (OverrideDisabled && !enabled)
			{
				color = OverrideDisabledColor;
			}
			else if (!enabled)
			{
				color = DisabledColor;
			}
			else if (m_pressed || m_overridePressed || m_toggleState)
			{
				color = PressedColor;
			}
			else if (m_hovered)
			{
				color = MousedColor;
			}
			else
			{
				color = NeutralColor;
			}
			if (m_widget != null)
			{
				m_widget.color = color;
			}
			if (m_text != null)
			{
				m_text.color = color;
			}
		}

		void OnHover(bool isOver)
		{
			if (!enabled)
			{
				return;
			}
			m_hovered = isOver;
			UpdateImage();
		}

		void OnPress(bool isDown)
		{
			if (!enabled)
			{
				return;
			}
			m_pressed = isDown;
			UpdateImage();
		}
	}
}
