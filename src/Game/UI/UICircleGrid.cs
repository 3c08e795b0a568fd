using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Lays its active children out on a circle (or an arc of one), evenly spaced, starting at
	/// StartAngle and going counter-clockwise.
	/// </summary>
	[ExecuteInEditMode]
	public class UICircleGrid : MonoBehaviour
	{
		public float Radius = 100f;

		[Tooltip("Angle of the first child, in degrees from the right.")]
		public float StartAngle = 90f;

		[Tooltip("Degrees the children span; 360 spreads them round the whole circle.")]
		public float ArcDegrees = 360f;

		public bool RepositionNow;

		private readonly List<Transform> m_children = new List<Transform>();

		public int ChildCount
		{
			get
			{
				CollectChildren();
				return m_children.Count;
			}
		}

		private void Start()
		{
			Reposition();
		}

		private void Update()
		{
			if (RepositionNow)
			{
				RepositionNow = false;
				Reposition();
			}
		}

		private void CollectChildren()
		{
			m_children.Clear();
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					m_children.Add(child);
				}
			}
		}

		/// <summary>
		/// Where the index-th active child goes, in this object's space.
		/// </summary>
		public Vector3 GetChildPosition(int index)
		{
			int count = ChildCount;
			if (count == 0)
			{
				return Vector3.zero;
			}
			// A full circle leaves a gap of one step after the last child; an arc ends on it.
			float step = (Mathf.Approximately(ArcDegrees, 360f) || count == 1) ? ArcDegrees / count : ArcDegrees / (count - 1);
			float angle = (StartAngle + step * index) * Mathf.Deg2Rad;
			return new Vector3(Mathf.Cos(angle) * Radius, Mathf.Sin(angle) * Radius, 0f);
		}

		public void Reposition()
		{
			CollectChildren();
			for (int i = 0; i < m_children.Count; i++)
			{
				Vector3 position = GetChildPosition(i);
				position.z = m_children[i].localPosition.z;
				m_children[i].localPosition = position;
			}
		}
	}
}
