using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// An OnyxBehavior of which one instance is reached through Instance. The instance sets itself
	/// on awake and clears itself on destroy; before that, Instance looks for a live object of the
	/// type in the scene.
	/// </summary>
	public class SingletonBehavior<T> : OnyxBehavior where T : MonoBehaviour
	{
		private static T s_instance = null;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = Object.FindObjectOfType<T>();
				}
				return s_instance;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			s_instance = this as T;
		}

		protected override void OnyxDestroy()
		{
			if (s_instance == (this as T))
			{
				s_instance = null;
			}
			base.OnyxDestroy();
		}
	}
}
