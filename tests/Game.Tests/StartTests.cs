using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartLoadsDataAndRunsFrames()
		{
			EngineHost.Reset();
			Host.Start.Report report = Host.Start.Run(10, System.IO.TextWriter.Null);
			Assert.Equal(10, report.Frames);
			Assert.True(report.GameDataObjects > 0);
			Assert.NotNull(report.Player);
		}
	}
}
