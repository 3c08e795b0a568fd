using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Fades a character in and out: Hide and Show set the goal alpha, and the alpha moves toward it
	/// at the fade speed. Every renderer of the object is given the alpha through GameRender (which
	/// draws partly faded renderers in its translucent pass) and is switched off while fully
	/// hidden. Refresh picks up renderers added since (a new form or equipment).
	/// </summary>
	public class AlphaControl : OnyxBehavior
	{
		/// <summary>
		/// Alpha change per second.
		/// </summary>
		public float FadeSpeed = 2f;

		private float m_alpha = 1f;
		private float m_targetAlpha = 1f;
		private List<Renderer> m_renderers = new List<Renderer>();

		public float Alpha
		{
			get { return m_alpha; }
		}

		public override void CacheComponents()
		{
			base.CacheComponents();
			CollectRenderers();
		}

		public void Hide()
		{
			m_targetAlpha = 0f;
		}

		public void Show()
		{
			m_targetAlpha = 1f;
		}

		/// <summary>
		/// Gathers the object's renderers again and gives them the current alpha.
		/// </summary>
		public void Refresh()
		{
			CollectRenderers();
			ApplyAlpha();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_alpha != m_targetAlpha)
			{
				m_alpha = Mathf.MoveTowards(m_alpha, m_targetAlpha, FadeSpeed * Time.deltaTime);
				ApplyAlpha();
			}
		}

		private void CollectRenderers()
		{
			m_renderers.Clear();
			m_renderers.AddRange(GetComponentsInChildren<Renderer>(true));
		}

		private void ApplyAlpha()
		{
			for (int i = m_renderers.Count - 1; i >= 0; --i)
			{
				Renderer renderer = m_renderers[i];
				if (renderer == null)
				{
					m_renderers.RemoveAt(i);
					continue;
				}
				renderer.enabled = m_alpha > 0f;
				if (GameRender.Instance != null)
				{
					GameRender.Instance.RefreshRenderer(renderer, m_alpha, this);
				}
			}
		}
	}
}
