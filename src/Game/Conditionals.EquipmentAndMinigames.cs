/*
 * Script conditionals each answer a yes/no question for the scripting system, usually about the
 * object named by a GUID parameter, and the attributes describe them to the script editor. Most
 * follow one path: resolve the GUID to a component, then read a property from it or compare a
 * value through the shared CompareInt or CompareFloat helpers. Lookups through
 * TryGetComponentByGuid are null-checked so that a missing component makes the answer false, while
 * lookups through GetComponentByGuid are used directly. The minigame and crafting checks read
 * static game or UI state instead of an object. The creature-in-range checks pass their extra
 * arguments to private filter helpers through static fields, so each public method writes those
 * fields before it starts the range query that reads them.
 */
using Game.GameData;
using Game.Minigames;
using Game.UI;
using Onyx;
using System;
using UnityEngine;

namespace Game
{
    public static partial class Conditionals
    {
        #region Equipment

        /// <summary>
        /// Check if the primary attack is a ranged weapon
        /// </summary>
        [ConditionalScript("Is Ranged Weapon Equipped In Primary Slot", "Conditionals\\Items")]
        [ScriptDisplayString("IsRangedWeaponEquippedInPrimarySlotGetString")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsRangedWeaponEquippedInPrimarySlot(Guid objectGuid)
        {
            // TryGetComponentByGuid may return null, so the null check below is what turns an
            // object without Equipment into a false result instead of an exception.
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // The `is` test is also false when PrimaryAttack is null, so an empty primary slot
            // needs no separate check.
            return equipment != null && equipment.PrimaryAttack is AttackRanged;
        }

        /// <summary>
        /// Display text for the editor: a fixed entry from the GUI string table that does not
        /// depend on the object passed in.
        /// </summary>
        public static string IsRangedWeaponEquippedInPrimarySlotGetString(Guid objectGuid)
        {
            return GuiStringTable.GetText(1367);
        }

        /// <summary>
        /// Check if a melee weapon is equipped in the secondary slot
        /// </summary>
        [ConditionalScript("Is Melee Weapon Equipped In Secondary Slot", "Conditionals\\Items")]
        [ScriptDisplayString("IsMeleeWeaponEquippedInPrimarySlotGetString")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsMeleeWeaponEquippedInSecondarySlot(Guid objectGuid)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // Only the current SecondaryAttack is tested, so a melee weapon in an inactive weapon
            // set does not count here.
            return equipment != null && equipment.SecondaryAttack is AttackMelee;
        }

        /// <summary>
        /// Check if a ranged weapon is equipped in the secondary slot
        /// </summary>
        [ConditionalScript("Is Ranged Weapon Equipped In Secondary Slot", "Conditionals\\Items")]
        [ScriptDisplayString("IsRangedWeaponEquippedInPrimarySlotGetString")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsRangedWeaponEquippedInSecondarySlot(Guid objectGuid)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // Same pattern as the melee check above, but matching AttackRanged; a null
            // SecondaryAttack fails the `is` test and gives false.
            return equipment != null && equipment.SecondaryAttack is AttackRanged;
        }

        /// <summary>
        /// Check if the primary attack uses a 2-handed weapon
        /// </summary>
        [ConditionalScript("Is Two Hand Weapon Equipped", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsTwoHandWeaponEquipped(Guid objectGuid)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // Relies on Equipment's IsWieldingTwoHandedWeapon flag rather than inspecting the
            // slots itself; no Equipment component means false.
            return equipment != null && equipment.IsWieldingTwoHandedWeapon;
        }

        /// <summary>
        /// Check if the primary attack in the weaponset is a melee weapon
        /// </summary>
        [ConditionalScript("Is Melee Weapon In Weapon Set Primary Slot", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("WeaponSet", "Weapon Set to check (zero based)", 0)]
        public static bool IsMeleeWeaponInWeaponSetPrimarySlot(Guid objectGuid, int weaponSet)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // The weapon set index is zero based and bounded above by WeaponSetCount: with 2 sets,
            // indices 0 and 1 are looked up and 2 returns false without indexing the WeaponSets
            // array.
            if (equipment != null && weaponSet < equipment.WeaponSetCount)
            {
                // This reads the stored weapon set, not the active attack, so it works for sets
                // the character is not currently using; an empty slot yields null.
                Equippable equippable = equipment.CurrentItems.WeaponSets[weaponSet].PrimaryWeapon;
                // All three tests must pass: an Equippable that is not a Weapon gives false even
                // if its Attack is melee, and a Weapon with a ranged Attack also gives false.
                if (equippable != null && equippable is Weapon && equippable.Attack is AttackMelee)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the secondary attack in the weaponset is a melee weapon
        /// </summary>
        [ConditionalScript("Is Melee Weapon In Weapon Set Secondary Slot", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("WeaponSet", "Weapon Set to check (zero based)", 0)]
        public static bool IsMeleeWeaponInWeaponSetSecondarySlot(Guid objectGuid, int weaponSet)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            if (equipment != null && weaponSet < equipment.WeaponSetCount)
            {
                // Same as the primary-slot version but reads SecondaryWeapon of the chosen set.
                Equippable equippable = equipment.CurrentItems.WeaponSets[weaponSet].SecondaryWeapon;
                if (equippable != null && equippable is Weapon && equippable.Attack is AttackMelee)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the primary attack in the weaponset is a ranged weapon
        /// </summary>
        [ConditionalScript("Is Ranged Weapon In Weapon Set Primary Slot", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("WeaponSet", "Weapon Set to check (zero based)", 0)]
        public static bool IsRangedWeaponInWeaponSetPrimarySlot(Guid objectGuid, int weaponSet)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            if (equipment != null && weaponSet < equipment.WeaponSetCount)
            {
                // Reads the primary slot of the chosen set; the set index is bounded the same way
                // as the melee variants.
                Equippable equippable = equipment.CurrentItems.WeaponSets[weaponSet].PrimaryWeapon;
                if (equippable != null && equippable is Weapon && equippable.Attack is AttackRanged)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the secondary attack in the weaponset is a ranged weapon
        /// </summary>
        [ConditionalScript("Is Ranged Weapon In Weapon Set Secondary Slot", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("WeaponSet", "Weapon Set to check (zero based)", 0)]
        public static bool IsRangedWeaponInWeaponSetSecondarySlot(Guid objectGuid, int weaponSet)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            if (equipment != null && weaponSet < equipment.WeaponSetCount)
            {
                // Reads the secondary slot of the chosen set and requires an AttackRanged attack.
                Equippable equippable = equipment.CurrentItems.WeaponSets[weaponSet].SecondaryWeapon;
                if (equippable != null && equippable is Weapon && equippable.Attack is AttackRanged)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the item category rather than the attack kind: the Weapon in the chosen set's
        /// primary slot must have an EquipmentType equal to the requested WeaponType, whose editor
        /// default is None.
        /// </summary>
        [ConditionalScript("Is Weapon Type In Weapon Set Primary Slot", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("WeaponSet", "Weapon Set to check (zero based)", 0)]
        [ScriptParam2("Weapon Type", "Type of Weapon", WeaponType.None)]
        public static bool IsWeaponTypeInWeaponSetPrimarySlot(Guid objectGuid, int weaponSet, WeaponType weaponType)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            if (equipment != null && weaponSet < equipment.WeaponSetCount)
            {
                Equippable equippable = equipment.CurrentItems.WeaponSets[weaponSet].PrimaryWeapon;
                // The Weapon type test runs before the EquipmentType comparison, so a non-weapon
                // Equippable never matches even when its EquipmentType equals the requested value.
                if (equippable != null && equippable is Weapon && equippable.EquipmentType == weaponType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the equipment was locked
        /// </summary>
        [ConditionalScript("Is Equipment Locked", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsEquipmentLocked(Guid objectGuid)
        {
            // The lock flag lives on CharacterStats, not on Equipment, so this conditional
            // resolves a different component from its neighbours.
            CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            // The Unity object bool conversion is false for a null or destroyed component, so
            // those cases fall through to false.
            if (characterStats && characterStats.IsEquipmentLocked)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if any grimoire is equipped
        /// </summary>
        [ConditionalScript("Has Grimoire", "Conditionals\\Items")]
        [ScriptParam0("Object", "Object to check if any grimoire is equipped.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool HasGrimoire(Guid objectGuid)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);

            // Each link in the chain is checked before use; the GrimoireOrTrinket slot can hold an
            // item that is not a grimoire, so IsGrimoire decides the result.
            if (equipment != null && equipment.CurrentItems != null
                && equipment.CurrentItems.GrimoireOrTrinket != null
                && equipment.CurrentItems.GrimoireOrTrinket.IsGrimoire)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if a shield is equipped
        /// </summary>
        [ConditionalScript("Is Shield Equipped", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsShieldEquipped(Guid objectGuid)
        {
            // Without an Equipment component the answer is false; otherwise the question is passed
            // to Equipment.HasShieldEquipped.
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            if (equipment == null)
                return false;

            return equipment.HasShieldEquipped();
        }

        /// <summary>
        /// Check if any armor is equipped
        /// </summary>
        [ConditionalScript("Is Armor Equipped", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsArmorEquipped(Guid objectGuid)
        {
            Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
            // Armor here means only the Chest slot: any item there counts as armor, and other
            // slots are not consulted.
            if (equipment != null && equipment.CurrentItems != null && equipment.CurrentItems.Chest != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Is naked will return false if armor is equipped, if no armor is equipped this will return true
        /// </summary>
        [ConditionalScript("Is Naked", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsNaked(Guid objectGuid)
        {
            // Plain negation of IsArmorEquipped, so an object with no Equipment component at all
            // counts as naked and returns true.
            return !IsArmorEquipped(objectGuid);
        }
        #endregion

        #region Soulbinding Items
        /// <summary>
        /// Check if an item soulbinding stage is equal to the compare value.
        /// </summary>
        [ConditionalScript("Is Soulbind Item Stage", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam2("Stage", "Compare the item soulbind stage against this value.", 0)]
        public static bool IsSoulbindStage(Guid objectGuid, Operator comparisonOperator, int stage)
        {
            // The TalkingItem holds the soulbinding state; the Unity bool conversion makes a
            // missing or destroyed component give false before any comparison.
            TalkingItem talking = Scripts.TryGetComponentByGuid<TalkingItem>(objectGuid);
            // The item's current stage is the left operand and the script value the right, so the
            // editor default of GreaterThanOrEqualTo asks whether the item has reached at least
            // the given stage.
            return (talking && CompareInt(talking.GetSoulbindStage(), stage, comparisonOperator));
        }

        /// <summary>
        /// Check if soulbind item stage progress matches some number
        /// </summary>
        [ConditionalScript("Is Soulbind Item Progress", "Conditionals\\Items")]
        [ScriptParam0("Object", "object", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Type", "UnlockType.", SoulbindUnlockType.Kills)]
        [ScriptParam2("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam3("Progress", "Compare the current stage progress count against this value.", 0)]
        public static bool IsSoulbindProgress(Guid objectGuid, SoulbindUnlockType type, Operator comparisonOperator, int progress)
        {
            // Same lookup as the stage check; progress is read per SoulbindUnlockType, so each
            // unlock type keeps its own count.
            var talking = Scripts.TryGetComponentByGuid<TalkingItem>(objectGuid);
            // The progress count for the chosen unlock type is the left operand and the script
            // value the right, as in the stage check.
            return (talking && CompareInt(talking.GetSoulbindProgress(type), progress, comparisonOperator));
        }
        #endregion

		#region Crafting

        /// <summary>
        /// Recipe conditional: it has no object parameter and inspects the item currently targeted
        /// by the crafting UI.
        /// </summary>
        [ConditionalScript("(Recipe) Has Item Mod", "Conditionals\\Items")]
        [ScriptParam0("Item Mod", "The item mod to check.", "", "8fdce117-e860-4ebc-8f36-6ce55c49f13c", Scripts.BrowserType.GameData)]
        public static bool HasItemMod(Guid itemModGuid)
        {
            // Outside the crafting screen there is no UICraftingManager instance, so the condition
            // is false.
            if (UICraftingManager.Instance == null)
            {
                return false;
            }

            // this is a little hackish since the conditional doesn't context the recipe :/
            Equippable equippable = UICraftingManager.Instance.EnchantTarget as Equippable;
            // The `as` casts give null for targets that are not Equippable; the tooltip target
            // serves as a second source when there is no enchant target.
            Equippable tooltipEquippable = UICraftingManager.Instance.EnchantTooltipTarget as Equippable;

            // With neither target set there is nothing to inspect, so the mod lookup is skipped.
            if (equippable == null && tooltipEquippable == null)
            {
                return false;
            }

            ItemModGameData mod = Scripts.GetGameDataByGuid<ItemModGameData>(itemModGuid);
            // A missing or empty item mod record makes the condition false instead of asking the
            // item about it.
            if (DataObject.IsNullOrEmpty(mod))
            {
                return false;
            }

            // The enchant target wins when both are set; the tooltip target is used only when the
            // enchant target is null, which the check above guarantees is then non-null.
            return equippable != null ? equippable.HasItemMod(mod) : tooltipEquippable.HasItemMod(mod);
        }
		#endregion
        #region Dozens

        /// <summary>
        /// Minigame checks read static Dozens state, not an object, so the answer reflects whatever
        /// rolls are currently stored there.
        /// </summary>
        [ConditionalScript("Dozens Game Player Result Is", "Conditionals\\Minigame")]
        [ScriptParam0("Result", "Result to check for.", Dozens.Result.TALKERS)]
        public static bool DozensGamePlayerResultIs(Dozens.Result result)
        {
            // ContestantRolls is indexed by the Contestant enum cast to int; PLAYER selects the
            // player's roll, whose ResultType is compared with the requested result.
            return Dozens.ContestantRolls[(int)Contestant.PLAYER].ResultType == result;
        }

        [ConditionalScript("Dozens Game Opponent Result Is", "Conditionals\\Minigame")]
        [ScriptParam0("Result", "Result to check for.", Dozens.Result.TALKERS)]
        public static bool DozensGameOpponentResultIs(Dozens.Result result)
        {
            // Same as the player check, with the OPPONENT index into ContestantRolls.
            return Dozens.ContestantRolls[(int)Contestant.OPPONENT].ResultType == result;
        }

        [ConditionalScript("Dozens Game Is Player Winning", "Conditionals\\Minigame")]
        public static bool DozensGamePlayerWinning()
        {
            // Who is winning is decided inside Dozens.WinnerIs; this only names the contestant.
            return Dozens.WinnerIs(Contestant.PLAYER);
        }

        [ConditionalScript("Dozens Game Is Opponent Winning", "Conditionals\\Minigame")]
        public static bool DozensGameOpponentWinning()
        {
            return Dozens.WinnerIs(Contestant.OPPONENT);
        }

        [ConditionalScript("Dozens Game Is Tied", "Conditionals\\Minigame")]
        public static bool DozensGameIsTied()
        {
            // The tie test is delegated to Dozens.IsTied.
            return Dozens.IsTied();
        }

        #endregion
        #region Orlans

        /// <summary>
        /// Orlan's Head checks follow the Dozens pattern, reading static OrlansHead state.
        /// </summary>
        [ConditionalScript("Orlan Game Is Player Winning", "Conditionals\\Minigame")]
        public static bool OrlanGamePlayerWinning()
        {
            return OrlansHead.WinnerIs(Contestant.PLAYER);
        }

        [ConditionalScript("Orlan Game Player Result Is", "Conditionals\\Minigame")]
        [ScriptParam0("Result", "The result to check against.", OrlansHead.Result.MISS)]
        public static bool OrlanGamePlayerResultIs(OrlansHead.Result result)
        {
            // ContestantResults stores a Result per contestant, indexed by the Contestant enum
            // cast to int.
            return OrlansHead.ContestantResults[(int)Contestant.PLAYER] == result;
        }

        [ConditionalScript("Orlan Game Is Opponent Winning", "Conditionals\\Minigame")]
        public static bool OrlanGameOpponentWinning()
        {
            return OrlansHead.WinnerIs(Contestant.OPPONENT);
        }

        [ConditionalScript("Orlan Game Opponent Result Is", "Conditionals\\Minigame")]
        [ScriptParam0("Result", "The result to check against.", OrlansHead.Result.MISS)]
        public static bool OrlanGameOpponentResultIs(OrlansHead.Result result)
        {
            // Opponent counterpart of the player result check, using the OPPONENT index.
            return OrlansHead.ContestantResults[(int)Contestant.OPPONENT] == result;
        }

        [ConditionalScript("Orlan Game Is Tied", "Conditionals\\Minigame")]
        public static bool OrlanGameIsTied()
        {
            // The tie test is delegated to OrlansHead.IsTied.
            return OrlansHead.IsTied();
        }

        [ConditionalScript("Orlan Game Round Count Is", "Conditionals\\Minigame")]
        [ScriptParam0("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam1("Value", "Value to check against.", 3)]
        public static bool OrlanGameRoundCountIs(Operator op, int value)
        {
            // The stored round count is the left operand; with the defaults GreaterThanOrEqualTo
            // and 3 it asks whether at least three rounds have been recorded.
            return CompareInt(OrlansHead.RoundCount, value, op);
        }

        #endregion
        #region OCL
        /// <summary>
        /// Check if the OCL is in a specified state
        /// </summary>
        [ConditionalScript("Is OCL In A State", "Conditionals\\OCL")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("State to test", "State", OCLState.Closed)]
        public static bool IsOCLInState(Guid objectGuid, OCLState state)
        {
            // The component is used without a null check, so the object is expected to carry an
            // OCL.
            OCL ocl = Scripts.GetComponentByGuid<OCL>(objectGuid);
            // Compares the OCL's CurrentState with the requested OCLState, whose editor default is
            // Closed.
            return ocl.CurrentState == state;
        }

        [ConditionalScript("Is OCL Sealed", "Conditionals\\OCL")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsOCLSealed(Guid objectGuid)
        {
            OCL ocl = Scripts.GetComponentByGuid<OCL>(objectGuid);
            // Returns the OCL's Sealed flag; this is read separately from CurrentState.
            return ocl.Sealed;
        }

        [ConditionalScript("Is OCL Owned", "Conditionals\\OCL")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsOwned(Guid objectGuid)
        {
            OCL ocl = Scripts.GetComponentByGuid<OCL>(objectGuid);
            // Returns the OCL's IsOwned flag; like the other OCL checks it expects the object to
            // have an OCL.
            return ocl.IsOwned;
        }

        [ConditionalScript("Is OCL Forbidden to Friendly", "Conditionals\\OCL")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsForbidden(Guid objectGuid)
        {
            OCL ocl = Scripts.GetComponentByGuid<OCL>(objectGuid);
            // Returns ForbiddenToFriendly, the OCL flag the editor label calls forbidden to
            // friendly.
            return ocl.ForbiddenToFriendly;
        }
        #endregion
        #region OVS
        [ConditionalScript("(OVS) Is Damage Keyword", "Conditionals\\OVS")]
        [ScriptParam0("Object", "Object to test.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Keyword", "The keyword type to check", "", "09e6580a-15ce-451c-9abc-210d2dcfddb4", Scripts.BrowserType.GameData)]
        public static bool IsDamageKeyword(Guid objectGuid, Guid keywordGuid)
        {
            // The keyword record is looked up first and passed as is; judging whether it matches
            // is left to OVS.CheckDamageKeyword.
            KeywordGameData keyword = Scripts.GetGameDataByGuid<KeywordGameData>(keywordGuid);
            OVS ovs = Scripts.GetComponentByGuid<OVS>(objectGuid);
            return ovs.CheckDamageKeyword(keyword);
        }

        [ConditionalScript("(OVS) Is Damage Type", "Conditionals\\OVS")]
        [ScriptParam0("Object", "Object to test.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Damage Type", "The damage type to check.", DamageType.None)]
        public static bool IsDamageType(Guid objectGuid, DamageType damageType)
        {
            OVS ovs = Scripts.GetComponentByGuid<OVS>(objectGuid);
            // The DamageType match is decided inside OVS.CheckDamageType.
            return ovs.CheckDamageType(damageType);
        }

        [ConditionalScript("(OVS) Is State", "Conditionals\\OVS")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("State", "The state to check against", "", "1aed5ac4-a519-4081-b27c-4c97f1d18c30", Scripts.BrowserType.GameData)]
        public static bool IsOVSState(Guid objectGuid, Guid stateName)
        {
            OVS ovs = Scripts.GetComponentByGuid<OVS>(objectGuid);
            // Compares the OVS's CurrentStateName with the VisualStateNameGameData record resolved
            // from the GUID parameter.
            return ovs.CurrentStateName == Scripts.GetGameDataByGuid<VisualStateNameGameData>(stateName);
        }

        #endregion // OVS

        #region PlayerTargeting

        [ConditionalScript("Is Friendly", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Target", "Target to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool IsFriendly(Guid objectGuid)
        {
            // Friendliness is judged between the special "this" character and the target; if that
            // character has no Faction, the answer is false.
            Faction faction = Scripts.TryGetComponentByGuid<Faction>(SpecialCharacterInstanceID.ThisGuid);
            if (faction != null)
            {
                // First direction: the "this" character must not be hostile to the target object.
                if (!faction.IsHostile(InstanceID.GetObjectByID(objectGuid)))
                {
                    Faction target = Scripts.TryGetComponentByGuid<Faction>(objectGuid);
                    // Second direction: a target with no Faction is treated as friendly, otherwise
                    // it must not be hostile back. Example: the caller is not hostile and the
                    // target is hostile to the caller, so the result is false; the same case with
                    // a target lacking a Faction gives true.
                    if (target == null || !target.IsHostile(InstanceID.GetObjectByID(SpecialCharacterInstanceID.ThisGuid)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [ConditionalScript("Is Dominated", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Target", "Target to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool IsDominated(Guid objectGuid)
        {
            Faction faction = Scripts.TryGetComponentByGuid<Faction>(objectGuid);
            // Domination is read from the target's own Faction; no Faction means false.
            return faction != null && faction.IsDominated;
        }

        [ConditionalScript("Is Summoned", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Target", "Target to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool IsSummoned(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            // Only the Summoned type counts; other AISummonType values, such as AnimalCompanion,
            // give false.
            return aiController != null && aiController.SummonType == AISummonType.Summoned;
        }

        [ConditionalScript("Is Caster's Animal Companion", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Target", "Target to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool IsCastersAnimalCompanion(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            // Both tests are needed: the target must be an animal companion and its Summoner must
            // be the same GameObject as the special "this" character, so another character's
            // companion gives false.
            return aiController != null
                && aiController.SummonType == AISummonType.AnimalCompanion
                && aiController.Summoner == InstanceID.GetObjectByID(SpecialCharacterInstanceID.ThisGuid);
        }

        [ConditionalScript("(TODO) Is Enemies in Attack Range Count", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Count", "The number to compare against.", 1)]
        [ScriptDisplayString("IsEnemyInAttackRangeCountGetString")]
        public static bool IsEnemyInAttackRangeCount(Guid objectGuid, Operator op, int value)
        {
            float range = 0.0f;
            AttackBase attack = null;

            if (attack != null)
                range = attack.TotalAttackDistance;

            if (range == 0.0f)  // must be an equipped weapon
                return false;

            Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
            int count = GameUtilities.CountCreaturesInRange(CreaturesInRangeParams.HostilesInRange(faction, range));
            return CompareInt(count, value, op);
        }
        public static string IsEnemyInAttackRangeCountDisplayString(Guid objectGuid, Operator op, int value)
        {
            string displayString = GuiStringTable.GetText(1356);
            return StringUtility.Format(displayString, value);
        }

        [ConditionalScript("(TODO) Is Ally in Friendly Radius Count", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Count", "The number to compare against.", 1)]
        public static bool IsAllyInFriendlyRadiusCount(Guid objectGuid, Operator op, int value)
        {
            float range = 0.0f;
            AuraAbility aura = null;

            if (aura != null)
                range = aura.AdjustedAuraRadius;

            if (range == 0.0f)
                return false;

            Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
            int count = GameUtilities.CountCreaturesInRange(CreaturesInRangeParams.FriendliesInRange(faction, range));
            return CompareInt(count, value, op);
        }

        [ConditionalScript("Is Target Owner", "Conditionals\\PlayerTargeting")]
        [ScriptDisplayString("IsTargetOwnerGetString")]
        public static bool IsTargetOwner()
        {
            // Both GUIDs come from the special-character slots for Target and Owner rather than
            // from a script parameter.
            Guid targetGuid = SpecialCharacterInstanceID.GetSpecialGUID(SpecialCharacterInstanceID.SpecialCharacterInstance.Target);
            Guid ownerGuid = SpecialCharacterInstanceID.GetSpecialGUID(SpecialCharacterInstanceID.SpecialCharacterInstance.Owner);

            GameObject target = InstanceID.GetObjectByID(targetGuid);
            GameObject owner = InstanceID.GetObjectByID(ownerGuid);

            // This guard keeps two unresolved slots from counting as a match: without it, null ==
            // null would return true.
            if (target == null || owner == null)
            {
                return false;
            }

            // True only when Target and Owner resolve to the same GameObject.
            return target == owner;
        }
        public static string IsTargetOwnerGetString()
        {
            // Fixed display text from the GUI string table.
            return GuiStringTable.GetText(1358);
        }

        /// <summary>
        /// Range-query filter helper: a creature matches when its AI controller's CurrentTarget
        /// equals s_hasTargetTarget, which IsAllyInFriendlyRadiusWithSameTarget writes before its
        /// query; a creature with no AIController never matches.
        /// </summary>
        private static bool HasTarget(Faction faction)
        {
            AIController controller = faction.AIController;
            return controller != null && controller.CurrentTarget == s_hasTargetTarget;
        }

        [ConditionalScript("(TODO) Is Ally in Friendly Radius With Same Target", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptDisplayString("IsAllyInFriendlyRadiusWithSameTargetGetString")]
        public static bool IsAllyInFriendlyRadiusWithSameTarget(Guid objectGuid)
        {
            float range = 0.0f;
            AuraAbility aura = null;

            if (aura != null)
                range = aura.AdjustedAuraRadius;

            AIController controller = Scripts.GetComponentByGuid<AIController>(objectGuid);
            if (range > 0.0f && controller != null)
            {
                s_hasTargetTarget = controller.CurrentTarget;
                var param = CreaturesInRangeParams.FriendliesInRange(controller.gameObject, range);
                param.Predicate = s_hasTargetPredicate;
                return GameUtilities.HasCreatureInRange(param);
            }
            return false;
        }
        public static string IsAllyInFriendlyRadiusWithSameTargetGetString(Guid objectGuid)
        {
            return GuiStringTable.GetText(1361);
        }

        #endregion // PlayerTargeting

        #region PlayerInCombat

        /// <summary>
        /// Range-query filter helper that reads the operator and threshold from static fields,
        /// which IsCastingEnemyInRange writes before its query.
        /// </summary>
        private static bool HasCastingDurationAtLeast(Faction faction)
        {
            AIController controller = faction.AIController;
            // The Unity bool conversion skips creatures whose controller is missing or destroyed.
            if (controller)
            {
                Onyx.AIBehavior behaviour = controller.BehaviorStack.CurrentBehavior;
                if (behaviour != null && behaviour.CurrentState != null)
                {
                    // Only an AttackIntroState counts as casting here. Its remaining time is the
                    // left operand, so with GreaterThan and 1.0 a creature with 1.5 seconds left
                    // matches and one with 0.5 does not.
                    Game.AI.AttackIntroState state = behaviour.CurrentState as Game.AI.AttackIntroState;
                    return state != null && CompareFloat(state.GetRemainingTime(), s_hasCastingDurationAtLeastTime, s_hasCastingDurationAtLeastOperator);
                }
            }
            return false;
        }

        [ConditionalScript("Is Casting Enemy In Range", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Object", "Object to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Range", "The range to check.", 10)]
        [ScriptParam2("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam3("Time Remaining", "The cast time remaining.", 1.0f)]
        public static bool IsCastingEnemyInRange(Guid objectGuid, int range, Operator op, float timeRemaining)
        {
            // A zero range returns false before any static field is written or any query is run.
            if (range == 0)
            {
                return false;
            }

            // HasCastingDurationAtLeast reads these two fields, so they are written before
            // HasCreatureInRange starts.
            s_hasCastingDurationAtLeastOperator = op;
            s_hasCastingDurationAtLeastTime = timeRemaining;
            Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
            var param = CreaturesInRangeParams.HostilesInRange(faction, range);
            // Untargetable hostiles are excluded, so they never satisfy the condition even while
            // casting.
            param.IncludeUntargetable = false;
            param.Predicate = s_hasCastingDurationAtLeastPredicate;
            return GameUtilities.HasCreatureInRange(param);
        }

        /// <summary>
        /// Determine if this charcter is casting or attacking with the specified ability
        /// </summary>
        private static bool IsAllyCastingAbility(Faction faction)
        {
            // The AIController is used without a null check, so creatures passed in are expected
            // to have one.
            Onyx.AIBehavior behaviour = faction.AIController.BehaviorStack.CurrentBehavior;
            if (behaviour == null)
            {
                return false;
            }

            // First path: the creature is already in a CastIntroState whose ability is an instance
            // of s_isAllyCastingAbilityAbility.
            Game.AI.CastIntroState castIntroState = behaviour.CurrentState as Game.AI.CastIntroState;
            if (castIntroState != null && castIntroState.Ability != null &&
                castIntroState.Ability.IsInstanceOf(s_isAllyCastingAbilityAbility))
            {
                return true;
            }


            // Second path: when it is not yet in the cast intro, the behaviour's action parameters
            // are checked for a CastAction with the same ability, so a cast that is only chosen
            // also counts.
            Game.AI.ActionParams aiActionParams = behaviour.AIParams as Game.AI.ActionParams;
            if (aiActionParams == null)
            {
                return false;
            }
            Game.AI.CastAction castAction = aiActionParams.CurrentAction as Game.AI.CastAction;
            return (castAction != null && castAction.Ability != null &&
                castAction.Ability.IsInstanceOf(s_isAllyCastingAbilityAbility));
        }

        [ConditionalScript("Is Ally Casting Ability", "Conditionals\\PlayerTargeting")]
        [ScriptParam0("Object", "Object to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Ability", "Ability to test.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", Scripts.BrowserType.GameData)]
        [ScriptParam2("Range", "The range to check.", 10)]
        public static bool IsAllyCastingAbilityInRange(Guid objectGuid, Guid abilityGuid, float range)
        {
            // The ability is stored in a static field because IsAllyCastingAbility reads it, so it
            // must be written before the query runs.
            s_isAllyCastingAbilityAbility = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
            Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
            var param = CreaturesInRangeParams.FriendliesInRange(faction, range);
            // Untargetable allies are left out of the search, matching the hostile casting check
            // above.
            param.IncludeUntargetable = false;
            param.Predicate = s_isAllyCastingAbilityPredicate;
            return GameUtilities.HasCreatureInRange(param);
        }

        #endregion // PlayerInCombat
    }
}
