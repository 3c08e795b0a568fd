// The start's scene: the objects that the game's first scene would hold, created as the engine would load them.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Start
	{
		/// <summary>What one run of the start did.</summary>
		public class Report
		{
			public int Frames;
			public float Time;
		}

		public static Report Run(int frames, TextWriter log)
		{
			EngineHost.Play();
			log.WriteLine("data: " + Application.dataPath);
			Scene();
			for (int i = 0; i < frames; i++)
			{
				EngineHost.Step();
			}
			Report report = new Report { Frames = UnityEngine.Time.frameCount, Time = UnityEngine.Time.time };
			log.WriteLine("ran " + report.Frames + " frames, " + report.Time.ToString("F2") + " s of game time");
			return report;
		}

		// The first scene's objects.
		private static void Scene()
		{
		}
	}
}
