using System;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The item the player drags between the inventory windows' slots, shared by all of them. A
	/// drag starts on a slot and ends when a slot or receiver takes the item or the drag is
	/// cancelled; the item stays in its source until it is moved. A ghost drag carries a reference
	/// to the item (e.g. to clone a weapon set entry) and never moves it. It also shows the short
	/// messages that explain a refused drop, next to the widget concerned.
	/// </summary>
	public class UIGlobalInventory : SingletonBehavior<UIGlobalInventory>
	{
		[Tooltip("Shows the message of a refused drop.")]
		public TextMeshPro MessageLabel;

		[Tooltip("Seconds a message stays shown.")]
		public float MessageDuration = 3f;

		/// <summary>
		/// Fired with true when a drag starts and false when it ends.
		/// </summary>
		public event Action<bool> OnDraggingChanged;

		private float m_messageTimer;

		public Item DraggedItem { get; private set; }

		/// <summary>
		/// The slot the dragged item comes from.
		/// </summary>
		public UIInventoryBaseGridItem DraggedSource { get; private set; }

		public bool IsDraggingItem
		{
			get { return DraggedItem != null; }
		}

		public bool IsDraggingGhostItem { get; private set; }

		/// <summary>
		/// Whether a ghost drag asked to split the stack.
		/// </summary>
		public bool SplitStack { get; private set; }

		/// <summary>
		/// Starts dragging the slot's item.
		/// </summary>
		public void BeginDrag(UIInventoryGridItem source)
		{
			StartDrag(source.Item, source, false, false);
		}

		/// <summary>
		/// Starts a ghost drag of the slot's item: it is shown as dragged but stays where it is.
		/// </summary>
		public void BeginDragGhost(UIInventoryBaseGridItem source, bool splitStack)
		{
			UIInventoryGridItem gridItem = source as UIInventoryGridItem;
			StartDrag(gridItem != null ? gridItem.Item : null, source, true, splitStack);
		}

		private void StartDrag(Item item, UIInventoryBaseGridItem source, bool ghost, bool splitStack)
		{
			if (item == null)
			{
				return;
			}
			DraggedItem = item;
			DraggedSource = source;
			IsDraggingGhostItem = ghost;
			SplitStack = splitStack;
			if (OnDraggingChanged != null)
			{
				OnDraggingChanged(true);
			}
		}

		/// <summary>
		/// Ends the drag; the item stays where it was.
		/// </summary>
		public void CancelDrag()
		{
			if (DraggedItem == null)
			{
				return;
			}
			DraggedItem = null;
			DraggedSource = null;
			IsDraggingGhostItem = false;
			SplitStack = false;
			if (OnDraggingChanged != null)
			{
				OnDraggingChanged(false);
			}
		}

		/// <summary>
		/// Uses up count of the item (e.g. a dragged potion drunk from the hand). When none are
		/// left the drag ends and the item is taken out of its slot and destroyed.
		/// </summary>
		public void DestroyItem(Item item, int count)
		{
			if (item.StackSize > count)
			{
				item.StackSize = item.StackSize - count;
				return;
			}
			UIInventoryGridItem source = DraggedSource as UIInventoryGridItem;
			if (item == DraggedItem)
			{
				CancelDrag();
			}
			if (source != null && source.Owner != null && source.Item == item)
			{
				source.Owner.RemoveItem(item, source);
			}
			item.Destroy();
		}

		/// <summary>
		/// Shows the message next to the widget for a few seconds.
		/// </summary>
		public void PostMessage(string message, UIWidget near)
		{
			if (string.IsNullOrEmpty(message) || MessageLabel == null)
			{
				return;
			}
			MessageLabel.text = message;
			if (near != null)
			{
				MessageLabel.transform.position = near.transform.position;
			}
			MessageLabel.gameObject.SetActive(true);
			m_messageTimer = MessageDuration;
		}

		public void HideMessage()
		{
			m_messageTimer = 0f;
			if (MessageLabel != null)
			{
				MessageLabel.gameObject.SetActive(false);
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_messageTimer > 0f)
			{
				m_messageTimer -= Time.unscaledDeltaTime;
				if (m_messageTimer <= 0f)
				{
					HideMessage();
				}
			}
		}
	}
}
