/*
 * RecipeData wraps the RecipeComponent attached to this data object and runs the crafting check
 * and craft flow on top of it. CanCreate first asks CanCreateModPartial whether the target item
 * may receive the recipe's mods, then checks money, the creation script, skill and party
 * ingredients, and records the first failure in the static CantCreateReason. Create runs CanCreate
 * again for one unit. It then unequips the target item, takes money and ingredients, and attaches
 * or removes mods. Next it adds the products to the player's inventory, re-equips the item and
 * plays one crafting sound. AssignComponentLinks must run before any forwarding property is read,
 * and the static FreeRecipes flag bypasses costs for every recipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game.GameData;

namespace Game.GameData
{
    public class RecipeData : Onyx.GameDataObject, IDisplayName
    {
        public const string DataTypeID = "d46a02f4-43ca-47b9-b080-b0341db9fde7";
        public const string BundleName = "items";

        /// <summary>
        /// Backing instance for Empty, created lazily on the first read.
        /// </summary>
        private static RecipeData s_empty;

        /// <summary>
        /// Global switch shared by all recipes: when true, CanCreate succeeds once the mod checks
        /// pass, and Create deducts no money and destroys no ingredients.
        /// </summary>
        public static bool FreeRecipes;

        /// <summary>
        /// Failure codes written into CantCreateReason; None is the value after a successful check.
        /// </summary>
        public enum WhyCantCreate { None = 0, Cost = 1, Skill = 2, Requirements = 3, Ingredients = 4, NotModdable = 5, AlreadyHasMod = 6, AtMaximumQualityMods = 7, AtMaximumModValue = 8, AtMaximumModsForCategory = 9, ExistingQualityModIsBetter = 10 }

        /// <summary>
        /// Hides the base Empty with a recipe-typed instance that is built and initialised once,
        /// then returned on every later read.
        /// </summary>
        public static new RecipeData Empty
        { 
            get
            {
                if (s_empty == null)
                {
                    s_empty = new RecipeData();
                    s_empty.InitEmptyGameDataObject();
                }

                return s_empty;
            }
        }

        /// <summary>
        /// Set only by AssignComponentLinks; until then it is null, and every forwarding property
        /// below would throw.
        /// </summary>
        public RecipeComponent RecipeComponent { private set; get; }

        /// <summary>
        /// Each property from here down reads straight through RecipeComponent with no null check
        /// of its own.
        /// </summary>
        public int DisplayName { get { return RecipeComponent.DisplayName; } }
        public string GetDisplayName() { return RecipeComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return RecipeComponent.GetDisplayName(gender); }
        public CraftingLocation CraftingLocation { get { return RecipeComponent.CraftingLocation; } }
        public RecipeCategory Category { get { return RecipeComponent.Category; } }
        public System.Guid CategoryID { get { return RecipeComponent.CategoryID; } }
        public OEIFormats.FlowCharts.ConditionalExpression VisibilityConditions { get { return RecipeComponent.VisibilityConditions; } }
        public OEIFormats.FlowCharts.ConditionalExpression CreationConditions { get { return RecipeComponent.CreationConditions; } }
        public int Cost { get { return RecipeComponent.Cost; } }
        public bool CanModifyWeapons { get { return RecipeComponent.CanModifyWeapons; } }
        public bool CanModifyArmor { get { return RecipeComponent.CanModifyArmor; } }
        public bool CanModifyShields { get { return RecipeComponent.CanModifyShields; } }
        public List<EquippableGameData> CanModifySpecificItems { get { return RecipeComponent.CanModifySpecificItems; } }
        public RecipeIngredient[] Ingredients { get { return RecipeComponent.Ingredients; } }
        public RecipeProduct[] Output { get { return RecipeComponent.Output; } }
        public List<ItemModGameData> ItemModsToAdd { get { return RecipeComponent.ItemModsToAdd; } }
        public List<ItemModGameData> ItemModsToRemove { get { return RecipeComponent.ItemModsToRemove; } }

        /// <summary>
        /// Falls back to RecipeComponent.Empty when no component is attached, so after this call
        /// the forwarders always have an object to read.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            this.RecipeComponent = GetComponent(typeof(RecipeComponent)) as RecipeComponent;

            if (this.RecipeComponent == null)
            {
                this.RecipeComponent = Game.GameData.RecipeComponent.Empty;
            }
        }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// True when any of the three category flags is set or at least one specific item is
        /// listed.
        /// </summary>
        public bool DoesModifyItem()
        {
            return CanModifyShields || CanModifyArmor || CanModifyWeapons || CanModifySpecificItems.Count > 0;
        }

        /// <summary>
        /// The multiplier is 2 only for a modifying recipe whose target is an Equippable with
        /// PermittedEquipmentSlot.BothPrimaryAndSecondary. For example, Cost 100 on such an item
        /// needs 200 money. A non-Equippable target or a non-modifying recipe gives 1.
        /// </summary>
        public int GetCostMultiplier(Item modifyItem)
        {
            if (!DoesModifyItem())
                return 1;

            Equippable modifyEquippable = modifyItem as Equippable;
            if (modifyEquippable != null)
                return (modifyEquippable.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary) ? 2 : 1;

            return 1;
        }

        /// <summary>
        /// Returns null when the category is empty, which CanCreate treats as "no skill needed".
        /// </summary>
        public SkillValue GetSkillRequirement()
        {
            return !Category.IsEmpty() ? Category.SkillRequirement : null;
        }

        /// <summary>
        /// A recipe with CraftingLocation.None shows at every location. Because of the
        /// short-circuiting &amp;&amp;, the visibility script runs only when the location test
        /// passes.
        /// </summary>
        public bool IsVisible(CraftingLocation location)
        {
            return (CraftingLocation == CraftingLocation.None || CraftingLocation == location)
                && ScriptManager.EvaluateExpression(VisibilityConditions);
        }

        /// <summary>
        /// One static slot for all recipes, overwritten by every CanCreate or CanCreateModPartial
        /// call, so it must be read right after the call whose result it explains.
        /// </summary>
        public static WhyCantCreate CantCreateReason { get; private set; }

        /// <summary>
        /// The shorter overloads fill in no target item and a quantity of 1.
        /// </summary>
        public bool CanCreate()
        {
            return CanCreate(null, 1);
        }

        public bool CanCreate(int quantity)
        {
            return CanCreate(null, quantity);
        }

        public bool CanCreate(Item modifyItem)
        {
            return CanCreate(modifyItem, 1);
        }

        /// <summary>
        /// The order of the checks decides which reason is reported when several would fail. Mod
        /// eligibility comes first, then money, creation conditions, skill and ingredients. Money
        /// and ingredient needs scale by multiplier and quantity. For example, a multiplier of 2,
        /// Cost 50 and quantity 3 need 300 money.
        /// </summary>
        public bool CanCreate(Item modifyItem, int quantity)
        {
            CantCreateReason = WhyCantCreate.None;

            if (!CanCreateModPartial(modifyItem))
                return false;

            // Placed after the mod check, so free crafting still cannot put mods on an ineligible
            // item.
            if (FreeRecipes)
                return true;

            int costMultiplier = GetCostMultiplier(modifyItem);
            PlayerInventory inv = GameState.PlayerCharacter.Inventory;

            // A missing inventory is reported as a Cost failure, the same as too little money.
            if (inv == null || inv.Money < (costMultiplier * Cost * quantity))
            {
                CantCreateReason = WhyCantCreate.Cost;
                return false;
            }

            if (!ScriptManager.EvaluateExpression(CreationConditions))
            {
                CantCreateReason = WhyCantCreate.Requirements;
                return false;
            }    

            if (GetSkillRequirement() != null)
            {
                CharacterStats cstats = GameState.PlayerCharacter.GetComponent<CharacterStats>();

                // When the player has no CharacterStats component or the skill is empty, the skill
                // test is skipped and counts as passed.
                if (cstats != null && !Category.SkillRequirement.Skill.IsEmpty())
                {
                    if (!Category.SkillRequirement.IsSkillEnoughWithAssists(cstats))
                    {
                        CantCreateReason = WhyCantCreate.Skill;
                        return false;
                    }
                }
            }

            // Each ingredient is compared against the whole party's count on its own. For example,
            // Quantity 2 with a multiplier of 2 and quantity 3 needs 12 items. The same item
            // listed twice is checked twice against the full count, not summed.
            if (Ingredients != null)
            {
                foreach (var recipeIngredient in Ingredients)
                {
                    if (PartyManager.Instance.GetPartyItemCount(recipeIngredient.Item) < costMultiplier * recipeIngredient.Quantity * quantity)
                    {
                        CantCreateReason = WhyCantCreate.Ingredients;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Recipes that modify nothing pass at once. Otherwise the target must be an Equippable
        /// that IsModifiableItem accepts, and its attached mods must leave room for the mods to
        /// add.
        /// </summary>
        public bool CanCreateModPartial(Item modifyItem)
        {
            CantCreateReason = WhyCantCreate.None;

            if (!DoesModifyItem())
                return true;

            //Recipe modifies something, check that what we're passing isn't null
            Equippable modifyEquippable = modifyItem as Equippable;
            if (modifyEquippable == null)
            {
                CantCreateReason = WhyCantCreate.NotModdable;
                return false;
            }

            if (modifyItem == null)
            {
                if (ModifiableItemsInInventory() == null)
                {
                    CantCreateReason = WhyCantCreate.NotModdable;
                    return false;
                }   
            }
            else if (!IsModifiableItem(modifyItem))
            {
                CantCreateReason = WhyCantCreate.NotModdable;
                return false;
            }

            // Fails when every mod to add is already attached. Because All is true on an empty
            // sequence, a modifying recipe with an empty ItemModsToAdd also ends here with
            // AlreadyHasMod.
            if (ItemModsToAdd.All(im => modifyEquippable.AttachedItemMods.Any(im2 => GameDataUtility.IsInstanceOf(im2, im))))
            {
                CantCreateReason = WhyCantCreate.AlreadyHasMod;
                return false;
            }

            #region Validate Quality Mods
            bool alreadyHasQualityMod = false;
            int qualityModValue = 0;
            int itemTotalCost = 0;

            Dictionary<EnchantCategory, int> existingModTypes = Onyx.DictionaryHelper.CreateWithEnumKey<EnchantCategory, int>();

            foreach(ItemMod existingMod in modifyEquippable.AttachedItemMods)
            {
                if (existingMod.ItemModData.Cost > 0)
                {
                    if (!existingModTypes.ContainsKey(existingMod.ItemModData.EnchantCategory))
                    {
                        existingModTypes.Add(existingMod.ItemModData.EnchantCategory, 1);
                    }
                    else
                        existingModTypes[existingMod.ItemModData.EnchantCategory]++;
                }

                // Finding a second quality mod on the item fails at once; otherwise
                // qualityModValue keeps the cost of the one quality mod.
                if (existingMod.IsQualityMod)
                {
                    //Only one quality mod is allowed per item
                    if (alreadyHasQualityMod)
                    {
                        CantCreateReason = WhyCantCreate.AtMaximumQualityMods;
                        return false;
                    }
                    else
                        alreadyHasQualityMod = true;

                    qualityModValue = existingMod.ItemModData.Cost;
                }

                // Running total of the costs of all attached mods, used as the starting point for
                // the limit check below.
                itemTotalCost += existingMod.ItemModData.Cost;
            }

            foreach (ItemModGameData mod in ItemModsToAdd)
            {
                if (mod.EnchantCategory == EnchantCategory.Quality)
                {
                    // A new quality mod is refused only when the existing one costs strictly more,
                    // so an equal-cost replacement is allowed.
                    if (alreadyHasQualityMod && qualityModValue > mod.Cost)
                    {
                        CantCreateReason = WhyCantCreate.ExistingQualityModIsBetter;
                        return false;
                    }
                }

                
                // A new quality mod replaces the old one, so only the difference is added. For
                // example, attached mods costing 2 (quality) and 4 give 6, and a new quality mod
                // costing 5 brings the total to 6 + 5 - 2 = 9.
                if (ItemModManager.IsModQualityMod(mod) && alreadyHasQualityMod)
                    itemTotalCost += mod.Cost - qualityModValue;
                else
                    itemTotalCost += mod.Cost;

                // The total accumulates across the loop, so earlier mods in the list count against
                // later ones. Only a mod with a positive cost can trip the limit.
                if(mod.Cost > 0 && (Onyx.OnyxInt)itemTotalCost > ItemModManager.MaximumModValue)
                {
                    CantCreateReason = WhyCantCreate.AtMaximumModValue;
                    return false;
                }

                #endregion

            }

            return true;
        }

        /// <summary>
        /// Sums the cost of each non-null mod to add and ignores mods already on any item; an empty
        /// list gives 0.
        /// </summary>
        public int GetItemModEnchantValue()
        {
            int enchantValue = 0;

            foreach (ItemModGameData mod in ItemModsToAdd)
            {
                if(mod != null)
                    enchantValue += mod.Cost;
            }

            return enchantValue;
        }

        public bool Create()
        {
            return Create(null);
        }

        /// <summary>
        /// Returns false without changing anything when a guard or CanCreate fails. In that case
        /// CantCreateReason explains a CanCreate failure.
        /// </summary>
        public bool Create(Item modifyItem)
        {

            //This conditional is for defensive programming, although it shouldn't happen
            if (DoesModifyItem() && modifyItem == null)
                return false;

            if (GameState.PlayerCharacter == null)
                return false;

            PlayerInventory inv = GameState.PlayerCharacter.Inventory;

            if (inv == null)
                return false;

            // Checked with quantity 1, matching the single unit of money and ingredients taken
            // below.
            if (!CanCreate(modifyItem))
                return false;

            Equippable modifyEquippable = modifyItem as Equippable;

            UnityEngine.GameObject previousOwner = null;

            // Placeholder that is used only when the item had an owner and the real slot was
            // recorded.
            EquipmentSlot previousSlot = EquipmentSlot.Waist;

            if (modifyEquippable != null)
            {
                previousOwner = modifyEquippable.EquippedOwner;

                // The item is taken off its owner before its mods change and is put back into the
                // same slot near the end.
                if (previousOwner)
                {
                    previousSlot = modifyEquippable.EquippedSlot;
                    modifyEquippable.UnEquip(previousOwner, previousSlot);
                }
            }

            int costMultiplier = GetCostMultiplier(modifyItem);

            if (!FreeRecipes)
            {
                PlayerInventory pInv = GameState.PlayerCharacter.Inventory;

                // Takes the money for one unit. Ingredients without IsDestroyed are only required
                // by CanCreate and are left in the party's possession.
                pInv.Money -= (costMultiplier * Cost);

                //Ingredients are removed before any products are handed out
                if (Ingredients != null)
                {
                    foreach (RecipeIngredient ing in Ingredients)
                    {
                        if (ing.IsDestroyed)
                            PartyManager.Instance.PartyDestroyItems(ing.Item, ing.Quantity * costMultiplier);
                    }
                }
            }


            #region Recipe Processing

            bool recipeMadeEnchantment = false;
            bool recipeMadeScroll = false;
            bool recipeMadePotion = false;
            bool recipeMadeDrug = false;
            bool recipeMadeAntidote = false;
            bool recipeMadeExplosive = false;
            bool recipeMadeFood = false;
            bool recipeMadeTrap = false;

            if (modifyEquippable != null)
            {
                // Null or empty entries are skipped with an on-screen warning. A mod whose ID is
                // already attached is not attached again, but it still sets recipeMadeEnchantment
                // and is still tracked for achievements.
                foreach (ItemModGameData mod in ItemModsToAdd)
                {
                    if (Onyx.DataObject.IsNullOrEmpty(mod))
                    {
                        UIDebug.LogOnScreenWarning("Recipe '" + DebugName + " has a null Item Mod To Add.", UIDebug.Department.Design, 10f);
                        continue;
                    }

                    if (!modifyEquippable.AttachedItemMods.Any(im => im.ItemModData.ID == mod.ID))
                    {
                        modifyEquippable.AttachItemMod(mod);
                    }

                    recipeMadeEnchantment = true;

                    if (AchievementTracker.Instance)
                    {
                        AchievementTracker.Instance.TrackAndIncrementIfUnique(TrackedAchievementStat.NumUniqueEnchantmentsCreated, mod.DebugName);
                        if (modifyItem.IsFullyEnchanted())
                            AchievementTracker.Instance.ForceSetTrackedStat(TrackedAchievementStat.FullyEnchantedItem, 1);
                    }
                }

                foreach (ItemModGameData mod in ItemModsToRemove)
                {
                    if (Onyx.DataObject.IsNullOrEmpty(mod))
                    {
                        UIDebug.LogOnScreenWarning("Recipe '" + DebugName + " has a null Item Mod To Remove.", UIDebug.Department.Design, 10f);
                        continue;
                    }

                   modifyEquippable.DestroyFirstMod(mod);
                }
            }

            //Products last, after all costs have been taken
            if (Output != null)
            {
                foreach (RecipeProduct prod in Output)
                {
                    // An empty product item yields null here, so it sets no flag, but it is still
                    // passed to AddItemsDiscardLeftovers.
                    ConsumableGameData consumableProduct = prod.Item.IsEmpty() ? null : prod.Item as ConsumableGameData;

                    if (consumableProduct != null)
                    {
                        if (consumableProduct.Type == ConsumableType.Scroll)
                            recipeMadeScroll = true;

                        if (consumableProduct.Type == ConsumableType.Potion)
                            recipeMadePotion = true;

                        if (consumableProduct.Type == ConsumableType.Drug)
                            recipeMadeDrug = true;

                        if (consumableProduct.Type == ConsumableType.Drink)
                            recipeMadeAntidote = true;

                        if (consumableProduct.Type == ConsumableType.Explosive)
                            recipeMadeExplosive = true;

                        if (consumableProduct.Type == ConsumableType.Food)
                            recipeMadeFood = true;

                        if (consumableProduct.Type == ConsumableType.Trap)
                            recipeMadeTrap = true;
                    }

                    // Products go into the player inventory fetched at the start, not into other
                    // party members' inventories.
                    inv.AddItemsDiscardLeftovers(prod.Item, prod.Quantity);
                    if (AchievementTracker.Instance && consumableProduct != null)
                    {
                        if (consumableProduct.Type == ConsumableType.Scroll)
                            AchievementTracker.Instance.TrackAndIncrementIfUnique(TrackedAchievementStat.NumUniqueScrollsCreated, prod.Item.ID.ToString());
                        else if (Consumable.IsFoodType(consumableProduct.Type))
                            AchievementTracker.Instance.TrackAndIncrementIfUnique(TrackedAchievementStat.NumUniqueFoodItemsCreated, prod.Item.ID.ToString());
                        else if (consumableProduct.Type == ConsumableType.Potion)
                            AchievementTracker.Instance.TrackAndIncrementIfUnique(TrackedAchievementStat.NumUniquePotionsCreated, prod.Item.ID.ToString());
                        else if (consumableProduct.Type == ConsumableType.Explosive)
                        {
                            //Bombs are counted on every creation rather than uniquely
                            AchievementTracker.Instance.IncrementTrackedStat(TrackedAchievementStat.NumBombsCreated);
                        }
                    }
                }
            }

            // Re-equips only when the item had an owner before crafting, using the slot saved
            // then.
            if (previousOwner != null && modifyEquippable != null)
                modifyEquippable.Equip(previousOwner, previousSlot);

            // One sound per Create call, picked by fixed priority: enchantment first, then potion,
            // scroll, drug, antidote, explosive, food and trap, with the generic sound when no
            // flag is set.
            if (Onyx.GlobalAudioManager.Instance != null)
            {
                if (recipeMadeEnchantment)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemEnchanted);
                else if (recipeMadePotion)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedPotion);
                else if (recipeMadeScroll)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedScroll);
                else if (recipeMadeDrug)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedDrug);
                else if (recipeMadeAntidote)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedAntidote);
                else if (recipeMadeExplosive)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedExplosive);
                else if (recipeMadeFood)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedFood);
                else if (recipeMadeTrap)
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCraftedPoison);
                else
                    UIAudioManager.Instance.Play(CraftingUIAudioEventType.ItemCrafted);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Weapons match by type, while shields and armor match by having the matching component.
        /// Any item can also match by ID against CanModifySpecificItems. A null item is never
        /// modifiable.
        /// </summary>
        public bool IsModifiableItem(Item item)
        {
            if (item == null)
                return false;

            Equippable eqItem = item as Equippable;
            if (CanModifyWeapons && item is Weapon)
                return true;
            else if (CanModifyShields && eqItem != null && eqItem.GetShieldComponent() != null)
                return true;
            else if (CanModifyArmor && eqItem != null && eqItem.GetArmorComponent() != null)
                return true;

            //Specific items
            for (int i = 0; i < CanModifySpecificItems.Count; ++i)
            {
                if (item.ItemData.ID == CanModifySpecificItems[i].ID)
                    return true;
            }

            return false;
        }

        #region Iterators
        /// <summary>
        /// Lazy iterator that walks the active primary party members in order, skipping null
        /// members or inventories, and yields each item IsModifiableItem accepts. Nothing is read
        /// until the sequence is enumerated.
        /// </summary>
        public IEnumerable<Item> ModifiableItemsInInventory()
        {
            System.Collections.Generic.List<PartyMember> partyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();

            for (int i = 0; i < partyMembers.Count; ++i)
            {
                PartyMember member = partyMembers[i];

                if (member == null)
                    continue;

                Inventory inventory = member.Inventory;

                if (inventory == null)
                    continue;

                foreach(var item in inventory.ItemList)
                {
                    if (IsModifiableItem(item))
                        yield return item;
                }
            }

            yield break;
        }
        #endregion
    }
}
