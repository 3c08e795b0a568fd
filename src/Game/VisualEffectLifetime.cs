using UnityEngine;

namespace Game
{
	/// <summary>
	/// Removes a one-shot visual effect once none of its particle systems has particles left.
	/// </summary>
	public class VisualEffectLifetime : MonoBehaviour
	{
		private void LateUpdate()
		{
			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particleSystems.Length; ++i)
			{
				if (particleSystems[i].IsAlive(true))
				{
					return;
				}
			}
			Destroy(gameObject);
		}
	}
}
