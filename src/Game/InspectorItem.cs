/*
 * Inspector-editable pair of an item game-data reference and a stack count, with a test for an
 * empty stack.
 */
using UnityEngine;
using System;
using Game.GameData;

namespace Game
{
	//----------------------------------//
	//  Inspector Item
	//  Serialized form of ItemStack
	//----------------------------------//
	[Serializable]
	public class InspectorItem
	{
		[Tooltip("The game data of the item to use.")]
		public ItemGameDataReference Item = new ItemGameDataReference();

		[Tooltip("The number of items in the stack.")]
		public int StackSize = 1;

		public bool IsEmpty
		{ 
			// Empty when the reference is null or empty, or the count is exactly 0; a negative
			// StackSize still counts as not empty.
			get { return Onyx.DataReference.IsNullOrEmpty(Item) || StackSize == 0; } 
		}
	}
}
