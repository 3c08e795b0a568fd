using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Keeps its object following another transform without being parented to it: each late
	/// update the object is placed at the desired transform's position plus the offset (turned
	/// with it), and takes its rotation.
	/// </summary>
	public class MatchTransform : OnyxBehavior
	{
		public Transform DesiredTransform = null;
		public bool MatchRotation = true;

		private Vector3 m_offset = Vector3.zero;

		public Vector3 Offset
		{
			get { return m_offset; }
		}

		/// <summary>
		/// The offset from the desired transform, in its local axes.
		/// </summary>
		public void SetOffset(Vector3 offset)
		{
			m_offset = offset;
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			Match();
		}

		public void Match()
		{
			if (DesiredTransform == null)
			{
				return;
			}
			transform.position = DesiredTransform.position + DesiredTransform.rotation * m_offset;
			if (MatchRotation)
			{
				transform.rotation = DesiredTransform.rotation;
			}
		}
	}
}
