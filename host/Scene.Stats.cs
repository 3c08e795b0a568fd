// The characters-and-status-effects part's scene objects.
using System.IO;
using Game;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static partial void AddComponentsStats(GameObject character, bool isPlayer)
		{
			character.AddComponent<Health>();
			character.AddComponent<StatusEffectManager>();
		}
	}
}
