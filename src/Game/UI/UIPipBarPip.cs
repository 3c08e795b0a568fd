using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One pip of a pip bar: a background sprite and a fill sprite over it. An active pip shows
	/// its fill (filled by SubProgress for the last, partly filled pip) in the active colour; an
	/// inactive one shows only the background.
	/// </summary>
	public class UIPipBarPip : MonoBehaviour
	{
		[Tooltip("The sprite shown while the pip is active; filled by SubProgress.")]
		public UISprite ActiveSprite;

		[Tooltip("The sprite shown behind the active one.")]
		public UISprite InactiveSprite;

		private bool m_isActive;

		private float m_subProgress = 1f;

		public bool IsActive
		{
			get
			{
				return m_isActive;
			}
			set
			{
				m_isActive = value;
				Refresh();
			}
		}

		/// <summary>
		/// How much of the pip is filled, 0 to 1.
		/// </summary>
		public float SubProgress
		{
			get
			{
				return m_subProgress;
			}
			set
			{
				m_subProgress = Mathf.Clamp01(value);
				Refresh();
			}
		}

		public void SetActiveColor(Color color)
		{
			if (ActiveSprite != null)
			{
				ActiveSprite.color = color;
			}
		}

		private void Refresh()
		{
			if (ActiveSprite != null)
			{
				ActiveSprite.alpha = m_isActive ? 1f : 0f;
				if (ActiveSprite.type == UISprite.Type.Filled)
				{
					ActiveSprite.fillAmount = m_isActive ? m_subProgress : 0f;
				}
			}
		}
	}
}
