using System.Collections.Generic;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The short texts that pop up over characters in the world (a notice, an effect starting or
	/// ending, a number) and float up while they fade out. Each text is a clone of a template
	/// label, kept over its character by a world anchor and reused once it has faded.
	/// </summary>
	public class UIPopcornTextManager : SingletonBehavior<UIPopcornTextManager>
	{
		private class PopcornText
		{
			public TextMeshPro Label;
			public UIAnchorToWorld Anchor;
			public GameObject Target;
			public float Age;
			public float Duration;
		}

		[Tooltip("The label cloned for each text; it stays hidden itself.")]
		public TextMeshPro Template;

		public float DefaultDuration = 2f;

		[Tooltip("Screen pixels a text rises over its life.")]
		public float RiseDistance = 40f;

		public Color NoticeColor = Color.white;

		public Color EffectBeginColor = Color.yellow;

		public Color EffectEndColor = Color.gray;

		public Color CounterColor = Color.cyan;

		public Color NumberColor = Color.red;

		private readonly List<PopcornText> m_active = new List<PopcornText>();

		private readonly Stack<PopcornText> m_free = new Stack<PopcornText>();

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (Template != null)
			{
				Template.gameObject.SetActive(false);
			}
		}

		public static void ShowNotice(string text, GameObject target)
		{
			ShowNotice(text, target, -1f);
		}

		/// <summary>
		/// Shows a notice over the target for the duration (the default one when not positive).
		/// </summary>
		public static void ShowNotice(string text, GameObject target, float duration)
		{
			if (Instance != null)
			{
				Instance.Show(text, target, Instance.NoticeColor, duration);
			}
		}

		public static void ShowEffectBeginText(string effectName, GameObject target)
		{
			if (Instance != null)
			{
				Instance.Show(effectName, target, Instance.EffectBeginColor, -1f);
			}
		}

		/// <summary>
		/// Shows that an effect ended on the target, in the counter colour when it was countered.
		/// </summary>
		public static void ShowEffectEndText(string effectName, bool isCounter, GameObject target)
		{
			if (Instance != null)
			{
				Instance.Show(effectName, target, isCounter ? Instance.CounterColor : Instance.EffectEndColor, -1f);
			}
		}

		/// <summary>
		/// Shows a number over the target, rounded to a whole one.
		/// </summary>
		public static void ShowNumber(float value, GameObject target)
		{
			if (Instance != null)
			{
				Instance.Show(Mathf.RoundToInt(value).ToString(), target, Instance.NumberColor, -1f);
			}
		}

		private void Show(string text, GameObject target, Color color, float duration)
		{
			if (string.IsNullOrEmpty(text) || target == null || Template == null)
			{
				return;
			}
			PopcornText popcorn = (m_free.Count > 0) ? m_free.Pop() : CreateText();
			popcorn.Target = target;
			popcorn.Age = 0f;
			popcorn.Duration = (duration > 0f) ? duration : DefaultDuration;
			popcorn.Label.text = text;
			popcorn.Label.color = color;
			popcorn.Anchor.AnchorTransform = target.transform;
			popcorn.Anchor.ScreenOffset = Vector2.zero;
			popcorn.Label.gameObject.SetActive(true);
			popcorn.Anchor.UpdatePosition();
			m_active.Add(popcorn);
		}

		private PopcornText CreateText()
		{
			GameObject clone = Object.Instantiate(Template.gameObject, Template.transform.parent);
			PopcornText popcorn = new PopcornText();
			popcorn.Label = clone.GetComponent<TextMeshPro>();
			popcorn.Anchor = ResourceManager.GetOrAddComponent<UIAnchorToWorld>(clone);
			return popcorn;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			for (int i = m_active.Count - 1; i >= 0; i--)
			{
				PopcornText popcorn = m_active[i];
				popcorn.Age += Time.unscaledDeltaTime;
				float t = Mathf.Clamp01(popcorn.Age / popcorn.Duration);
				if (t >= 1f || popcorn.Target == null)
				{
					popcorn.Label.gameObject.SetActive(false);
					popcorn.Anchor.AnchorTransform = null;
					popcorn.Target = null;
					m_active.RemoveAt(i);
					m_free.Push(popcorn);
					continue;
				}
				popcorn.Anchor.ScreenOffset = new Vector2(0f, RiseDistance * t);
				popcorn.Label.alpha = 1f - t;
			}
		}
	}
}
