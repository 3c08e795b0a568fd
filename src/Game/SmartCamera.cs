using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Keeps things of interest in view: objects added to follow (such as a party member's
	/// projectile) pull the camera's focus toward them while they live, each kind for as long as
	/// its follow time; when none is left the camera stays where it is.
	/// </summary>
	public class SmartCamera : SingletonBehavior<SmartCamera>
	{
		public enum TrackingTargetType
		{
			Projectile,
			Character,
		}

		private struct TrackedObject
		{
			public TrackingTargetType Type;
			public GameObject Target;
			public float EndTime;
		}

		/// <summary>
		/// How long an added object is followed at most, in seconds.
		/// </summary>
		public float FollowTime = 2f;

		/// <summary>
		/// How far (0 to 1) the focus moves toward the followed objects each second.
		/// </summary>
		public float FollowRate = 2f;

		private List<TrackedObject> m_tracked = new List<TrackedObject>();

		public void AddAdditionalGameObjectToFollow(TrackingTargetType type, GameObject target)
		{
			if (target == null)
			{
				return;
			}
			m_tracked.Add(new TrackedObject { Type = type, Target = target, EndTime = Time.unscaledTime + FollowTime });
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			float now = Time.unscaledTime;
			m_tracked.RemoveAll(t => t.Target == null || now > t.EndTime);
			if (m_tracked.Count == 0 || CameraControl.Instance == null)
			{
				return;
			}

			Vector3 center = Vector3.zero;
			for (int i = 0; i < m_tracked.Count; ++i)
			{
				center += m_tracked[i].Target.transform.position;
			}
			center /= m_tracked.Count;

			Vector3 focus = CameraControl.Instance.FocusPoint;
			float t = Mathf.Clamp01(FollowRate * TimeController.UnscaledDeltaTime);
			CameraControl.Instance.FocusOnPoint(Vector3.Lerp(focus, new Vector3(center.x, focus.y, center.z), t));
		}
	}
}
