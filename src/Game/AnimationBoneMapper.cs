using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Finds the bones that effects attach to: each attach point has a bone name, looked for in the
	/// character's skeleton (or in an item's renderer). A model swapped in for the character (an
	/// alternate form) can override the mapping, so its own bones are found first. Found bones are
	/// cached until ClearAll.
	/// </summary>
	public class AnimationBoneMapper : OnyxBehavior
	{
		public string HeadBone = "head";
		public string ChestBone = "spine2";
		public string HandBone = "r_hand";
		public string WeaponBone = "r_weapon";
		public string SheatheBone = "sheathe";

		private Dictionary<EffectAttachType, Transform> m_cache = new Dictionary<EffectAttachType, Transform>();
		private List<GameObject> m_overrideModels = new List<GameObject>();

		/// <summary>
		/// The skeleton has bones to sheathe weapons on.
		/// </summary>
		public bool CanSheathe
		{
			get { return FindBone(gameObject, SheatheBone) != null; }
		}

		public string GetBoneName(EffectAttachType attachType)
		{
			switch (attachType)
			{
				case EffectAttachType.Head:
					return HeadBone;
				case EffectAttachType.Chest:
					return ChestBone;
				case EffectAttachType.Hand:
					return HandBone;
				case EffectAttachType.Weapon:
					return WeaponBone;
				default:
					return null;
			}
		}

		/// <summary>
		/// The character's bone for the attach point: the root for Root and Ground, the override
		/// models' bone if one has it, otherwise the character's own.
		/// </summary>
		public Transform GetBone(EffectAttachType attachType)
		{
			if (attachType == EffectAttachType.Root || attachType == EffectAttachType.Ground)
			{
				return transform;
			}
			Transform bone;
			if (m_cache.TryGetValue(attachType, out bone) && bone != null)
			{
				return bone;
			}
			string boneName = GetBoneName(attachType);
			bone = null;
			for (int i = m_overrideModels.Count - 1; i >= 0 && bone == null; --i)
			{
				if (m_overrideModels[i] != null)
				{
					bone = FindBone(m_overrideModels[i], boneName);
				}
			}
			if (bone == null)
			{
				bone = FindBone(gameObject, boneName);
			}
			m_cache[attachType] = bone;
			return bone;
		}

		/// <summary>
		/// The attach point's bone in another object (such as an item's renderer); with
		/// searchCharacter the character's own bone is the fallback.
		/// </summary>
		public Transform GetBone(GameObject obj, EffectAttachType attachType, bool searchCharacter)
		{
			Transform bone = obj != null ? FindBone(obj, GetBoneName(attachType)) : null;
			if (bone == null && searchCharacter)
			{
				bone = GetBone(attachType);
			}
			return bone;
		}

		public void AddOverrideMapping(GameObject model)
		{
			if (model != null && !m_overrideModels.Contains(model))
			{
				m_overrideModels.Add(model);
				m_cache.Clear();
			}
		}

		public void ClearOverrideMapping(GameObject model)
		{
			if (m_overrideModels.Remove(model))
			{
				m_cache.Clear();
			}
		}

		public void ClearAll()
		{
			m_overrideModels.Clear();
			m_cache.Clear();
		}

		private static Transform FindBone(GameObject root, string boneName)
		{
			if (root == null || string.IsNullOrEmpty(boneName))
			{
				return null;
			}
			foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
			{
				if (string.Equals(child.name, boneName, System.StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
			}
			return null;
		}
	}
}
