// The core part's scene objects.
using System.IO;
using Game;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static partial void BuildCore(Report report, TextWriter log)
		{
			CreateManager<GameState>("GameState");
		}
	}
}
