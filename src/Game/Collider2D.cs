using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A flat click area for an object that is picked on screen rather than by its 3D collider
	/// (an icon, a marker). The input code reports the mouse entering, leaving and clicking it,
	/// and the area raises OnHover and OnClick with its object. Bounds is the box of the object's
	/// renderers (or Size around it when it has none), as CalculateBounds last found it.
	/// </summary>
	public class Collider2D : MonoBehaviour
	{
		public Vector3 Size = Vector3.one;

		public Bounds Bounds { get; private set; }

		private void Awake()
		{
			CalculateBounds();
		}

		public void CalculateBounds()
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
			{
				Bounds = new Bounds(transform.position, Size);
				return;
			}
			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++)
			{
				bounds.Encapsulate(renderers[i].bounds);
			}
			Bounds = bounds;
		}

		public event Action<GameObject, bool> OnHover;
		public event Action<GameObject> OnClick;
	}
}
