using Game.GameData;
using UnityEngine;

namespace Game
{
	public partial class GameUtilities
	{
		/// <summary>
		/// Spawns the effect prefab as a child of parent (at its position). A one-shot effect
		/// removes itself when its particles are done; a looping one stays until
		/// EndVisualEffect. Returns the spawned effect, or null without a prefab.
		/// </summary>
		public static GameObject LaunchEffect(GameObject prefab, float scale, Transform parent, object source = null, bool loop = false)
		{
			if (prefab == null || parent == null)
			{
				return null;
			}
			GameObject effect = Object.Instantiate(prefab, parent.position, parent.rotation, parent);
			return SetUpEffect(effect, scale, loop);
		}

		/// <summary>
		/// Spawns the effect prefab at the position, in no parent.
		/// </summary>
		public static GameObject LaunchEffect(GameObject prefab, float scale, Vector3 position, object source = null, bool loop = false)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject effect = Object.Instantiate(prefab, position, Quaternion.identity);
			return SetUpEffect(effect, scale, loop);
		}

		/// <summary>
		/// Spawns a one-shot effect at the position and rotation, under parent when one is given.
		/// </summary>
		public static GameObject LaunchEffect(GameObject prefab, Vector3 position, Quaternion rotation, float scale, Transform parent)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject effect = (parent != null) ? Object.Instantiate(prefab, position, rotation, parent) : Object.Instantiate(prefab, position, rotation);
			return SetUpEffect(effect, scale, false);
		}

		private static GameObject SetUpEffect(GameObject effect, float scale, bool loop)
		{
			effect.transform.localScale = effect.transform.localScale * scale;
			if (!loop)
			{
				effect.AddComponent<VisualEffectLifetime>();
			}
			return effect;
		}

		/// <summary>
		/// Fires the named effect from the effects folder at the position.
		/// </summary>
		public static GameObject FireVisualEffect(string visualEffect, EffectAttachType attachPoint, EffectAttachMode attachMode, object source, Vector3 position, float scale)
		{
			return FireVisualEffect(visualEffect, attachPoint, attachMode, source, position, scale, Quaternion.identity, null, null);
		}

		/// <summary>
		/// Fires the named effect. In Attach mode it follows the primary object (attached at the
		/// object's root, the character skeletons having no separate attach bones here); in
		/// Position mode, or without a primary object, it stays at the position. A ground effect
		/// sits at the primary object's feet.
		/// </summary>
		public static GameObject FireVisualEffect(string visualEffect, EffectAttachType attachPoint, EffectAttachMode attachMode, object source, Vector3 position, float scale, Quaternion rotation, GameObject primaryObject, GameObject secondaryObject, EffectMeshType meshType = EffectMeshType.None, bool loop = false)
		{
			GameObject prefab = ResourceManager.GetEffectsPrefab(visualEffect, source as Onyx.GameDataObject);
			if (prefab == null)
			{
				return null;
			}
			if (primaryObject != null && attachPoint == EffectAttachType.Ground)
			{
				position = primaryObject.transform.position;
			}
			if (attachMode == EffectAttachMode.Attach && primaryObject != null)
			{
				GameObject attached = Object.Instantiate(prefab, position, rotation, primaryObject.transform);
				return SetUpEffect(attached, scale, loop);
			}
			GameObject effect = Object.Instantiate(prefab, position, rotation);
			return SetUpEffect(effect, scale, loop);
		}

		/// <summary>
		/// Fires the named effect so that it keeps playing until EndVisualEffect.
		/// </summary>
		public static GameObject FireLoopingEffect(string visualEffect, EffectAttachType attachPoint, EffectAttachMode attachMode, object source, Vector3 position, float scale, Quaternion rotation, GameObject primaryObject, GameObject secondaryObject, EffectMeshType meshType = EffectMeshType.None)
		{
			return FireVisualEffect(visualEffect, attachPoint, attachMode, source, position, scale, rotation, primaryObject, secondaryObject, meshType, true);
		}

		/// <summary>
		/// Ends an effect: its emitters stop and it is removed once its last particles are gone.
		/// </summary>
		public static void EndVisualEffect(GameObject effect)
		{
			if (effect == null)
			{
				return;
			}
			ParticleSystem[] particleSystems = effect.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particleSystems.Length; ++i)
			{
				particleSystems[i].Stop();
			}
			if (effect.GetComponent<VisualEffectLifetime>() == null)
			{
				effect.AddComponent<VisualEffectLifetime>();
			}
		}

		/// <summary>
		/// Removes an effect after the delay (at once for zero), whatever its particles do.
		/// </summary>
		public static void EndVisualEffect(GameObject effect, float delay)
		{
			if (effect != null)
			{
				Object.Destroy(effect, delay);
			}
		}
	}
}
