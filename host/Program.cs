// The start: does the engine's part and no more. It sets the engine stand-in playing, creates the objects that
// the game's first scene would hold, lets the program's own code load its data, runs the frame loop for a
// number of frames (the first argument, 120 when none), prints what ran, and ends.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = 120;
			if (args.Length > 0 && !int.TryParse(args[0], out frames))
			{
				Console.Error.WriteLine("usage: Host [frames]");
				return 2;
			}
			Start.Run(frames, Console.Out);
			return 0;
		}
	}
}
