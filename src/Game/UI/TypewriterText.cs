using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Reveals the text of its label a few characters at a time. Each animation reveals a span of
	/// characters, starting after its delay (counted from the last reset); the label shows
	/// everything up to the furthest revealed character.
	/// </summary>
	[RequireComponent(typeof(TMP_Text))]
	public class TypewriterText : MonoBehaviour
	{
		/// <summary>
		/// One span of characters being revealed.
		/// </summary>
		public class Animation
		{
			public int FirstCharacter;
			public int CharacterCount;
			public float Delay;
			public bool Started;

			/// <summary>
			/// Fired when the span starts to appear.
			/// </summary>
			public event Action OnAnimationStart;

			internal void Start()
			{
				Started = true;
				if (OnAnimationStart != null)
				{
					OnAnimationStart();
				}
			}
		}

		[Tooltip("Characters revealed per second.")]
		public float CharactersPerSecond = 60f;

		/// <summary>
		/// Multiplies the reveal speed (e.g. 2 to hurry the text).
		/// </summary>
		public float SpeedFactor = 1f;

		private readonly List<Animation> m_animations = new List<Animation>();
		private float m_time;
		private TMP_Text m_label;

		/// <summary>
		/// Every span has been revealed.
		/// </summary>
		public bool IsDone
		{
			get
			{
				for (int i = 0; i < m_animations.Count; i++)
				{
					if (!m_animations[i].Started || m_time < EndTime(m_animations[i]))
					{
						return false;
					}
				}
				return true;
			}
		}

		private TMP_Text Label
		{
			get
			{
				if (m_label == null)
				{
					m_label = GetComponent<TMP_Text>();
				}
				return m_label;
			}
		}

		/// <summary>
		/// Drops every animation and hides the text, to be revealed again from the start.
		/// </summary>
		public void ResetAnimation()
		{
			m_animations.Clear();
			m_time = 0f;
			if (Label != null)
			{
				Label.maxVisibleCharacters = 0;
			}
		}

		public Animation StartAnimation(int firstCharacter, int characterCount, float delay)
		{
			Animation animation = new Animation();
			animation.FirstCharacter = firstCharacter;
			animation.CharacterCount = characterCount;
			animation.Delay = delay;
			m_animations.Add(animation);
			return animation;
		}

		/// <summary>
		/// An animation that reveals nothing, only to fire its start after the delay.
		/// </summary>
		public Animation StartDummyAnimation(float delay)
		{
			return StartAnimation(0, 0, delay);
		}

		void Update()
		{
			if (m_animations.Count == 0)
			{
				return;
			}
			m_time += Time.unscaledDeltaTime * SpeedFactor;

			int visible = 0;
			for (int i = 0; i < m_animations.Count; i++)
			{
				Animation animation = m_animations[i];
				if (m_time < animation.Delay)
				{
					continue;
				}
				if (!animation.Started)
				{
					animation.Start();
				}
				int revealed = Mathf.Min(animation.CharacterCount, Mathf.FloorToInt((m_time - animation.Delay) * CharactersPerSecond));
				if (animation.CharacterCount > 0)
				{
					visible = Mathf.Max(visible, animation.FirstCharacter + revealed);
				}
			}
			if (Label != null)
			{
				Label.maxVisibleCharacters = visible;
			}
		}

		private float EndTime(Animation animation)
		{
			return animation.Delay + (CharactersPerSecond > 0f ? animation.CharacterCount / CharactersPerSecond : 0f);
		}
	}
}
