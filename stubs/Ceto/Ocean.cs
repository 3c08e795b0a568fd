// Stand-in for the Ceto ocean: Ocean, the scene's ocean. Here it is a flat plane at its level, so a
// wave query anywhere answers the level. It keeps the buoyant structures registered on it (their
// class lives in the game, so they are held as behaviours).

using System.Collections.Generic;
using UnityEngine;

namespace Ceto
{
	public class Ocean : MonoBehaviour
	{
		/// <summary>
		/// The ocean of the scene, or null when there is none.
		/// </summary>
		public static Ocean Instance { get; private set; }

		static readonly List<MonoBehaviour> s_buoyantStructures = new List<MonoBehaviour>();

		/// <summary>
		/// Height of the sea surface.
		/// </summary>
		public float level = 0f;

		public float foamFadePerSecond = 1f;
		public float edgeFoamAttenuation = 1f;
		public int numFoamBlurPasses = 4;
		public float foamBlurAmount = 1f;

		void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
			else
			{
				Debug.LogError("Only one ocean may be in the scene.");
			}
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Height of the sea surface at the world position (x, z).
		/// </summary>
		public float QueryWaves(float x, float z)
		{
			return level;
		}

		public static void RegisterBuoyantStructure(MonoBehaviour structure)
		{
			if (!s_buoyantStructures.Contains(structure))
			{
				s_buoyantStructures.Add(structure);
			}
		}

		public static void UnregisterBuoyantStructure(MonoBehaviour structure)
		{
			s_buoyantStructures.Remove(structure);
		}
	}
}
