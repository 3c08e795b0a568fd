using System.IO;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Boots a fresh scene through the start (host/), as the program does, for a test.
	/// </summary>
	public static class TestScene
	{
		public static Host.Start.Report Boot()
		{
			EngineHost.Reset();
			return Host.Start.Boot(TextWriter.Null);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineHost.Step();
			}
		}

		/// <summary>
		/// Deletes the saved custom AI behaviours and loads the behaviours again: only the presets remain.
		/// </summary>
		public static void ReloadPresetAIBehaviors()
		{
			if (Directory.Exists(CustomAIBehaviorManager.AISaveFolder))
			{
				Directory.Delete(CustomAIBehaviorManager.AISaveFolder, true);
			}
			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
		}
	}
}
