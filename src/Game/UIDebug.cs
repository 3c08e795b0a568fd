using System.Collections.Generic;
using Game.UI;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// On-screen debug output: named text blocks (set, moved and removed by the systems that show
	/// debug info) and warnings shown for a time, each also written to the log. A warning logged
	/// with LogOnceOnlyWarning is shown the first time only.
	/// </summary>
	public class UIDebug : MonoBehaviour
	{
		public enum Department
		{
			None,
			Programming,
			Design,
			Art,
			Animation,
			Audio
		}

		public class DebugText
		{
			public string Text;
			public Color Color;
			public float X;
			public float Y;
			public IUIWidgetPivot Pivot;
		}

		public class ScreenWarning
		{
			public string Message;
			public Department Department;
			public float ExpireTime;
		}

		private static UIDebug s_instance = null;
		private static HashSet<string> s_loggedOnceWarnings = new HashSet<string>();
		private static List<ScreenWarning> s_screenWarnings = new List<ScreenWarning>();

		private Dictionary<string, DebugText> m_texts = new Dictionary<string, DebugText>();

		/// <summary>
		/// The UIDebug of the scene, created on its own object when none exists.
		/// </summary>
		public static UIDebug Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = Object.FindObjectOfType<UIDebug>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIDebug").AddComponent<UIDebug>();
					}
				}
				return s_instance;
			}
		}

		private void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
			}
		}

		private void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
		}

		private void Update()
		{
			s_screenWarnings.RemoveAll(warning => warning.ExpireTime <= Time.realtimeSinceStartup);
		}

		public void SetText(string tag, string text, Color color)
		{
			DebugText debugText;
			if (!m_texts.TryGetValue(tag, out debugText))
			{
				debugText = new DebugText();
				m_texts.Add(tag, debugText);
			}
			debugText.Text = text;
			debugText.Color = color;
		}

		/// <summary>
		/// Places a text block; x and y are fractions of the screen size.
		/// </summary>
		public void SetTextPosition(string tag, float x, float y, IUIWidgetPivot pivot)
		{
			DebugText debugText;
			if (m_texts.TryGetValue(tag, out debugText))
			{
				debugText.X = x;
				debugText.Y = y;
				debugText.Pivot = pivot;
			}
		}

		public void RemoveText(string tag)
		{
			m_texts.Remove(tag);
		}

		/// <summary>
		/// Logs the warning and shows it on screen for the given number of seconds.
		/// </summary>
		public static void LogOnScreenWarning(string message, Department department = Department.None, float duration = 5f)
		{
			Debug.LogWarning("[" + department + "] " + message);
			ScreenWarning warning = new ScreenWarning();
			warning.Message = message;
			warning.Department = department;
			warning.ExpireTime = Time.realtimeSinceStartup + duration;
			s_screenWarnings.Add(warning);
		}

		public static void LogOnceOnlyWarning(string message, Department department = Department.None, float duration = 5f)
		{
			if (s_loggedOnceWarnings.Add(message))
			{
				LogOnScreenWarning(message, department, duration);
			}
		}
	}
}
