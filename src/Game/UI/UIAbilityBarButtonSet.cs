/*
 * Builds one group of ability bar buttons for the character picked by the parent selector. The Add
 * methods take that character's abilities, items, weapon sets, hotkeys and components and turn
 * them into buttons through one central AddButton. AddButton gets each button from
 * UIAbilityBar.Instance and records it in m_buttons. Clear gives every recorded button back to
 * that pool, or destroys it when there is no bar instance, and it runs again when this object is
 * destroyed. Several Add methods write to fixed positions in m_buttons, so they expect to be the
 * first buttons added after a Clear. The static predicate factories are the filters that callers
 * pass to AddAbilityButtons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Onyx;

using Game;
using Game.GameData;

namespace Game.UI
{
    public class UIAbilityBarButtonSet : UIParentSelectorListener<CharacterStats>
    {
        /// <summary>
        /// Buttons this set has added since the last Clear, in the order they were added. Clear and
        /// the index lookups use this list, while ButtonCount counts child transforms instead.
        /// </summary>
        [System.NonSerialized]
        private List<UIAbilityBarButton> m_buttons = new List<UIAbilityBarButton>();

        /// <summary>
        /// Set in the Inspector; no code in this class reads it.
        /// </summary>
        [Tooltip("The object to parent clones to.")]
        public GameObject ParentObject;

        /// <summary>
        /// Defaults to 9 on each axis; no code in this class reads it.
        /// </summary>
        public Vector2 FramePadding = new Vector2(9, 9);

        public UIAbilityBarLeaderIcon LeaderIcon;
        public UISprite SetFramingBackground;
        public UISprite Divider;

        /// <summary>
        /// Counts every child of this transform, so it can differ from the number of entries in
        /// m_buttons.
        /// </summary>
        public int ButtonCount
        {
            get { return transform.childCount; }
        }

        /// <summary>
        /// False when there are no children, or when this object's own active flag is off.
        /// activeSelf ignores whether the parents are active.
        /// </summary>
        public bool Active
        {
            get { return ButtonCount > 0 && gameObject.activeSelf; }
        }

        public UIAbilityBarRow Owner { get; set; }

        /// <summary>
        /// Clear runs before the base teardown so the buttons go back to the bar's pool or are
        /// destroyed while this set still holds references to them.
        /// </summary>
        protected override void OnyxDestroy()
        {
            Clear();

            base.OnyxDestroy();
        }

        /// <summary>
        /// Turns the leader icon on before setting it, because HideLeaderIcon may have turned it
        /// off.
        /// </summary>
        public void SetLeaderIcon(CharacterClass characterClass, int spellLevel, UIAbilityBarLeaderIcon.Mode mode)
        {
            LeaderIcon.gameObject.SetActive(true);
            LeaderIcon.Set(characterClass, spellLevel, mode);
        }

        /// <summary>
        /// Same as the class-based overload, but the icon comes from a sprite name and a tooltip
        /// string.
        /// </summary>
        public void SetLeaderIcon(string sprite, string tooltip)
        {
            LeaderIcon.gameObject.SetActive(true);
            LeaderIcon.Set(sprite, tooltip);
        }

        public void HideLeaderIcon()
        {
            LeaderIcon.gameObject.SetActive(false);
        }

        public void SetDividerVisible(bool visible)
        {
            Divider.gameObject.SetActive(visible);
        }

        public void SetFrameBackgroundVisible(bool visible)
        {
            SetFramingBackground.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Gives every recorded button back to UIAbilityBar.Instance when it exists, otherwise
        /// destroys it, and then empties the list. Calling it on an empty set does nothing.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_buttons.Count; i++)
            {
                // if it's null, then we're in Unity Editor and are using Testing.prefabs.
                // just destroy it.
                if (UIAbilityBar.Instance != null)
                {
                    UIAbilityBar.Instance.PoolButton(m_buttons[i]);
                }
                else
                {
                    ResourceManager.DestroyGameObject(m_buttons[i].gameObject);
                }
            }

            m_buttons.Clear();
        }

        /// <summary>
        /// Adds the AI toggle button and then the crafting button. The isSummon argument does not
        /// change the result.
        /// </summary>
        public void AddMiscButtons(bool isSummon)
        {
            AddAICustButton();
            AddCraftingButton();
        }

        /// <summary>
        /// Only non-summons get popouts. In this order they are the current weapon set, quick
        /// items, talk-to (when the character has an NPCInteraction) and talk-to-item (when a
        /// talking item is equipped).
        /// </summary>
        public void AddMiscPopoutButtons(bool isSummon)
        {
            if (isSummon == false)
            {
                AddWeaponSetPopoutButton();
                AddItemsPopoutButton();
                AddTalkToButton();
                AddTalkToItemButton();
            }
        }

        /// <summary>
        /// Adds the same two buttons as AddMiscButtons, in the same order.
        /// </summary>
        public void AddMultiselectionMiscButtons()
        {
            AddAICustButton();
            AddCraftingButton();
        }

        /// <summary>
        /// Adds a single button that opens the weapon sets, and only when the selected character
        /// has Equipment and is a Primary party member. The icon comes from the selected set, or
        /// from the unarmed sprite when the set is missing or empty. The glow comes from the set's
        /// primary weapon when there is one.
        /// </summary>
        public void AddWeaponSetPopoutButton()
        {
            Equipment equipment = ParentSelector.SelectedObject.gameObject.GetComponent<Equipment>();

            if (equipment && PartyManager.Instance.GetPartyMemberType(ParentSelector.SelectedObject) == PartyMemberType.Primary)
            {
                var bgType = UIInventoryBaseGridItem.GlowType.None;
                var weaponSet = equipment.CurrentItems.GetSelectedWeaponSet();
                // Without a primary weapon the glow stays None, even when the set still has a
                // secondary item.
                if (weaponSet != null && weaponSet.PrimaryWeapon != null)
                {
                    var weapon = weaponSet.PrimaryWeapon;
                    bgType = UIInventoryBaseGridItem.GetGlowType(weapon);
                }

                if ((weaponSet != null) && (weaponSet.IsEmpty() == false))
                {
                    AddButton(AbilityBarButtonType.SubmenuWeaponSets, weaponSet.GetSpriteIcon(), bgType);
                }
                else
                {
                    AddButton(AbilityBarButtonType.SubmenuWeaponSets, new SpriteKey(UIAtlasManager.Instance.ItemIcons, "unarmed_S"), null);
                }

                // add roman numeral count
                if (m_buttons[0].CountLabel)
                {
                    m_buttons[0].CountLabel.alpha = 1;

                    for (int i = 0; i < equipment.WeaponSetCount; i++)
                    {
                        if (equipment.GetWeaponSet(i) == weaponSet)
                        {
                            m_buttons[0].CountLabel.text = RomanNumeral.Convert(i + 1);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes through every modal group. A group whose matching abilities pass AnyX(2) becomes
        /// one popout button. Otherwise each matching ability becomes its own cast button, and only
        /// the first of them is a radio button. After that, abilities whose group equals
        /// ModalGroupGameData.Empty are added, and each one is a radio button.
        /// </summary>
        public void AddModalGroupPopoutButtons()
        {
            foreach (ModalGroupGameData modalGroup in CustomGameDataLookup.GetAllModalGroups())
            {
                var isModalAbility = GetIsModalAbilityPredicate(modalGroup);
                var modals = ParentSelector.SelectedObject.AbilityList.GetAbilities(isModalAbility);
                if (modals.AnyX(2))
                {
                    AddModalGroupPopoutButton(modalGroup);
                }
                else
                {
                    AddAbilityButtons(
                        isModalAbility,
                        false,
                        (button, index, ability) =>
                        {
                            button.SetIsRadio(index == 0);
                        },
                        AbilityBarButtonType.CastAbility
                        );
                }
            }

            AddAbilityButtons(
                GetIsModalAbilityPredicate(ModalGroupGameData.Empty),
                false,
                (button, index, ability) =>
                {
                    button.SetIsRadio(true);
                },
                AbilityBarButtonType.CastAbility
                );
        }


        /// <summary>
        /// The button's icon comes from the character's active modal in this group. When none is
        /// active, it comes from the first ability in the list that belongs to the group. If
        /// neither exists, the button keeps the null icon that AddButton gave it.
        /// </summary>
        public void AddModalGroupPopoutButton(ModalGroupGameData modalGroup)
        {
            var button = AddButton(AbilityBarButtonType.SubmenuModalGroup, null, modalGroup);
            var modal = ParentSelector.SelectedObject.GetActiveModal(modalGroup);
            if (modal != null)
            {
                button.SetVisuals(modal, UIInventoryBaseGridItem.GlowType.None);
            }
            else
            {
                for (int i = 0; i < ParentSelector.SelectedObject.AbilityList.Count; i++)
                {
                    var ability = ParentSelector.SelectedObject.AbilityList[i];
                    if (ability.GenericAbilityData.IsModal && ability.GenericAbilityData.ModalGroup.Equals(modalGroup))
                    {
                        button.SetVisuals(ability, UIInventoryBaseGridItem.GlowType.None);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Marked as a radio button, unlike the crafting, enchanting and chants buttons.
        /// </summary>
        public void AddAICustButton()
        {
            var button = AddButton(AbilityBarButtonType.AIToggle, new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_ai_on"), null);
            button.SetIsRadio(true);
        }

        public void AddCraftingButton()
        {
            var button = AddButton(AbilityBarButtonType.Crafting, new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_crafting_on"), null);
            button.SetIsRadio(false);
        }

        public void AddEnchantingButton()
        {
            var button = AddButton(AbilityBarButtonType.Enchanting, new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_enchanting_on"), null);
            button.SetIsRadio(false);
        }

        /// <summary>
        /// Only added when the selected object has an NPCInteraction component, so it can add
        /// nothing.
        /// </summary>
        public void AddTalkToButton()
        {
            if (ParentSelector.SelectedObject.GetComponent<NPCInteraction>())
            {
                var button = AddButton(AbilityBarButtonType.TalkTo);
                button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_talk"), UIInventoryBaseGridItem.GlowType.None);
            }
        }

        /// <summary>
        /// Only added when TalkingItemManager reports a talking item equipped by the selected
        /// object.
        /// </summary>
        public void AddTalkToItemButton()
        {
            GameObject obj = TalkingItemManager.Instance.GetTalkingItemEquippedBy(ParentSelector.SelectedObject.gameObject);
            if (obj != null)
            {
                var button = AddButton(AbilityBarButtonType.TalkToItem);
                button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_talk"), UIInventoryBaseGridItem.GlowType.None);
            }
        }

        /// <summary>
        /// The button is always added. Its target is the grimoire's AttachedItem, or null when
        /// Grimoire.Find finds no grimoire. Its icon is always the fixed edit sprite.
        /// </summary>
        public void AddEditGrimoireButton()
        {
            var grimoire = Grimoire.Find(ParentSelector.SelectedObject.gameObject);
            var button = AddButton(AbilityBarButtonType.EditGrimoire, grimoire == null ? null : grimoire.AttachedItem);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "actionbar_edit_grimoire"), UIInventoryBaseGridItem.GlowType.None);
        }

        public void AddEditChantsButton()
        {
            var button = AddButton(AbilityBarButtonType.EditChants);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "actionbar_edit_chant"), UIInventoryBaseGridItem.GlowType.None);
        }

        public void AddItemsPopoutButton()
        {
            var button = AddButton(AbilityBarButtonType.SubmenuItems);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "quickItems_S"), UIInventoryBaseGridItem.GlowType.None);
        }

        public void AddEmpowerButton()
        {
            var button = AddButton(AbilityBarButtonType.Empower);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "EmpowerSpiral"), UIInventoryBaseGridItem.GlowType.None);
        }

        /// <summary>
        /// The sprite name ends with the enum name of the class, so each CharacterClass value needs
        /// a matching sprite in the ActionBar atlas.
        /// </summary>
        public void AddMartialClassPopoutButton(CharacterClass characterClass)
        {
            var button = AddButton(AbilityBarButtonType.SubmenuClassPoolAbilities, null, characterClass);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "actionBar_TallClass_" + characterClass.ToString()), UIInventoryBaseGridItem.GlowType.None);
        }

        /// <summary>
        /// Goes through spell levels from 1 up to and including the maximum that SpellMax reports.
        /// It adds a popout only for a level where at least one ability passes
        /// GetCanBeShownInSpellBar. A maximum below 1 adds nothing.
        /// </summary>
        public void AddAllSpellLevelPopoutButtons()
        {
            var abilityList = ParentSelector.SelectedObject.AbilityList;
            int maxSpellLevel = SpellMax.Instance.GetMaxSpellLevel(ParentSelector.SelectedObject);
            for (int i = 1; i <= maxSpellLevel; i++)
            {
                var predicate = GetCanBeShownInSpellBar(i);
                if (abilityList.HasAbility(predicate))
                {
                    AddSpellLevelPopoutButton(i);
                }
            }
        }

        /// <summary>
        /// The spell level is passed both as the icon argument and as the target index, and the
        /// target is null. The blank sprite set afterwards replaces the icon given to AddButton.
        /// </summary>
        public void AddSpellLevelPopoutButton(int spellLevel)
        {
            UIAbilityBarButton button = AddButton(AbilityBarButtonType.SubmenuSpells, spellLevel, null, spellLevel, UIInventoryBaseGridItem.GlowType.None);
            button.SetVisuals(new SpriteKey(UIAtlasManager.Instance.ActionBar, "actionbar_spellcast_blank"), UIInventoryBaseGridItem.GlowType.None);
        }

        /// <summary>
        /// Checks only level, passive or modal, and equipment origin. Unlike GetIsSpell, it does
        /// not check the ability's class or ShowOnSpellBar.
        /// </summary>
        public static System.Predicate<GenericAbility> GetCanBeShownInSpellBar(int level)
        {
            return (ability) =>
            {
                return (ability.AbilityLevel == level)
                    && !ability.IsPassiveOrModal
                    && ability.EquippableOrigin == null;
            };
        }

        /// <summary>
        /// Stricter than GetCanBeShownInSpellBar: the ability must also pass ShowOnSpellBar and
        /// belong to the given class.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsSpell(CharacterClass characterClass, int level)
        {
            return (ability) =>
                ShowOnSpellBar(ability)
                && (ability.AbilityLevel == level)
                && ability.AbilityClass == characterClass
                && !ability.IsPassiveOrModal
                && ability.EquippableOrigin == null;
        }

        public void AddChantsPopoutButton()
        {
            var button = AddButton(AbilityBarButtonType.SubmenuChants, new SpriteKey(UIAtlasManager.Instance.ActionBar, "ICO_roar"), null);
            button.SetIsRadio(false);
        }

        /// <summary>
        /// Uses the sorted overload with UiIndex as the key. The sort pass in that overload sets
        /// the radio flag on every sorted button again, which replaces what this setup set. In the
        /// end the chant with the lowest UiIndex comes first and is the only radio button.
        /// </summary>
        public void AddChantButtons()
        {
            AddAbilityButtons(
                (ability) =>
                {
                    // because of multiselect
                    // we can't show matching chants
                    return ability is Chant;
                },
                ability =>
                {
                    return ((Chant)ability).UiIndex;
                },
                false,
                ParentSelector.SelectedObject,
                (button, index, ability) =>
                {
                    button.SetIsRadio(index == 0);
                },
                AbilityBarButtonType.CastAbility
                );
        }

        /// <summary>
        /// Matches modal, non-passive abilities that are not chants, whatever their modal group.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsModalAbilityPredicate()
        {
            return (ability) =>
            {
                return ability.GenericAbilityData.IsModal
                    && (ability is Chant == false)  // they aren't chants
                    && ability.GenericAbilityData.IsPassive == false;
            };
        }

        /// <summary>
        /// Same test as the overload above, but it also requires the ability's ModalGroup to equal
        /// the given group. The Empty group is used to pick up abilities that have no group.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsModalAbilityPredicate(ModalGroupGameData group)
        {
            return (ability) =>
            {
                return ability.GenericAbilityData.IsModal
                    && ability.GenericAbilityData.ModalGroup.Equals(group)
                    && (ability is Chant == false)  // they aren't chants
                    && ability.GenericAbilityData.IsPassive == false;
            };
        }

        /// <summary>
        /// Always adds exactly two WeaponSet buttons, for the primary and the secondary hand. Both
        /// carry the set's position as their target index. A missing set gives two buttons with
        /// empty sprites and null targets. An empty set shows the unarmed sprite in both.
        /// </summary>
        public void AddWeaponSetButtons(int weaponSetIndex)
        {
            Equipment equipment = ParentSelector.SelectedObject.gameObject.GetComponent<Equipment>();
            WeaponSet weaponSet = equipment.GetWeaponSet(weaponSetIndex);
            SpriteKey spriteIcon0 = SpriteKey.Empty;
            SpriteKey spriteIcon1 = SpriteKey.Empty;
            Equippable primaryTarget = null;
            Equippable secondaryTarget = null;
            bool is2hand = false;
            var bgType0 = UIInventoryBaseGridItem.GlowType.None;
            var bgType1 = UIInventoryBaseGridItem.GlowType.None;

            if (weaponSet != null)
            {
                if (weaponSet.IsEmpty() == true)
                {
                    spriteIcon0 = new SpriteKey(UIAtlasManager.Instance.ItemIcons, "unarmed_S");
                    spriteIcon1 = new SpriteKey(UIAtlasManager.Instance.ItemIcons, "unarmed_S");
                }
                else
                {
                    primaryTarget = weaponSet.PrimaryWeapon;
                    if (primaryTarget != null)
                    {
                        spriteIcon0 = primaryTarget.GetSpriteIcon();
                        is2hand = (primaryTarget.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary);
                        bgType0 = UIInventoryBaseGridItem.GetGlowType(primaryTarget);
                    }

                    // A two-handed primary fills the secondary slot too, with the same target,
                    // icon and glow. Any SecondaryWeapon in the set is then ignored.
                    if (is2hand == true)
                    {
                        // primary weapon is 2h, show same icon for secondary
                        secondaryTarget = primaryTarget;
                        spriteIcon1 = spriteIcon0;
                        bgType1 = bgType0;
                    }
                    else if (weaponSet.SecondaryWeapon != null)
                    {
                        secondaryTarget = weaponSet.SecondaryWeapon;
                        spriteIcon1 = secondaryTarget.GetSpriteIcon();
                        bgType1 = UIInventoryBaseGridItem.GetGlowType(secondaryTarget);
                    }
                }
            }

            // Only the second button shows the set number. The first button's label is hidden by
            // setting its alpha to 0.
            var button0 = AddButton(AbilityBarButtonType.WeaponSet, spriteIcon0, primaryTarget, weaponSetIndex, bgType0);
            button0.CountLabel.alpha = 0;

            var button1 = AddButton(AbilityBarButtonType.WeaponSet, spriteIcon1, secondaryTarget, weaponSetIndex, bgType1);
            // Passes the position plus one, so the set at position 0 gets RomanNumeral.Convert(1).
            button1.CountLabel.text = RomanNumeral.Convert(weaponSetIndex + 1);
            button1.CountLabel.alpha = 1;

            if (is2hand == true)
            {
                // dim the second button
                // if the first weapon is 2handed
                m_buttons[1].SetAlpha(0.35f);
            }
        }

        /// <summary>
        /// Adds a retarget button only when the selected object has an AIController.
        /// </summary>
        public void AddCurrentCastButtons()
        {
            AIController controller = ParentSelector.SelectedObject.GetComponent<AIController>();
            if (controller != null)
            {
                AddButton(AbilityBarButtonType.RetargetAbility);
            }
        }

        public static bool GetIsConsumableItem(Item item)
        {
            return (item is Consumable);
        }

        /// <summary>
        /// True for non-passive abilities that come from an equipped item.
        /// </summary>
        public static bool GetIsEquipmentAbility(GenericAbility ability)
        {
            return !ability.GenericAbilityData.IsPassive && (ability.EquippableOrigin != null);
        }

        /// <summary>
        /// Collects every quickbar item that is an Equippable with IsGrimoire set, plus the
        /// equipped GrimoireOrTrinket. The equipped item is added without the IsGrimoire check. The
        /// list is sorted by unique ID so the order stays the same between rebuilds, and only the
        /// first button is a radio button.
        /// </summary>
        public void AddGrimoireButtons()
        {
            var grimoires = new List<Item>();

            QuickbarInventory quickbar = ParentSelector.SelectedObject.GetComponent<QuickbarInventory>();
            if (quickbar != null)
            {
                foreach (Item item in quickbar)
                {
                    var equippable = item as Equippable;
                    if (equippable != null && equippable.IsGrimoire == true)
                    {
                        grimoires.Add(item);
                    }
                }
            }

            Equipment equipment = ParentSelector.SelectedObject.GetComponent<Equipment>();
            if (equipment != null && equipment.CurrentItems.GrimoireOrTrinket != null)
            {
                grimoires.Add(equipment.CurrentItems.GrimoireOrTrinket);
            }

            // sort them
            grimoires.Sort((a, b) => { return a.GetUniqueID().CompareTo(b.GetUniqueID()); });

            // add them
            for (int i = 0; i < grimoires.Count; i++)
            {
                var button = AddButton(AbilityBarButtonType.Grimoire, grimoires[i]);
                button.SetIsRadio(i == 0);
            }
        }

        /// <summary>
        /// Matches non-passive, non-modal, non-equipment abilities of the given class and level
        /// that draw on the class power pool.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsClassPoolAbilityPredicate(CharacterClass characterClass, int level)
        {
            return (ability) =>
            {
                var usageDataValid = (ability.GenericAbilityData.UsageType == CooldownType.ClassPowerPool);
                return usageDataValid
                    && (ability.AbilityLevel == level)
                    && (ability.AbilityClass == characterClass)
                    && !ability.IsPassiveOrModal
                    && (ability.EquippableOrigin == null);
            };
        }

        /// <summary>
        /// Same tests as GetIsClassPoolAbilityPredicate, but for abilities that use the class
        /// accrued resource.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsClassAccruedResourcePredicate(CharacterClass characterClass, int level)
        {
            return (ability) =>
            {
                var usageDataValid = (ability.GenericAbilityData.UsageType == CooldownType.ClassAccruedResource);
                return usageDataValid
                    && (ability.AbilityLevel == level)
                    && (ability.AbilityClass == characterClass)
                    && !ability.IsPassiveOrModal
                    && (ability.EquippableOrigin == null);
            };
        }

        /// <summary>
        /// Picks up abilities that the class-specific predicates leave out. An ability qualifies
        /// when it uses a cooldown, has no class, or belongs to a class the character does not
        /// have. Stolen, passive, modal, equipment and athletics abilities are excluded.
        /// </summary>
        public static System.Predicate<GenericAbility> GetIsOtherAbilityPredicate(CharacterStats stats)
        {
            return (ability) =>
                (ability.StatusEffectGrantingAbility == null)
                && (ability.IsCooldownUsageType || ability.AbilityClass == CharacterClass.None || !stats.HasClass(ability.AbilityClass))
                && !ability.IsPassiveOrModal
                && (ability.EquippableOrigin == null)
                && !IsAthleticsAbility(ability);
        }

        /// <summary>
        /// Matches instances of the global SecondWindAbility.
        /// </summary>
        public static bool IsAthleticsAbility(GenericAbility ability)
        {
            return ability.IsInstanceOf(GlobalReferencesGameData.Instance.SecondWindAbility);
        }

        /// <summary>
        /// An ability counts as stolen when a status effect granted it.
        /// </summary>
        public static bool IsStolenAbility(GenericAbility ability)
        {
            return ability.StatusEffectGrantingAbility != null;
        }

        /// <summary>
        /// Adds the quickbar items that pass the condition, ordered by UiSlot. Null entries are
        /// skipped. A character without a QuickbarInventory gets no buttons.
        /// </summary>
        public void AddQuickItemButtons(System.Func<Item, bool> condition, AbilityBarButtonType action)
        {
            // add generic items
            QuickbarInventory quickbar = ParentSelector.SelectedObject.GetComponent<QuickbarInventory>();
            if (quickbar != null)
            {
                foreach (Item item in quickbar.ItemList.OrderBy((ii) => ii.UiSlot))
                {
                    if (item != null && condition(item))
                    {
                        AddButton(action, item);
                    }
                }
            }
        }

        /// <summary>
        /// Passes no sort key and the selected character to the full overload.
        /// </summary>
        public void AddAbilityButtons(
            System.Predicate<GenericAbility> condition,
            bool removeDuplicates = false,
            System.Action<UIAbilityBarButton, int, GenericAbility> setup = null,
            AbilityBarButtonType action = AbilityBarButtonType.CastAbility)
        {
            AddAbilityButtons(condition, null, removeDuplicates, ParentSelector.SelectedObject, setup, action);
        }

        /// <summary>
        /// Goes through the character's ability list in order. It skips null, hidden and
        /// automatically triggered abilities and those that fail the condition. The rest become
        /// buttons with the given action. The two static buffers are shared by every instance and
        /// cleared at the start of each call, so their contents only last for one call.
        /// </summary>
        public void AddAbilityButtons(
            System.Predicate<GenericAbility> condition,
            System.Func<GenericAbility, int> sortkey,
            bool removeDuplicates,
            CharacterStats stats,
            System.Action<UIAbilityBarButton, int, GenericAbility> setup = null,
            AbilityBarButtonType action = AbilityBarButtonType.CastAbility)
        {
            // add abilities that match the condition
            s_duplicateBuffer.Clear();
            s_abilitySortBuffer.Clear();

            int setupIndex = 0;
            for (int i = 0; i < stats.AbilityList.Abilities.Count; i++)
            {
                GenericAbility ability = stats.AbilityList.Abilities[i];
                if (ability != null && ability.IsVisibleOnUI && !ability.TriggeredAutomatically && condition(ability))
                {
                    // Every added ability's data goes into the buffer, but the buffer is only
                    // checked when removeDuplicates is true. When it is, the first ability that
                    // shares a GenericAbilityData wins.
                    if (removeDuplicates == true && s_duplicateBuffer.Contains(ability.GenericAbilityData))
                        continue;

                    s_duplicateBuffer.Add(ability.GenericAbilityData);

                    // add button
                    var buttonAction = action;
                    
                    var button_ = AddButton(buttonAction, ability);
                    if (sortkey != null)
                    {
                        // Renames the button to its key padded to three digits plus a suffix. For
                        // keys from 0 to 999, ordering by this string then matches the numeric
                        // order; for example, key 7 becomes "007.ActionBarButton".
                        button_.name = sortkey(ability).ToStringInvariant("D3") + ".ActionBarButton";
                        s_abilitySortBuffer.Add(new Tuple<string, Transform, UIAbilityBarButton>(button_.name, button_.transform, button_));
                    }
                    if (setup != null)
                    {
                        // setupIndex counts only the buttons that were added, so index 0 is the
                        // first accepted ability and not the first entry in the list.
                        setup(button_, setupIndex, ability);
                        setupIndex++;
                    }
                }
            }

            // Goes through the sorted buttons from the highest key to the lowest and moves each
            // one to first sibling. The lowest key therefore ends up first. The last button
            // handled, which has the lowest key, is the only one left as a radio button.
            if (sortkey != null && s_abilitySortBuffer.size > 0)
            {
                var buttons = s_abilitySortBuffer.ToArray();
                var ordered = System.Linq.Enumerable.OrderByDescending(buttons, (tuple) => tuple.First);
                for (int i = 0; i < System.Linq.Enumerable.Count(ordered); i++)
                {
                    var tuple = System.Linq.Enumerable.ElementAt(ordered, i);
                    tuple.Second.SetAsFirstSibling();
                    if (i == System.Linq.Enumerable.Count(ordered) - 1)
                    {
                        tuple.Third.SetIsRadio(true);
                    }
                    else
                    {
                        tuple.Third.SetIsRadio(false);
                    }
                }
            }
        }

        /// <summary>
        /// GetOrAddComponent adds CharacterHotkeyBindings to the character if it is missing. Each
        /// bound ID is looked up as an object. IDs that no longer lead to a GenericAbility are
        /// skipped. Button order follows the dictionary's key order.
        /// </summary>
        public void AddHotkeyButtons()
        {
            CharacterStats stats = ParentSelector.SelectedObject;
            var hotkeyBindings = ResourceManager.GetOrAddComponent<CharacterHotkeyBindings>(stats.gameObject);
            if (hotkeyBindings != null && hotkeyBindings.AbilityHotkeys != null)
            {
                foreach (KeyControl hotkey in hotkeyBindings.AbilityHotkeys.Keys)
                {
                    System.Guid id = hotkeyBindings.AbilityHotkeys[hotkey];
                    GenericAbility ability = OnyxObject.FindObjectByID(id) as GenericAbility;
                    if (ability != null)
                    {
                        AddButton(AbilityBarButtonType.CastAbility, ability);
                    }
                }
            }
        }

        /// <summary>
        /// Requires a non-passive spell that does not use an accrued resource and was not granted
        /// by a status effect. Used only by GetIsSpell.
        /// </summary>
        private static bool ShowOnSpellBar(GenericAbility ability)
        {
            return ability != null
                    && ability.IsSpell
                    && ability.GenericAbilityData.IsAccruedResourceUsageType == false
                    && ability.GenericAbilityData.IsPassive == false
                    && ability.StatusEffectGrantingAbility == null;
        }

        [System.NonSerialized]
        private static System.Collections.Generic.HashSet<Game.GameData.GenericAbilityGameData> s_duplicateBuffer = new System.Collections.Generic.HashSet<GenericAbilityGameData>();

        [System.NonSerialized]
        private static BetterList<Tuple<string, Transform, UIAbilityBarButton>> s_abilitySortBuffer = new BetterList<Tuple<string, Transform, UIAbilityBarButton>>();

        /// <summary>
        /// The short overloads all fill in a target index of -1. Only the Item overload works out a
        /// glow from the target; the others use None unless a glow is passed in.
        /// </summary>
        private UIAbilityBarButton AddButton(AbilityBarButtonType action)
        {
            return AddButton(action, null, null, -1, UIInventoryBaseGridItem.GlowType.None);
        }

        private UIAbilityBarButton AddButton(AbilityBarButtonType action, Item target)
        {
            return AddButton(action, target, target, -1, UIInventoryBaseGridItem.GetGlowType(target));
        }

        private UIAbilityBarButton AddButton(AbilityBarButtonType action, IIcon target)
        {
            return AddButton(action, target, target, -1, UIInventoryBaseGridItem.GlowType.None);
        }

        private UIAbilityBarButton AddButton(AbilityBarButtonType action, object icon, object target)
        {
            return AddButton(action, icon, target, -1, UIInventoryBaseGridItem.GlowType.None);
        }

        private UIAbilityBarButton AddButton(AbilityBarButtonType action, IIcon target, UIInventoryBaseGridItem.GlowType bgType)
        {
            return AddButton(action, target, target, -1, bgType);
        }

        /// <summary>
        /// Every button goes through here. It gets a button from the bar, which requires
        /// UIAbilityBar.Instance to exist, unlike Clear. It records the button, then sets the
        /// action, alpha, background and visuals. Alpha goes back to 1 because AddWeaponSetButtons
        /// can dim a button and Clear returns buttons to the pool.
        /// </summary>
        private UIAbilityBarButton AddButton(AbilityBarButtonType action, object icon, object target, int targetIndex, UIInventoryBaseGridItem.GlowType bgType)
        {
            UIAbilityBarButton clone = AllocateButton(action, target);
            clone.Owner = this;
            m_buttons.Add(clone);

            clone.SetAction(action, target, targetIndex);
            clone.SetAlpha(1f);
            clone.ShowModItemBackground(bgType);

            clone.SetVisuals(icon, bgType);

            return clone;
        }

        private UIAbilityBarButton AllocateButton(AbilityBarButtonType action, object target)
        {
            return UIAbilityBar.Instance.AllocateButton(this, action, target);
        }

        /// <summary>
        /// Asks every button in m_buttons to refresh its hotkey.
        /// </summary>
        public void RefreshHotkeys()
        {
            foreach (var button in m_buttons)
            {
                button.RefreshHotkey();
            }
        }

        /// <summary>
        /// Searches m_buttons for this exact button and returns its position in the list. It
        /// returns -1 when the button is not there, for example after a Clear.
        /// </summary>
        public int GetButtonIndex(UIAbilityBarButton button)
        {
            for (int i = 0; i < m_buttons.Count; i++)
            {
                if (button == m_buttons[i])
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns null when the index is at or past the end of the list, or when the button at
        /// that position is turned off.
        /// </summary>
        public UIAbilityBarButton GetButtonByIndex(int index)
        {
            if (index < m_buttons.Count &&
                m_buttons[index].gameObject.activeSelf)
            {
                return m_buttons[index];
            }

            return null;
        }
    }
}
