using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Outlines a character or usable object: it is highlighted while hovered or lasso-selected,
	/// and the renderers' materials get the highlight amount (and whether the scene may cover the
	/// outline) as shader values.
	/// </summary>
	public class HighlightCharacter : OnyxBehavior
	{
		/// <summary>
		/// The outline is hidden where the scene covers the object, instead of showing through.
		/// </summary>
		public bool OccludedByScene = false;

		public Color HighlightColor = Color.white;

		private bool m_lassoSelected = false;
		private bool m_hovered = false;
		private bool m_applied = false;

		public bool LassoSelected
		{
			get { return m_lassoSelected; }
			set
			{
				if (m_lassoSelected != value)
				{
					m_lassoSelected = value;
					Apply();
				}
			}
		}

		public bool IsHighlighted
		{
			get { return m_lassoSelected || m_hovered; }
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			Apply();
		}

		private void Apply()
		{
			bool highlighted = IsHighlighted;
			if (!highlighted && !m_applied)
			{
				return;
			}
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				foreach (Material material in renderer.materials)
				{
					if (material == null)
					{
						continue;
					}
					material.SetFloat("_Highlight", highlighted ? 1f : 0f);
					material.SetFloat("_HighlightOccluded", OccludedByScene ? 1f : 0f);
					material.SetColor("_HighlightColor", HighlightColor);
				}
			}
			m_applied = highlighted;
		}
	}
}
