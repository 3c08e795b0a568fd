using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The root of the in-game UI: its camera, its NGUI root, and whether the cursor is over the
	/// UI (so clicks there do not reach the world).
	/// </summary>
	public class InGameUIManager : SingletonBehavior<InGameUIManager>
	{
		[Tooltip("The camera that draws the UI; the NGUI event camera when unset.")]
		public Camera UICamera;

		[Tooltip("The NGUI root of the UI; looked up below this object when unset.")]
		public UIRoot UIRoot;

		private static bool s_mouseOverUI;

		public static Camera NGUICamera
		{
			get
			{
				InGameUIManager instance = Instance;
				if (instance != null && instance.UICamera != null)
				{
					return instance.UICamera;
				}
				return global::UICamera.currentCamera;
			}
		}

		public static UIRoot Root
		{
			get
			{
				InGameUIManager instance = Instance;
				if (instance == null)
				{
					return null;
				}
				if (instance.UIRoot == null)
				{
					instance.UIRoot = instance.GetComponentInChildren<UIRoot>();
				}
				return instance.UIRoot;
			}
		}

		/// <summary>
		/// True while the cursor rests on a UI element, as the UI's hover handling last reported.
		/// </summary>
		public static bool MouseOverUI
		{
			get { return s_mouseOverUI; }
			set { s_mouseOverUI = value; }
		}
	}
}
