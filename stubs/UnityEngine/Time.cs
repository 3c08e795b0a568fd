// Stand-in for the Unity engine: Time (advanced by EngineHost.Step).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		private static readonly Stopwatch s_clock = Stopwatch.StartNew();
		private static float s_levelLoadTime;

		public static float time { get; private set; }
		/// <summary>
		/// Read during a fixed step, time and deltaTime here keep their frame values, while Unity
		/// returns fixedTime and fixedDeltaTime inside FixedUpdate.
		/// </summary>
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float fixedTime { get; private set; }

		public static float timeSinceLevelLoad
		{
			get { return time - s_levelLoadTime; }
		}

		// Wall-clock time, but never behind the frames run: a host stepping frames faster than real time still sees time pass.
		public static float realtimeSinceStartup
		{
			get { return Mathf.Max((float)s_clock.Elapsed.TotalSeconds, unscaledTime); }
		}

		internal static void Advance(float unscaledDelta)
		{
			unscaledDeltaTime = unscaledDelta;
			unscaledTime += unscaledDelta;
			deltaTime = Mathf.Min(unscaledDelta, maximumDeltaTime) * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void AdvanceFixed()
		{
			fixedTime += fixedDeltaTime;
		}

		internal static void MarkLevelLoaded()
		{
			s_levelLoadTime = time;
		}

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			fixedTime = 0f;
			timeScale = 1f;
			s_levelLoadTime = 0f;
			s_clock.Restart();
		}
	}
}
