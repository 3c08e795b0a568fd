using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A HUD window of which the UI scene holds one, reached through Instance. The instance sets
	/// itself on awake and clears itself on destroy; before that, Instance looks for a live object
	/// of the type in the scene.
	/// </summary>
	public class UISingletonHudWindow<T> : UIHudWindow where T : UIHudWindow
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
			s_instance = this as T;
			base.OnyxAwake();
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
