using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A drop target (such as a party member's portrait) that puts the dragged item into an
	/// inventory: the item leaves its source slot and goes into Reciever; what does not fit goes
	/// back. RecievedThisFrame tells click handlers that the click was such a drop.
	/// </summary>
	public class UIInventoryItemReciever : MonoBehaviour
	{
		public BaseInventory Reciever;

		/// <summary>
		/// The party entry this target belongs to, when it is one.
		/// </summary>
		public UIPartyMemberSelectorWidget PartyMemberSelectWidget;

		/// <summary>
		/// The selector of the party list the entry is in.
		/// </summary>
		public ISelectAnObject<CharacterStats> PartyPopulator;

		private static int s_recievedFrame = -1;

		public static bool RecievedThisFrame
		{
			get { return s_recievedFrame == Time.frameCount; }
		}

		// NGUI event: the target was clicked.
		private void OnClick()
		{
			TryRecieve();
		}

		// NGUI event: something was released over the target.
		private void OnDrop(GameObject dropped)
		{
			TryRecieve();
		}

		/// <summary>
		/// Moves the dragged item into the inventory. Returns whether anything moved.
		/// </summary>
		public bool TryRecieve()
		{
			UIGlobalInventory global = SingletonBehavior<UIGlobalInventory>.Instance;
			if (Reciever == null || global == null || !global.IsDraggingItem || global.IsDraggingGhostItem)
			{
				return false;
			}
			Item item = global.DraggedItem;
			string error;
			if (!UIInventoryBaseGridItem.ItemTransferValid(item, global.DraggedSource, null, out error))
			{
				global.CancelDrag();
				global.PostMessage(error, GetComponent<UIWidget>());
				return false;
			}
			if (!Reciever.CanAddItem(item))
			{
				global.CancelDrag();
				return false;
			}
			UIInventoryGridItem source = global.DraggedSource as UIInventoryGridItem;
			Item moving = (source != null && source.Owner != null) ? source.Owner.RemoveItem(item, source) : item;
			global.CancelDrag();
			s_recievedFrame = Time.frameCount;
			if (moving == null)
			{
				return false;
			}
			Item leftover = Reciever.AddItem(moving);
			if (leftover != null && source != null && source.Owner != null)
			{
				source.Owner.AddItem(leftover, source);
			}
			return true;
		}
	}
}
