/*
 * Contract for item holders that expose their object and can destroy or swap items.
 */
using UnityEngine;

namespace Game
{
	public interface IItemContainer
	{
		GameObject GetGameObject();
		void DestroyItem(Item item);
		Item ReplaceItem(Item currentItem, Item newItem);
	}
}
