using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps track of the HUD windows: which are open, which one is in front (it gets the input),
	/// which are suspended behind another, and finds the selectors that UI widgets listen to.
	/// </summary>
	public class UIWindowManager : SingletonBehavior<UIWindowManager>
	{
		/// <summary>
		/// Every window that woke, open or not; windows register themselves.
		/// </summary>
		private static readonly List<UIHudWindow> s_windows = new List<UIHudWindow>();

		/// <summary>
		/// The open windows in the order they were opened; the last one is in front.
		/// </summary>
		private static readonly List<UIHudWindow> s_openWindows = new List<UIHudWindow>();

		/// <summary>
		/// For each window that suspended others, the windows it suspended.
		/// </summary>
		private readonly Dictionary<UIHudWindow, List<UIHudWindow>> m_suspended = new Dictionary<UIHudWindow, List<UIHudWindow>>();

		/// <summary>
		/// True when the mouse may act on the game world: no modal message box is open.
		/// </summary>
		public static bool MouseInputAvailable
		{
			get
			{
				for (int i = 0; i < s_openWindows.Count; i++)
				{
					if (s_openWindows[i] is UIMessageBox)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// The window in front, or null when none is open.
		/// </summary>
		public UIHudWindow FrontWindow
		{
			get { return s_openWindows.Count > 0 ? s_openWindows[s_openWindows.Count - 1] : null; }
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			UIHudWindow front = FrontWindow;
			if (front != null && !front.IsSuspended)
			{
				front.HandleInput();
			}
		}

		internal static void RegisterWindow(UIHudWindow window)
		{
			if (!s_windows.Contains(window))
			{
				s_windows.Add(window);
			}
		}

		internal static void UnregisterWindow(UIHudWindow window)
		{
			s_windows.Remove(window);
			s_openWindows.Remove(window);
			if (Instance != null)
			{
				Instance.WindowDestroyed(window);
			}
		}

		internal static void WindowShown(UIHudWindow window)
		{
			s_openWindows.Remove(window);
			s_openWindows.Add(window);
		}

		/// <summary>
		/// A closed window brings back the windows it suspended.
		/// </summary>
		internal static void WindowHidden(UIHudWindow window)
		{
			s_openWindows.Remove(window);
			if (Instance != null)
			{
				Instance.Unsuspend(window);
			}
		}

		/// <summary>
		/// Forgets a window that is being destroyed; the windows it suspended come back.
		/// </summary>
		public void WindowDestroyed(UIHudWindow window)
		{
			s_openWindows.Remove(window);
			s_windows.Remove(window);
			Unsuspend(window);
		}

		/// <summary>
		/// Suspends every other open window until window closes.
		/// </summary>
		public void SuspendFor(UIHudWindow window)
		{
			List<UIHudWindow> suspended;
			if (!m_suspended.TryGetValue(window, out suspended))
			{
				suspended = new List<UIHudWindow>();
				m_suspended[window] = suspended;
			}
			for (int i = 0; i < s_openWindows.Count; i++)
			{
				UIHudWindow other = s_openWindows[i];
				if (other != window && !other.IsSuspended)
				{
					other.Suspend();
					suspended.Add(other);
				}
			}
		}

		private void Unsuspend(UIHudWindow source)
		{
			List<UIHudWindow> suspended;
			if (m_suspended.TryGetValue(source, out suspended))
			{
				m_suspended.Remove(source);
				for (int i = 0; i < suspended.Count; i++)
				{
					if (suspended[i] != null)
					{
						suspended[i].Unsuspend(source);
					}
				}
			}
		}

		public bool AnyWindowShowing()
		{
			return s_openWindows.Count > 0;
		}

		/// <summary>
		/// Whether a window of the given type is open.
		/// </summary>
		public bool IsWindowActive(Type windowType)
		{
			for (int i = 0; i < s_openWindows.Count; i++)
			{
				if (windowType.IsInstanceOfType(s_openWindows[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The window set up as the given window type, or null when the UI has none.
		/// </summary>
		public UIHudWindow GetWindowByType(Game.GameData.WindowType windowType)
		{
			for (int i = 0; i < s_windows.Count; i++)
			{
				if (s_windows[i] != null && s_windows[i].WindowType == windowType)
				{
					return s_windows[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Opens a message box with the given buttons, title and text. The caller subscribes to its
		/// OnDialogEnd to get the answer.
		/// </summary>
		public static UIMessageBox ShowMessageBox(UIMessageBox.ButtonStyle style, string title, string text)
		{
			UIMessageBox messageBox = null;
			for (int i = 0; i < s_windows.Count; i++)
			{
				UIMessageBox candidate = s_windows[i] as UIMessageBox;
				if (candidate != null && !candidate.Visible)
				{
					messageBox = candidate;
					break;
				}
			}
			if (messageBox == null)
			{
				GameObject go = new GameObject("UIMessageBox");
				if (Instance != null)
				{
					go.transform.SetParent(Instance.transform, false);
				}
				messageBox = go.AddComponent<UIMessageBox>();
			}
			messageBox.SetData(style, title, text);
			messageBox.ShowWindow();
			return messageBox;
		}

		/// <summary>
		/// The nearest component above transform (its own object excluded) that selects objects of
		/// type T, or null.
		/// </summary>
		public static ISelectAnObject<T> FindParentISelectAnObject<T>(Transform transform)
		{
			Transform current = transform != null ? transform.parent : null;
			while (current != null)
			{
				ISelectAnObject<T> selector = current.GetComponent<ISelectAnObject<T>>();
				if (selector != null)
				{
					return selector;
				}
				current = current.parent;
			}
			return null;
		}
	}
}
