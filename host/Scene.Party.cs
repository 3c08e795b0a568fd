// The party, items and economy part's scene objects: the party manager, the item manager and the reputation
// manager; each character carries its inventory and equipment; the player joins the party holding an item
// from data/.
using System;
using System.IO;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The item that the player holds at the start (data/exported/design/gamedata/items).</summary>
		public static readonly Guid StartItemID = new Guid("00000000-0000-4000-8000-000000000060");

		static partial void BuildParty(Report report, TextWriter log)
		{
			CreateManager<PartyManager>("PartyManager");
			CreateManager<ItemManager>("ItemManager");
			CreateManager<ReputationManager>("ReputationManager");
			// Money changes play a UI sound; equipping and swapping weapons play the weapons' sounds.
			if (UnityEngine.Object.FindObjectOfType<UIAudioManager>() == null)
			{
				CreateManager<UIAudioManager>("UIAudioManager");
			}
			if (UnityEngine.Object.FindObjectOfType<WeaponAudioManager>() == null)
			{
				CreateManager<WeaponAudioManager>("WeaponAudioManager");
			}
		}

		static partial void AddComponentsParty(GameObject character, bool isPlayer)
		{
			// The party finds its members by their instance ID.
			if (character.GetComponent<InstanceID>() == null)
			{
				character.AddComponent<InstanceID>();
			}
			if (isPlayer)
			{
				character.AddComponent<PlayerInventory>();
			}
			else
			{
				character.AddComponent<Inventory>();
			}
			character.AddComponent<QuickbarInventory>();
			character.AddComponent<Equipment>();
		}

		static partial void AfterPlayerParty(Report report, TextWriter log)
		{
			// The inventory tells the crafting window to recount what can be made whenever items come in.
			if (UISingletonHudWindow<UICraftingManager>.Instance == null)
			{
				CreateManager<UICraftingManager>("UICraftingManager");
			}
			PartyManager.Instance.AddToParty(report.Player, PartyMemberType.Primary, PartyMemberStatus.Active);
			ItemGameData itemData = ResourceManager.GetGameDataObject<ItemGameData>(StartItemID);
			PlayerInventory inventory = report.Player.GetComponent<PlayerInventory>();
			inventory.AddItems(itemData, 1);
			log.WriteLine("party: " + PartyManager.Instance.GetNumActivePartyMembers() + " active member(s), inventory holds "
				+ inventory.GetItemCount() + " item(s)");
		}
	}
}
