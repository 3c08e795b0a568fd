using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The visual of an equipped item on its owner: it is parented to the bone of the slot it is
	/// shown in and can be hidden.
	/// </summary>
	public class ItemRenderer : MonoBehaviour
	{
		[Tooltip("Effects on the item that animation events switch on and off, by index.")]
		public GameObject[] PropVFX = new GameObject[0];

		private bool m_renderingEnabled = true;

		public bool RenderingEnabled
		{
			get { return m_renderingEnabled; }
		}

		/// <summary>
		/// Shows or hides every renderer of the item's visual.
		/// </summary>
		public void SetRenderingEnabled(bool enabled)
		{
			m_renderingEnabled = enabled;
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; ++i)
			{
				renderers[i].enabled = enabled;
			}
		}

		/// <summary>
		/// Parents the visual to the owner's child named after the slot (the owner itself when it has
		/// no such child).
		/// </summary>
		public void AttachToSlot(GameObject owner, EquipmentSlot slot)
		{
			Transform parent = owner.transform;
			Transform bone = GameUtilities.FindChild(owner.transform, slot.ToString());
			if (bone != null)
			{
				parent = bone;
			}
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Switches the item's effect at the index on or off; an index out of range does nothing.
		/// </summary>
		public void SetPropVFXActive(int index, bool active)
		{
			if (PropVFX != null && index >= 0 && index < PropVFX.Length && PropVFX[index] != null)
			{
				PropVFX[index].SetActive(active);
			}
		}
	}
}
