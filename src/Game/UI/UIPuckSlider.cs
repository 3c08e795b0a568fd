using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A slider with a fixed number of settings (Range) and a puck that sits on the chosen one.
	/// Pressing or dragging on the slider picks the setting nearest the cursor; subclasses say
	/// where each setting's puck position is and which setting the cursor is on.
	/// </summary>
	public abstract class UIPuckSlider : OnyxBehavior
	{
		[Tooltip("The object moved onto the chosen setting.")]
		public GameObject Puck;

		[Tooltip("The number of settings.")]
		[SerializeField]
		private int m_range = 2;

		private int m_setting;

		/// <summary>
		/// Called with the new setting whenever it changes.
		/// </summary>
		public readonly OnyxEvent<int> OnSettingChanged = new OnyxEvent<int>();

		public virtual int Range
		{
			get { return m_range; }
		}

		/// <summary>
		/// The chosen setting, kept between 0 and Range - 1.
		/// </summary>
		public virtual int Setting
		{
			get
			{
				return m_setting;
			}
			set
			{
				int setting = Mathf.Clamp(value, 0, Mathf.Max(0, Range - 1));
				bool changed = setting != m_setting;
				m_setting = setting;
				SetPuckPosition(setting);
				if (changed)
				{
					OnSettingChanged.Trigger(setting);
				}
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			SetPuckPosition(m_setting);
		}

		protected abstract Vector2 GetPuckPosition(int setting);

		protected abstract int GetSettingByMousePosition();

		protected virtual void SetPuckPosition(int setting)
		{
			if (Puck != null)
			{
				Vector2 position = GetPuckPosition(setting);
				Puck.transform.localPosition = new Vector3(position.x, position.y, Puck.transform.localPosition.z);
			}
		}

		// NGUI event: the slider was pressed.
		protected virtual void OnPress(bool pressed)
		{
			if (pressed && enabled)
			{
				Setting = GetSettingByMousePosition();
			}
		}

		// NGUI event: the cursor drags on the slider.
		protected virtual void OnDrag(Vector2 delta)
		{
			if (enabled)
			{
				Setting = GetSettingByMousePosition();
			}
		}
	}
}
