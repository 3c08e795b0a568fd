/*
 * Exercises party membership, formation and selection, experience awards, equipment and weapon
 * sets, item stacks and the stash, vendor prices, crafting, inn rooms, reputation, companion
 * relationships, save and load, the inventory paperdoll, glossary links and package detection
 * against a booted test scene. Boot starts the scene, runs three frames and returns the player's
 * inventory, which most tests read or charge. Companion spawns an extra character that is not yet
 * in the party, and Shop builds a vendor with a given extra component. The tests reach shared
 * state through singletons such as PartyManager.Instance, ReputationManager.Instance and
 * GameState.PlayerCharacter.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PartyTests
	{
		/// <summary>
		/// Game data IDs loaded through Data&lt;T&gt;. The vendor reads RatesID as a string, and
		/// the companion IDs feed the relationship test.
		/// </summary>
		static readonly Guid SwordID = new Guid("00000000-0000-4000-8000-000000000060");
		static readonly Guid HerbID = new Guid("00000000-0000-4000-8000-000000000061");
		static readonly Guid PotionID = new Guid("00000000-0000-4000-8000-000000000062");
		static readonly Guid RecipeID = new Guid("00000000-0000-4000-8000-000000000063");
		static readonly Guid FactionID = new Guid("00000000-0000-4000-8000-000000000070");
		static readonly Guid DrinkID = new Guid("00000000-0000-4000-8000-000000009001");
		static readonly Guid RatesID = new Guid("00000000-0000-4000-8000-000000009002");
		static readonly Guid RoomID = new Guid("00000000-0000-4000-8000-000000009003");
		static readonly Guid MajorID = new Guid("00000000-0000-4000-8000-000000009009");
		static readonly Guid ScoutID = new Guid("00000000-0000-4000-8000-000000009012");
		static readonly Guid PriestID = new Guid("00000000-0000-4000-8000-000000009013");
		static readonly Guid SuiteID = new Guid("00000000-0000-4000-8000-000000022003");
		static readonly Guid LoftID = new Guid("00000000-0000-4000-8000-000000022004");

		static T Data<T>(Guid id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>
		/// Three frames after boot let the scene settle before the player's inventory is read.
		/// </summary>
		static PlayerInventory Boot()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			return GameState.PlayerCharacter.Inventory;
		}

		static GameObject Companion()
		{
			GameObject go = Host.Start.SpawnCharacter("Companion", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(2);
			return go;
		}

		/// <summary>
		/// The GameObject stays inactive while its components are added, so Unity runs their Awake
		/// and OnEnable only at SetActive(true). By then RatesID is set and the extra Store or Inn
		/// component exists next to the Vendor.
		/// </summary>
		static GameObject Shop(Type extra)
		{
			GameObject go = new GameObject("Shop");
			go.SetActive(false);
			Vendor vendor = go.AddComponent<Vendor>();
			vendor.RatesID = RatesID.ToString();
			go.AddComponent(extra);
			go.SetActive(true);
			return go;
		}

		[Fact]
		public void StartHasPlayerInPartyWithItem()
		{
			PlayerInventory inventory = Boot();
			PartyManager party = PartyManager.Instance;
			Assert.Equal(1, party.GetNumActivePrimaryPartyMembers());
			Assert.Equal(PartyMemberStatus.Active, party.GetPartyMemberStatus(GameState.PlayerCharacter.gameObject));
			Assert.True(party.IsSelectedPartyMember(GameState.PlayerCharacter.gameObject));
			// The start places one sword in the player's inventory. Later tests count on it, for
			// example ItemsOverflowToStash and the sword count after loading.
			Assert.Equal(1, (int)inventory.GetItemCount(Data<ItemGameData>(SwordID)));
		}

		[Fact]
		public void CompanionAddRemoveAndRestore()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			GameObject companion = Companion();
			Guid id = InstanceID.GetObjectID(companion);
			Assert.True(party.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active));
			// Adding a member a second time returns false and leaves the count at two.
			Assert.False(party.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active));
			Assert.Equal(2, party.GetNumActivePrimaryPartyMembers());
			// A new member goes in after the player, at formation index 1. Swapping their tokens
			// below exchanges the indices, and the two formation slots give different positions
			// for the same destination.
			Assert.Equal(1, party.GetAbsoluteFormationIndex(companion.GetComponent<PartyMember>()));
			Assert.Equal(2, party.GetPartyMemberStatusCount(PartyMemberStatus.Active));
			PartyMember player = GameState.PlayerCharacter.GetComponent<PartyMember>();
			party.SwapPartyMembersAtTokens(party.GetTokenMatchingPartyMember(player), party.GetTokenMatchingPartyMember(companion));
			Assert.Equal(0, party.GetAbsoluteFormationIndex(companion.GetComponent<PartyMember>()));
			Assert.Equal(1, party.GetAbsoluteFormationIndex(player));
			Vector3 destination = new Vector3(10f, 0f, 10f);
			Assert.NotEqual(party.CalculateFormationPosition(player, destination, true),
				party.CalculateFormationPosition(companion.GetComponent<PartyMember>(), destination, true));

			PartyMemberData data = party.GetPartyMemberData(id);
			// Saving and removing benches the member as InactiveAvailable, and the active count
			// drops back to one. Restoring with the same data makes it Active again.
			party.SaveAndRemovePartyMember(data);
			Assert.Equal(PartyMemberStatus.InactiveAvailable, party.GetPartyMemberStatus(id));
			Assert.Equal(1, party.GetNumActivePrimaryPartyMembers());

			party.RestorePartyMember(data, true);
			Assert.Equal(PartyMemberStatus.Active, party.GetPartyMemberStatus(id));
			Assert.Equal(2, party.GetNumActivePrimaryPartyMembers());

			party.RemoveFromParty(id);
			Assert.Equal(PartyMemberStatus.NotInParty, party.GetPartyMemberStatus(id));
			// RemoveFromParty both marks the ID NotInParty and strips the PartyMember component
			// from the object.
			Assert.Null(companion.GetComponent<PartyMember>());
		}

		[Fact]
		public void CompanionNodeLetsGoOfAMemberThatJoins()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			GameObject first = Companion();
			GameObject second = Companion();
			party.AddToParty(first, PartyMemberType.Primary, PartyMemberStatus.Active);
			party.AddToParty(second, PartyMemberType.Primary, PartyMemberStatus.Active);
			PartyMemberData firstData = party.GetPartyMemberData(first);
			PartyMemberData secondData = party.GetPartyMemberData(second);
			// Both companions are marked player-made before the node is created, and the node is
			// set to take adventurers. One frame lets the node start before any member is benched.
			firstData.IsPlayerMade = true;
			secondData.IsPlayerMade = true;
			CompanionNode node = new GameObject("Node").AddComponent<CompanionNode>();
			node.UseForAdventurer = true;
			TestScene.Frames(1);

			// A player-made character that joins from the node and leaves again can stand there again.
			party.SaveAndRemovePartyMember(firstData);
			Assert.Same(first, node.CompanionObj);
			party.RestorePartyMember(firstData, false);
			Assert.Null(node.CompanionObj);
			party.SaveAndRemovePartyMember(firstData);
			Assert.Same(first, node.CompanionObj);

			// Once it joined, its death leaves the node's next companion alone.
			party.RestorePartyMember(firstData, false);
			party.SaveAndRemovePartyMember(secondData);
			Assert.Same(second, node.CompanionObj);
			// The first character had joined from the node, so its death does not clear the node's
			// current companion. The second stays placed there and stays InactiveAvailable.
			first.GetComponent<Health>().Kill(null, null, false);
			Assert.Same(second, node.CompanionObj);
			Assert.Equal(PartyMemberStatus.InactiveAvailable, party.GetPartyMemberStatus(second));

			// A node that goes takes its companion along and frees the character for another node.
			Guid secondID = InstanceID.GetObjectID(second);
			// DestroyImmediate removes the node at once instead of at the end of the frame, so the
			// new node can claim the freed character in this same test.
			UnityEngine.Object.DestroyImmediate(node.gameObject);
			CompanionNode next = new GameObject("Node").AddComponent<CompanionNode>();
			next.UseForAdventurer = true;
			next.PlaceCompanion();
			Assert.Equal(secondID, InstanceID.GetObjectID(next.CompanionObj));
		}

		[Fact]
		public void AwayFromPartyMeasuresTheOtherMembers()
		{
			Boot();
			GameObject player = GameState.PlayerCharacter.gameObject;
			Guid id = InstanceID.GetObjectID(player);
			// With no other members the player counts as away at range 14. A companion 3 units off
			// brings the player within range.
			Assert.True(Conditionals.IsAwayFromParty(id, 14f));
			GameObject companion = Companion();
			PartyManager.Instance.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active);
			companion.transform.position = player.transform.position + new Vector3(3f, 0f, 0f);
			Assert.False(Conditionals.IsAwayFromParty(id, 14f));
		}

		[Fact]
		public void SelectionFollowsOrders()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			GameObject companion = Companion();
			party.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active);
			PartyMember member = companion.GetComponent<PartyMember>();
			// Exclusive selection leaves only that member selected, deselecting it leaves none,
			// and selecting all selects both.
			party.ExclusiveSelectPartyMember(member, false);
			Assert.Single(party.GetSelectedPartyMembers());
			Assert.True(party.IsSelectedPartyMember(member));
			party.DeselectPartyMember(member);
			Assert.False(party.IsPartyMemberSelected());
			party.SelectAllPartyMembers();
			Assert.Equal(2, party.GetSelectedPartyMembers().Count);
		}

		[Fact]
		public void ExperienceGoesToActiveMembers()
		{
			Boot();
			CharacterStats stats = GameState.PlayerCharacter.GetComponent<CharacterStats>();
			int before = stats.Experience;
			// A party of one gets the size bonus for the four missing members: 10% each.
			PartyManager.Instance.AssignXPToParty(100, false, null);
			// 100 XP times (1 + 4 × 10%) gives 140.
			Assert.Equal(before + 140, stats.Experience);
		}

		[Fact]
		public void EquipAndUnequipRaisesChange()
		{
			Boot();
			Equipment equipment = GameState.PlayerCharacter.GetComponent<Equipment>();
			int changes = 0;
			equipment.OnEquipmentChanged += (sender, args) => ++changes;
			Equippable sword = ItemManager.AllocateEquippable(Data<EquippableGameData>(SwordID), false);
			Equippable other = ItemManager.AllocateEquippable(Data<EquippableGameData>(SwordID), false);
			// Equipping into an empty slot returns null because nothing is displaced. Each equip
			// raises OnEquipmentChanged once, so two equips give two changes, and UnEquip returns
			// the item it removes.
			Assert.Null(equipment.Equip(other));
			// A second one-handed weapon goes to the free off hand.
			Assert.Null(equipment.Equip(sword));
			Assert.Same(sword, equipment.CurrentItems.SecondaryWeapon);
			Assert.Equal(2, changes);
			Assert.Same(sword, equipment.UnEquip(sword));
			Assert.Null(equipment.CurrentItems.SecondaryWeapon);

			equipment.LockSlot(EquipmentSlot.PrimaryWeapon);
			// While the primary slot is locked, equipping into it does nothing and returns null.
			// After unlocking, the same call returns the weapon it displaced.
			Assert.Null(equipment.Equip(sword, EquipmentSlot.PrimaryWeapon, 0));
			Assert.Same(other, equipment.CurrentItems.PrimaryWeapon);
			equipment.UnlockSlot(EquipmentSlot.PrimaryWeapon);
			Assert.Same(other, equipment.Equip(sword, EquipmentSlot.PrimaryWeapon, 0));
			Assert.Same(sword, equipment.CurrentItems.PrimaryWeapon);
		}

		[Fact]
		public void PartyCapsActivePrimaryMembers()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			// The player already holds one primary slot, so the loop adds MaxPrimaryPartyMembers −
			// 1 companions to fill the party.
			for (int i = 1; i < PartyManager.MaxPrimaryPartyMembers; i++)
			{
				Assert.True(party.AddToParty(Companion(), PartyMemberType.Primary, PartyMemberStatus.Active));
			}
			GameObject extra = Companion();
			Assert.False(party.AddToParty(extra, PartyMemberType.Primary, PartyMemberStatus.Active));
			// With the party full, a further active add fails, and so does an add by Guid.Empty.
			// The same character is accepted once it is added as InactiveAvailable.
			Assert.False(party.AddToParty(Guid.Empty, PartyMemberType.Primary, PartyMemberStatus.Active));
			Assert.True(party.AddToParty(extra, PartyMemberType.Primary, PartyMemberStatus.InactiveAvailable));
			Assert.Single(party.GetPartyMembersOfInactiveStatus());
			Assert.Equal(PartyManager.MaxPrimaryPartyMembers, party.GetNumActivePrimaryPartyMembers());

			// A full party gets no size bonus; the roster member stores half of the award.
			PartyMemberData benched = party.GetPartyMembersOfInactiveStatus()[0];
			int stored = benched.Experience;
			party.AssignXPToParty(100, false, null);
			// 100 / 2 = 50 goes to the benched member's stored experience.
			Assert.Equal(stored + 50, benched.Experience);
		}

		[Fact]
		public void CompanionRelationshipsResolveToThresholds()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			CompanionGameData scout = Data<CompanionGameData>(ScoutID);
			CompanionGameData priest = Data<CompanionGameData>(PriestID);
			party.AddRelationship(scout, priest, 30, Axis.Positive);
			Assert.Equal(30, party.GetRelationshipValue(scout, priest));
			// Adding 30 on the positive axis changes the value but not the threshold, which stays
			// Neutral until ResolveRelationship runs. Resolving is one-way: priest toward scout
			// stays Neutral.
			Assert.Equal(RelationshipThreshold.Neutral, party.GetRelationship(scout, priest));
			party.ResolveRelationship(scout, priest, false);
			Assert.Equal(RelationshipThreshold.Positive, party.GetRelationship(scout, priest));
			Assert.Equal(RelationshipThreshold.Neutral, party.GetRelationship(priest, scout));

			party.AddPlayerRelationship(scout, 60, Axis.Negative);
			// Points on the negative axis are stored as a negative value. Resolving −60 gives
			// VeryNegative.
			Assert.Equal(-60, party.GetPlayerRelationshipValue(scout));
			party.ResolvePlayerRelationship(scout);
			Assert.Equal(RelationshipThreshold.VeryNegative, party.GetPlayerRelationship(scout));
		}

		[Fact]
		public void WeaponSetsAndSummonedWeapon()
		{
			Boot();
			Equipment equipment = GameState.PlayerCharacter.GetComponent<Equipment>();
			EquippableGameData swordData = Data<EquippableGameData>(SwordID);
			Equippable first = ItemManager.AllocateEquippable(swordData, false);
			Equippable second = ItemManager.AllocateEquippable(swordData, false);
			equipment.Equip(first, EquipmentSlot.PrimaryWeapon, 0);
			equipment.Equip(second, EquipmentSlot.PrimaryWeapon, 1);
			// Weapon set 1 holds the second sword, so selecting it makes that sword the primary
			// weapon.
			Assert.True(equipment.SelectWeaponSet(1, false));
			Assert.Equal(1, equipment.CurrentItems.SelectedWeaponSet);
			Assert.Same(second, equipment.CurrentItems.PrimaryWeapon);

			// The summoning effect's own instance marks the weapon as summoned.
			equipment.PushSummonedWeapon(swordData, EquipmentSlot.PrimaryWeapon, new StatusEffectInstance());
			Assert.True(equipment.IsSlotLocked(EquipmentSlot.PrimaryWeapon));
			Assert.True(equipment.CurrentItems.PrimaryWeapon.IsSummoned);
			// While summoned, the primary slot is locked and set 1 reports no primary weapon of
			// its own. Popping the summoned weapon unlocks the slot and brings the second sword
			// back.
			Assert.Null(equipment.GetPrimaryWeaponFromWeaponSet(1));
			equipment.PopSummonedWeapon(EquipmentSlot.PrimaryWeapon);
			Assert.False(equipment.IsSlotLocked(EquipmentSlot.PrimaryWeapon));
			Assert.Same(second, equipment.CurrentItems.PrimaryWeapon);
		}

		[Fact]
		public void StacksSplitAndMerge()
		{
			PlayerInventory inventory = Boot();
			ItemGameData herb = Data<ItemGameData>(HerbID);
			Item stack = ItemManager.Allocate(herb);
			stack.StackSize = 10;
			// Splitting 4 off a stack of 10 leaves 6 and 4, and merging them restores 10. Merging
			// two different items fails and returns false.
			Item part = stack.SplitStack(4);
			Assert.Equal(6, (int)stack.StackSize);
			Assert.Equal(4, (int)part.StackSize);
			Assert.True(Item.MergeStacks(ref stack, part));
			Assert.Equal(10, (int)stack.StackSize);
			Item sword = ItemManager.Allocate(Data<ItemGameData>(SwordID));
			Assert.False(Item.MergeStacks(ref stack, sword));
		}

		[Fact]
		public void ItemsOverflowToStash()
		{
			PlayerInventory inventory = Boot();
			ItemGameData sword = Data<ItemGameData>(SwordID);
			int room = (int)inventory.GetMaxItems();
			// The starting sword already fills one slot, so of room + 2 new swords, room − 1 fit
			// and 3 go to the stash; that is why the stash holds at least 3.
			inventory.AddItems(sword, room + 2);
			Assert.Equal(room, (int)inventory.ItemList.Count);
			Assert.True(inventory.StashInventory.GetItemCount(sword) >= 3);
			// Removal takes the carried items first, then the rest from the stash, as one stack.
			Item removed = inventory.RemoveItems(sword, room + 1);
			Assert.Equal(room + 1, (int)removed.StackSize);
			Assert.Empty(inventory.ItemList);
			// Removing room + 1 takes all room carried swords and then 1 from the stash's 3, which
			// leaves 2 in the stash.
			Assert.Equal(2, (int)inventory.StashInventory.GetItemCount(sword));
		}

		[Fact]
		public void StoreBuyAndSellValues()
		{
			Boot();
			Store store = Shop(typeof(Store)).GetComponent<Store>();
			Item sword = ItemManager.Allocate(Data<ItemGameData>(SwordID));
			// Prices with the shop's store differ from the prices with no store: sell 25 and buy
			// 200 against sell 20 and buy 150.
			Assert.Equal(25, (int)sword.GetSellValue(store));
			Assert.Equal(200, (int)sword.GetBuyValue(store));
			Assert.Equal(20, (int)sword.GetSellValue(null));
			Assert.Equal(150, (int)sword.GetBuyValue(null));
		}

		[Fact]
		public void ConsumableUsesThenExpends()
		{
			PlayerInventory inventory = Boot();
			ConsumableGameData drinkData = Data<ConsumableGameData>(DrinkID);
			inventory.AddItems(drinkData, 1);
			Consumable drink = (Consumable)inventory.ItemList.Find(i => i.ItemData == drinkData);
			// The drink has two uses. The first use leaves the item in the inventory, and the
			// second one consumes it.
			Assert.True(drink.ExpendUse(GameState.PlayerCharacter.gameObject));
			Assert.Equal(1, (int)inventory.GetItemCount(drinkData));
			drink = (Consumable)inventory.ItemList.Find(i => i.ItemData == drinkData);
			Assert.True(drink.ExpendUse(GameState.PlayerCharacter.gameObject));
			Assert.Equal(0, (int)inventory.GetItemCount(drinkData));

			// A used one leaves its stack: two stacks, one full and one half used, still two drinks.
			inventory.AddItems(drinkData, 2);
			drink = (Consumable)inventory.ItemList.Find(i => i.ItemData == drinkData);
			Assert.True(drink.ExpendUse(GameState.PlayerCharacter.gameObject));
			Assert.Equal(2, (int)inventory.GetItemCount(drinkData));
			Assert.Equal(2, inventory.ItemList.FindAll(i => i.ItemData == drinkData).Count);
		}

		[Fact]
		public void CraftingNeedsMoneyAndIngredients()
		{
			PlayerInventory inventory = Boot();
			RecipeData recipe = Data<RecipeData>(RecipeID);
			// With no money the recipe fails on Cost. With 25 it fails on Ingredients.
			// CantCreateReason is static and holds the reason from the last CanCreate call.
			inventory.Money = 0;
			Assert.False(recipe.CanCreate());
			Assert.Equal(RecipeData.WhyCantCreate.Cost, RecipeData.CantCreateReason);
			inventory.Money = 25;
			Assert.False(recipe.CanCreate());
			Assert.Equal(RecipeData.WhyCantCreate.Ingredients, RecipeData.CantCreateReason);
			inventory.AddItems(Data<ItemGameData>(HerbID), 3);
			// Ingredients go to the stash; a batch of two needs twice the ingredients.
			Assert.Equal(3, (int)inventory.StashInventory.GetItemCount(Data<ItemGameData>(HerbID)));
			Assert.False(recipe.CanCreate(2));
			Assert.Equal(RecipeData.WhyCantCreate.Ingredients, RecipeData.CantCreateReason);
			Assert.True(recipe.Create());
			// One batch costs 25 − 15 = 10 money and uses 3 − 1 = 2 herbs. A batch of two would
			// need 4 herbs, which is why CanCreate(2) failed with 3.
			Assert.Equal(15, (int)inventory.Money);
			Assert.Equal(1, (int)PartyManager.Instance.GetPartyItemCount(Data<ItemGameData>(HerbID)));
			Assert.Equal(1, (int)PartyManager.Instance.GetPartyItemCount(Data<ItemGameData>(PotionID)));
		}

		[Fact]
		public void InnRoomCostsMoney()
		{
			PlayerInventory inventory = Boot();
			GameObject shop = Shop(typeof(Inn));
			Inn inn = shop.GetComponent<Inn>();
			InnRoomGameData room = Data<InnRoomGameData>(RoomID);
			inventory.Money = 20;
			// 20 money is not enough for the room but 30 is. The purchase takes 30 − 7 = 23, and
			// the shop's vendor receives those 23.
			Assert.False(inn.CanPurchaseRoom(room));
			inventory.Money = 30;
			Assert.True(inn.CanPurchaseRoom(room));
			inn.PurchaseRoom(room);
			Assert.Equal(7, (int)inventory.Money);
			Assert.Equal(23, (int)shop.GetComponent<Vendor>().Money);

			// The player's own inn costs nothing.
			inn.IsPlayerOwned = true;
			Assert.True(inn.CanPurchaseRoom(room));
			inn.PurchaseRoom(room);
			Assert.Equal(7, (int)inventory.Money);
		}

		[Fact]
		public void ReputationRisesInRank()
		{
			Boot();
			FactionGameData faction = Data<FactionGameData>(FactionID);
			Reputation rep = ReputationManager.Instance.GetReputation(faction);
			Assert.Equal(0, rep.GetRank().Rank);
			ReputationManager.Instance.AddReputation(faction, Axis.Positive, Data<ChangeStrengthGameData>(MajorID));
			Assert.Equal(25, rep.Positive);
			Assert.Equal(1, rep.GetRank().Rank);
			Assert.Equal(2, ReputationManager.Instance.GetAxisIndex(Axis.Positive, 60f));
			for (int i = 0; i < 4; i++)
			{
				ReputationManager.Instance.AddReputation(faction, Axis.Positive, Data<ChangeStrengthGameData>(MajorID));
			}
			Assert.Equal(Reputation.MaxAxisValue, rep.Positive);
			Assert.Equal(2, rep.GetRank().Rank);
			// A rank cell that no record fills has no rank.
			ReputationManager.Instance.AddReputation(faction, Axis.Negative, Data<ChangeStrengthGameData>(MajorID));
			Assert.Null(rep.GetRank());
		}

		[Fact]
		public void SaveAndLoadKeepPartyAndGear()
		{
			Boot();
			PartyManager party = PartyManager.Instance;
			GameObject companion = Companion();
			Guid id = InstanceID.GetObjectID(companion);
			companion.GetComponent<Inventory>().AddItems(Data<ItemGameData>(HerbID), 7);
			Equippable sword = ItemManager.AllocateEquippable(Data<EquippableGameData>(SwordID), false);
			companion.GetComponent<Equipment>().Equip(sword);
			party.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active);
			// The party packet is captured while the companion is an active member. The
			// companion's own persistent data is saved separately, before it is removed and
			// destroyed.
			byte[] partyPacket = SaveLoadManager.CreateObjectPacket(party.gameObject);
			SaveLoadManager.SavePersistentDataForObject(companion);
			party.RemoveFromParty(id);
			UnityEngine.Object.DestroyImmediate(companion);

			// Loading by ID rebuilds the companion with its ID, its 7 herbs and its equipped
			// sword.
			GameObject loaded = SaveLoadManager.LoadPersistentDataForObject(id);
			Assert.Equal(id, InstanceID.GetObjectID(loaded));
			Assert.Equal(7, (int)loaded.GetComponent<Inventory>().GetItemCount(Data<ItemGameData>(HerbID)));
			Assert.True(loaded.GetComponent<Equipment>().IsEquipped(Data<EquippableGameData>(SwordID)));

			SaveLoadManager.ApplyObjectPacket(party.gameObject, partyPacket);
			// Applying the party packet and then PostLoad makes the loaded companion an active
			// member again, two in all.
			party.PostLoad();
			Assert.Equal(PartyMemberStatus.Active, party.GetPartyMemberStatus(id));
			Assert.Equal(2, party.GetNumActivePrimaryPartyMembers());

			// The player's money and the reputations come back from their saved data.
			PlayerInventory inventory = GameState.PlayerCharacter.Inventory;
			FactionGameData faction = Data<FactionGameData>(FactionID);
			inventory.Money = 42;
			ReputationManager.Instance.AddReputation(faction, Axis.Positive, Data<ChangeStrengthGameData>(MajorID));
			byte[] playerPacket = SaveLoadManager.CreateObjectPacket(inventory.gameObject);
			byte[] reputationPacket = SaveLoadManager.CreateObjectPacket(ReputationManager.Instance.gameObject);
			// These values are changed after the packets are taken, to 0 money and 50 positive, so
			// the asserts show the applied packets restore 42 and 25. The sword count shows the
			// player's items survive the packet.
			inventory.Money = 0;
			ReputationManager.Instance.AddReputation(faction, Axis.Positive, Data<ChangeStrengthGameData>(MajorID));
			SaveLoadManager.ApplyObjectPacket(inventory.gameObject, playerPacket);
			SaveLoadManager.ApplyObjectPacket(ReputationManager.Instance.gameObject, reputationPacket);
			ReputationManager.Instance.PostLoad();
			Assert.Equal(42, (int)inventory.Money);
			Assert.Equal(1, (int)inventory.GetItemCount(Data<ItemGameData>(SwordID)));
			Assert.Equal(25, ReputationManager.Instance.GetReputation(faction).Positive);
		}

		[Fact]
		public void InventoryPaperdollRegeneratesFromItsCharacter()
		{
			Boot();
			GameObject player = GameState.PlayerCharacter.gameObject;
			UIInventoryManager window = UIInventoryManager.Instance;
			window.SelectCharacter(player);
			// SelectCharacter comes before ShowWindow, and three frames bring up the player's
			// paperdoll copy as the active paperdoll.
			Assert.True(window.ShowWindow());
			TestScene.Frames(3);
			PaperdollCharacter paperdoll = player.GetComponent<PartyMember>().PaperdollCharacter;
			Assert.Same(paperdoll, Paperdoll.ActivePaperdollCharacter);
			player.GetComponent<Equipment>().Equip(ItemManager.AllocateEquippable(Data<EquippableGameData>(SwordID), false));
			// Equipping on the real character starts a paperdoll regeneration, which is finished
			// after five frames. The copy then mirrors the equipment and the level.
			Assert.True(paperdoll.IsRegenerating());
			TestScene.Frames(5);
			Assert.False(paperdoll.IsRegenerating());
			Assert.True(paperdoll.GetComponent<Equipment>().IsEquipped(Data<EquippableGameData>(SwordID)));
			Assert.Equal(player.GetComponent<CharacterStats>().Level, paperdoll.GetComponent<CharacterStats>().Level);
		}

		[Fact]
		public void ASecondInnRoomReplacesTheFirstRoomsBonus()
		{
			PlayerInventory inventory = Boot();
			Inn inn = Shop(typeof(Inn)).GetComponent<Inn>();
			CharacterStats stats = GameState.PlayerCharacter.GetComponent<CharacterStats>();
			int might = stats.CalculateAttribute(AttributeType.Might);
			int dexterity = stats.CalculateAttribute(AttributeType.Dexterity);
			inventory.Money = 100;
			// Each purchase is followed by two frames before the attributes are read. The suite
			// gives +1 might; buying the loft afterwards removes that bonus and gives +1 dexterity
			// instead.
			inn.PurchaseRoom(Data<InnRoomGameData>(SuiteID));
			TestScene.Frames(2);
			Assert.Equal(might + 1, stats.CalculateAttribute(AttributeType.Might));
			inn.PurchaseRoom(Data<InnRoomGameData>(LoftID));
			TestScene.Frames(2);
			Assert.Equal(might, stats.CalculateAttribute(AttributeType.Might));
			Assert.Equal(dexterity + 1, stats.CalculateAttribute(AttributeType.Dexterity));
		}

		[Fact]
		public void GlossaryLinksFollowTheEntriesFlags()
		{
			Boot();
			string text = Glossary.AddUrlTags("A riposte, a Riposte and a Bleed.");
			// A term marked not to link stays plain; a case-sensitive one links only as written.
			Assert.EndsWith("and a Bleed.", text);
			Assert.Contains("A riposte, a <link=", text);
			Assert.Contains(">Riposte</link>", text);
		}

		[Fact]
		public void PackageCheckAsksTheStores()
		{
			Boot();
			ProductConfiguration.EnsurePackagesInitialized();
			GameUtilities.RefreshActivePackges();
			Assert.Equal(ProductPackage.BaseGame, ProductConfiguration.ActivePackage);
			Steamworks.SteamApps.InstalledDlcs.Add((uint)ProductPackage.LAX2);
			try
			{
				// An entry in SteamApps.InstalledDlcs adds that package to the active flags after
				// a refresh.
				GameUtilities.RefreshActivePackges();
				Assert.Equal(ProductPackage.BaseGame | ProductPackage.LAX2, ProductConfiguration.ActivePackage);
			}
			finally
			{
				// The finally block clears the installed list and refreshes again, so that later
				// tests see only the base game even when an assert fails.
				Steamworks.SteamApps.InstalledDlcs.Clear();
				GameUtilities.RefreshActivePackges();
			}
		}
	}
}
