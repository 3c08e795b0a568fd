using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A window of the game's HUD. ShowWindow and HideWindow open and close it through the
	/// UIWindowManager; subclasses fill it in Show and clean up in Hide. While it is shown, the
	/// window's content object (Window) is active. A window can be suspended, hidden for a while
	/// without being closed, while another window is in front.
	/// </summary>
	public class UIHudWindow : OnyxBehavior
	{
		[Tooltip("The content of the window: active while the window is shown.")]
		public GameObject Window;

		[Tooltip("The window type that buttons and scripts ask the window manager for.")]
		public Game.GameData.WindowType WindowType;

		private bool m_visible;
		private bool m_suspended;

		/// <summary>
		/// True while the window is open, suspended or not.
		/// </summary>
		public bool Visible
		{
			get { return m_visible; }
		}

		/// <summary>
		/// True while the window is open and not suspended, so it is on screen.
		/// </summary>
		public bool IsVisible
		{
			get { return m_visible && !m_suspended; }
		}

		public bool IsSuspended
		{
			get { return m_suspended; }
		}

		/// <summary>
		/// The window's place when cycling through the HUD windows.
		/// </summary>
		public virtual int CyclePosition
		{
			get { return 0; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			UIWindowManager.RegisterWindow(this);
			SetContentActive(false);
		}

		protected override void OnyxDestroy()
		{
			UIWindowManager.UnregisterWindow(this);
			base.OnyxDestroy();
		}

		public bool WindowActive()
		{
			return m_visible;
		}

		/// <summary>
		/// Opens the window if it may be shown. Returns whether it is open.
		/// </summary>
		public bool ShowWindow()
		{
			if (m_visible)
			{
				return true;
			}
			if (!CanShow())
			{
				return false;
			}
			m_visible = true;
			m_suspended = false;
			SetContentActive(true);
			UIWindowManager.WindowShown(this);
			Show();
			return true;
		}

		/// <summary>
		/// Opens the window on a script's request; with suspendOthers the other open windows are
		/// suspended until this one closes.
		/// </summary>
		public bool ShowWindowScripted(bool suspendOthers = false)
		{
			if (suspendOthers && UIWindowManager.Instance != null)
			{
				UIWindowManager.Instance.SuspendFor(this);
			}
			return ShowWindow();
		}

		/// <summary>
		/// Closes the window. Hide may refuse, unless forced. Returns whether it is closed.
		/// </summary>
		public bool HideWindow(bool forced = false)
		{
			if (!m_visible)
			{
				return true;
			}
			if (!Hide(forced) && !forced)
			{
				return false;
			}
			m_visible = false;
			m_suspended = false;
			SetContentActive(false);
			UIWindowManager.WindowHidden(this);
			return true;
		}

		public void Toggle()
		{
			if (m_visible)
			{
				HideWindow();
			}
			else
			{
				ShowWindow();
			}
		}

		/// <summary>
		/// Whether the window may open now.
		/// </summary>
		public virtual bool CanShow()
		{
			return true;
		}

		/// <summary>
		/// Called by the window manager each frame while this is the front window.
		/// </summary>
		public virtual void HandleInput()
		{
		}

		/// <summary>
		/// Called after the window opened.
		/// </summary>
		protected virtual void Show()
		{
		}

		/// <summary>
		/// Called when the window is asked to close; returning false keeps it open unless forced.
		/// </summary>
		protected virtual bool Hide(bool forced)
		{
			return true;
		}

		/// <summary>
		/// Called when the window comes back after source, which suspended it, has closed.
		/// </summary>
		protected virtual void Unsuspended(UIHudWindow source)
		{
		}

		internal void Suspend()
		{
			m_suspended = true;
			SetContentActive(false);
		}

		internal void Unsuspend(UIHudWindow source)
		{
			if (!m_suspended)
			{
				return;
			}
			m_suspended = false;
			SetContentActive(m_visible);
			Unsuspended(source);
		}

		private void SetContentActive(bool active)
		{
			if (Window != null)
			{
				Window.SetActive(active);
			}
		}
	}
}
