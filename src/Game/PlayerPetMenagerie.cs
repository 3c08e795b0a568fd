/*
 * At start, collects stash items that are Equippables with a non-empty AttackSummon. Then, for
 * each child transform in order, it picks a random remaining pet and loads every summon file of
 * that pet at the child's position and rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	///////////////////////////////////////////////////////////////////////////////////////////////
	[ClassTooltip("Spawns random pets from the player's stash at each child transform.")]
	public class PlayerPetMenagerie : OnyxBehavior
	{
		///////////////////////////////////////////////////////////////////////////////////////////
		protected override void OnyxStart()
		{
			base.OnyxStart();
			
			List<Equippable> availablePets = new List<Equippable>();
			foreach (Item i in GameState.PlayerCharacter.Inventory.StashInventory.ItemList)
			{
				Equippable pet = i as Equippable;
				// Only items that are Equippables and have a non-empty AttackSummon count as pets.
				if (pet != null && !DataObject.IsNullOrEmpty(pet.EquippableGameData.AttackSummon))
				{
					availablePets.Add(pet);
				}
			}
			
			foreach (Transform t in this.transform)
			{
                if (availablePets.Count == 0)
                    break;
                Equippable pet = OEIRandom.Element(availablePets);
                // Removing the pick means no pet appears twice; once the list is empty, the
                // remaining children get nothing.
                availablePets.Remove(pet);

                foreach (GameData.SummonPath summonObject in pet.EquippableGameData.AttackSummon.SummonFileList)
				{
					// A blank summon filename is logged and skipped, and the pet's other summon
					// files still load.
					if (string.IsNullOrEmpty(summonObject.Filename))
					{
						Debug.LogError("Pet item '" + pet.GetDebugName() + "' has a missing summon filename.");
						continue;
					}
					
					GameObject go = ResourceManager.LoadAsset(summonObject.Filename, AssetBundleHint.Characters, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;
					if (go)
					{
						go.transform.position = t.transform.position;
						go.transform.rotation = t.transform.rotation;
						
						// Persistence is disabled and then destroyed on each spawned object, so
						// the spawned pet keeps no Persistence component.
						Persistence persistance = go.GetComponent<Persistence>();
						if (persistance)
						{
							persistance.enabled = false;
							
							ResourceManager.DestroyComponent(persistance);
						}
					}
				}
			}
		}
	}
}
