// Stand-in for the Unity engine: ParticleSystem (a holder of its settings; no particles are simulated).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private MinMaxGradient m_startColor = new MinMaxGradient(Color.white);
		private MinMaxCurve m_rateOverTime = new MinMaxCurve(10f);
		private bool m_emissionEnabled = true;
		private bool m_playing = true;

		[Serializable]
		public struct MinMaxGradient
		{
			public Color color { get; set; }

			public Gradient gradient { get; set; }

			public MinMaxGradient(Color color)
			{
				this.color = color;
				gradient = null;
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public float constantMax { get; set; }

			public MinMaxCurve(float constant)
			{
				constantMax = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		// As the engine: a module is a view of its system, so setting on a copy changes the system.
		public struct MainModule
		{
			private readonly ParticleSystem m_system;

			internal MainModule(ParticleSystem system)
			{
				m_system = system;
			}

			public MinMaxGradient startColor
			{
				get { return m_system.m_startColor; }
				set { m_system.m_startColor = value; }
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_system;

			internal EmissionModule(ParticleSystem system)
			{
				m_system = system;
			}

			public bool enabled
			{
				get { return m_system.m_emissionEnabled; }
				set { m_system.m_emissionEnabled = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get { return m_system.m_rateOverTime; }
				set { m_system.m_rateOverTime = value; }
			}
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public int particleCount
		{
			// This stub always returns 0, as no particles exist. The engine returns the number of
			// live particles.
			get { return 0; }
		}

		public bool isEmitting
		{
			get { return m_playing && m_emissionEnabled; }
		}

		public bool IsAlive()
		{
			return m_playing;
		}

		/// <summary>
		/// Here withChildren is ignored and only the playing flag counts. The engine also checks
		/// child systems and any particles still alive.
		/// </summary>
		public bool IsAlive(bool withChildren)
		{
			return m_playing;
		}

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}

		public void Clear()
		{
		}
	}
}
