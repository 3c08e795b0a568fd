using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The manager component on the "OnyxBehaviorManager" host object. The first behavior that
	/// registers finds the host (or has the base create it) and adds this component to it.
	/// </summary>
	public class OnyxBehaviorManager : OnyxBehaviorManagerBase
	{
		private static OnyxBehaviorManager s_instance = null;

		public static OnyxBehaviorManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					GameObject host = GetHostGameObject();
					s_instance = host.GetComponent<OnyxBehaviorManager>();
					if (s_instance == null)
					{
						s_instance = host.AddComponent<OnyxBehaviorManager>();
					}
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Unregisters without creating the host, so a behavior disabled while the host is already
		/// gone (on quit or scene teardown) does not bring it back.
		/// </summary>
		public static void UnregisterIfPresent(OnyxBehavior behavior)
		{
			if (s_instance != null)
			{
				s_instance.Unregister(behavior);
			}
		}
	}
}
