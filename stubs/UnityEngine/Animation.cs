// Stand-in for the Unity engine: Animator, animation curves and gradients (curves and gradients evaluate; no skeletal animation runs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Animator only records float and trigger parameters under hashed names and never plays a
	/// state, while AnimationCurve and Gradient evaluate their keys, clamping to the first or last
	/// key outside their range.
	/// </summary>
	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}

	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}

	public class Avatar : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();

		public Avatar avatar { get; set; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimatorCullingMode cullingMode { get; set; }

		public AnimatorUpdateMode updateMode { get; set; }

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			return Shader.PropertyToID(name);
		}

		public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
		public float GetFloat(string name) { return m_parameters.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f; }
		public void SetTrigger(string name) { m_parameters[StringToHash(name)] = true; }

		/// <summary>
		/// Does nothing, unlike Unity, where it advances the animator by deltaTime, so no state,
		/// parameter or transform changes here.
		/// </summary>
		public void Update(float deltaTime)
		{
		}
	}

	// What an animation event hands to the method it names.
	public sealed class AnimationEvent
	{
		public string stringParameter { get; set; }

		public int intParameter { get; set; }

		public float time { get; set; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}
	}

	// Evaluates as the engine: a cubic Hermite between keys, clamped outside them.
	[Serializable]
	public class AnimationCurve
	{
		private Keyframe[] m_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys = keys ?? new Keyframe[0];
			Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_keys.Clone(); }
			set { m_keys = value ?? new Keyframe[0]; }
		}

		public int length
		{
			get { return m_keys.Length; }
		}

		public float Evaluate(float time)
		{
			if (m_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			Keyframe last = m_keys[m_keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			for (int i = 0; i < m_keys.Length - 1; i++)
			{
				Keyframe a = m_keys[i];
				Keyframe b = m_keys[i + 1];
				if (time <= b.time)
				{
					float dt = b.time - a.time;
					if (dt <= 0f)
					{
						return b.value;
					}
					float t = (time - a.time) / dt;
					float t2 = t * t;
					float t3 = t2 * t;
					float h00 = 2f * t3 - 3f * t2 + 1f;
					float h10 = t3 - 2f * t2 + t;
					float h01 = -2f * t3 + 3f * t2;
					float h11 = t3 - t2;
					return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
				}
			}
			return last.value;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	// Blends its keys linearly, as the engine.
	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

		public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (colorKeys.Length > 0)
			{
				c = colorKeys[colorKeys.Length - 1].color;
				if (time <= colorKeys[0].time)
				{
					c = colorKeys[0].color;
				}
				else
				{
					for (int i = 0; i < colorKeys.Length - 1; i++)
					{
						if (time <= colorKeys[i + 1].time)
						{
							float span = colorKeys[i + 1].time - colorKeys[i].time;
							c = Color.Lerp(colorKeys[i].color, colorKeys[i + 1].color, span > 0f ? (time - colorKeys[i].time) / span : 1f);
							break;
						}
					}
				}
			}
			float a = 1f;
			if (alphaKeys.Length > 0)
			{
				a = alphaKeys[alphaKeys.Length - 1].alpha;
				if (time <= alphaKeys[0].time)
				{
					a = alphaKeys[0].alpha;
				}
				else
				{
					for (int i = 0; i < alphaKeys.Length - 1; i++)
					{
						if (time <= alphaKeys[i + 1].time)
						{
							float span = alphaKeys[i + 1].time - alphaKeys[i].time;
							a = Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[i + 1].alpha, span > 0f ? (time - alphaKeys[i].time) / span : 1f);
							break;
						}
					}
				}
			}
			c.a = a;
			return c;
		}
	}
}
