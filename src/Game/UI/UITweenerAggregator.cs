using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Plays all the tweens on its object and below it as one: forward or in reverse together, and
	/// reports through OnAllFinished once every one of them has finished that play.
	/// </summary>
	public class UITweenerAggregator : MonoBehaviour
	{
		public delegate void AllFinished(UITweenerAggregator sender);

		/// <summary>
		/// Called when every tween has finished the latest play.
		/// </summary>
		public AllFinished OnAllFinished;

		[Tooltip("Include the tweens on child objects.")]
		public bool IncludeChildren = true;

		private UITweener[] m_tweens;

		private readonly HashSet<UITweener> m_running = new HashSet<UITweener>();

		private bool m_forward = true;

		/// <summary>
		/// The direction of the latest play.
		/// </summary>
		public bool forward
		{
			get { return m_forward; }
		}

		/// <summary>
		/// How far the tweens are in, the furthest one's factor (0 when all are at their start).
		/// </summary>
		public float tweenFactor
		{
			get
			{
				float factor = 0f;
				UITweener[] tweens = Tweens;
				for (int i = 0; i < tweens.Length; i++)
				{
					factor = Mathf.Max(factor, tweens[i].tweenFactor);
				}
				return factor;
			}
		}

		public UITweener[] Tweens
		{
			get
			{
				if (m_tweens == null)
				{
					m_tweens = IncludeChildren ? GetComponentsInChildren<UITweener>(true) : GetComponents<UITweener>();
					for (int i = 0; i < m_tweens.Length; i++)
					{
						m_tweens[i].onFinished += OnTweenFinished;
					}
				}
				return m_tweens;
			}
		}

		public void Play(bool forward)
		{
			m_forward = forward;
			UITweener[] tweens = Tweens;
			m_running.Clear();
			for (int i = 0; i < tweens.Length; i++)
			{
				m_running.Add(tweens[i]);
			}
			for (int i = 0; i < tweens.Length; i++)
			{
				tweens[i].Play(forward);
			}
			if (tweens.Length == 0 && OnAllFinished != null)
			{
				OnAllFinished(this);
			}
		}

		public void SetStyle(UITweener.Style style)
		{
			UITweener[] tweens = Tweens;
			for (int i = 0; i < tweens.Length; i++)
			{
				tweens[i].style = style;
			}
		}

		private void OnTweenFinished(UITweener tween)
		{
			if (m_running.Remove(tween) && m_running.Count == 0 && OnAllFinished != null)
			{
				OnAllFinished(this);
			}
		}
	}
}
