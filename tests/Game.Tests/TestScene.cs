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
	}
}
