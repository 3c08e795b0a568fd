using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Knows the talking items of the scene (they register while enabled) and finds the one a
	/// character has equipped.
	/// </summary>
	public class TalkingItemManager : SingletonBehavior<TalkingItemManager>
	{
		private static readonly List<TalkingItem> s_talkingItems = new List<TalkingItem>();

		public static void RegisterTalkingItem(TalkingItem talkingItem)
		{
			if (!s_talkingItems.Contains(talkingItem))
			{
				s_talkingItems.Add(talkingItem);
			}
		}

		public static void UnregisterTalkingItem(TalkingItem talkingItem)
		{
			s_talkingItems.Remove(talkingItem);
		}

		/// <summary>
		/// The object of the talking item that the character has equipped, or null.
		/// </summary>
		public GameObject GetTalkingItemEquippedBy(GameObject character)
		{
			for (int i = 0; i < s_talkingItems.Count; i++)
			{
				TalkingItem talkingItem = s_talkingItems[i];
				if (talkingItem != null && talkingItem.FindEquippedItem(character) != null)
				{
					return talkingItem.gameObject;
				}
			}
			return null;
		}
	}
}
