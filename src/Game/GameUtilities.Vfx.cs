using UnityEngine;

namespace Game
{
	public partial class GameUtilities
	{
		/// <summary>
		/// The shader keyword that makes a particle material fade out with the effect.
		/// </summary>
		public const string VFXFadeKeyword = "_VFX_FADE";

		/// <summary>
		/// Turns on fading for the materials of every particle system under the object, so the
		/// effect fades out instead of vanishing when it ends.
		/// </summary>
		public static void SetVFXFadeOnChildParticleSystemMaterials(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			ParticleSystem[] systems = obj.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; i++)
			{
				Renderer renderer = systems[i].GetComponent<Renderer>();
				if (renderer == null)
				{
					continue;
				}
				Material[] materials = renderer.materials;
				for (int j = 0; j < materials.Length; j++)
				{
					if (materials[j] != null)
					{
						materials[j].EnableKeyword(VFXFadeKeyword);
					}
				}
			}
		}
	}
}
