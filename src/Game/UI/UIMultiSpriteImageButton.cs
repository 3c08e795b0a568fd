using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A button drawn with several sprites that are tinted together by the button's state (neutral,
	/// hovered, pressed, toggled on, disabled). It can act as a toggle. Clicks reach onClick only
	/// while the button is enabled; hover changes always reach OnHoverAlways.
	/// </summary>
	public class UIMultiSpriteImageButton : UIIsButton
	{
		public TextMeshPro TextLabel;

		[Tooltip("The sprites tinted by the button's state.")]
		public UIWidget[] Images = new UIWidget[0];

		public Color NeutralColor = Color.white;
		public Color HoverColor = Color.white;
		public Color DownColor = Color.white;
		public Color ToggledColor = Color.white;
		public Color DisabledColor = Color.gray;

		[Tooltip("If set, a click flips the toggle state.")]
		public bool IsToggle;

		public UIEventListener.VoidDelegate onClick;
		public UIEventListener.BoolDelegate onTooltip;

		/// <summary>
		/// Fired on every hover change, whether the button is enabled or not.
		/// </summary>
		public readonly OnyxEvent<GameObject, bool> OnHoverAlways = new OnyxEvent<GameObject, bool>();

		public readonly OnyxEvent<UIMultiSpriteImageButton, bool> OnToggleStateChanged = new OnyxEvent<UIMultiSpriteImageButton, bool>();

		private bool m_toggleState;
		private bool m_hovered;
		private bool m_pressed;

		/// <summary>
		/// 1 forces the enabled look, 0 the disabled look, -1 follows enabled.
		/// </summary>
		private int m_appearEnabled = -1;

		public bool ToggleState
		{
			get { return m_toggleState; }
		}

		/// <summary>
		/// Whether the button looks disabled: set by SetAppearEnabled, otherwise when it is disabled.
		/// </summary>
		public bool AppearDisabled
		{
			get { return m_appearEnabled >= 0 ? m_appearEnabled == 0 : !enabled; }
		}

		void OnEnable()
		{
			UpdateAllImages();
		}

		void OnDisable()
		{
			m_hovered = false;
			m_pressed = false;
			UpdateAllImages();
		}

		public void SetEnable(bool enable)
		{
			enabled = enable;
			UpdateAllImages();
		}

		/// <summary>
		/// Gives the button the enabled or disabled look without changing whether it reacts.
		/// </summary>
		public void SetAppearEnabled(bool appearEnabled)
		{
			m_appearEnabled = appearEnabled ? 1 : 0;
			UpdateAllImages();
		}

		public void ClearAppearEnabled()
		{
			m_appearEnabled = -1;
			UpdateAllImages();
		}

		/// <summary>
		/// Sets the toggle state; OnToggleStateChanged fires only when it changes.
		/// </summary>
		public void SetToggleState(bool state)
		{
			if (m_toggleState == state)
			{
				return;
			}
			m_toggleState = state;
			UpdateAllImages();
			OnToggleStateChanged.Trigger(this, state);
		}

		/// <summary>
		/// Tints every image with the color of the current state.
		/// </summary>
		public void UpdateAllImages()
		{
			Color color;
			if (AppearDisabled)
			{
				color = DisabledColor;
			}
			else if (m_pressed)
			{
				color = DownColor;
			}
			else if (m_hovered)
			{
				color = HoverColor;
			}
			else if (m_toggleState)
			{
				color = ToggledColor;
			}
			else
			{
				color = NeutralColor;
			}
			if (Images == null)
			{
				return;
			}
			for (int i = 0; i < Images.Length; i++)
			{
				if (Images[i] != null)
				{
					Images[i].color = color;
				}
			}
		}

		void OnClick()
		{
			if (!enabled)
			{
				return;
			}
			if (IsToggle)
			{
				SetToggleState(!m_toggleState);
			}
			if (onClick != null)
			{
				onClick(gameObject);
			}
		}

		void OnHover(bool isOver)
		{
			OnHoverAlways.Trigger(gameObject, isOver);
			if (!enabled)
			{
				return;
			}
			m_hovered = isOver;
			UpdateAllImages();
		}

		void OnPress(bool isDown)
		{
			if (!enabled)
			{
				return;
			}
			m_pressed = isDown;
			UpdateAllImages();
		}

		void OnTooltip(bool show)
		{
			if (onTooltip != null)
			{
				onTooltip(gameObject, show);
			}
		}
	}
}
