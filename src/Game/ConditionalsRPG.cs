/*
 * Boolean conditions that game scripts can test. Each is exposed through a ConditionalScript
 * attribute, which gives a display name and a category path, and through ScriptParam attributes
 * that describe each argument. Most checks resolve a scene object or a game-data record from a
 * Guid, read one value from a component, a manager singleton or the active player ship, and pass
 * it with the caller's target and Operator to CompareInt or CompareFloat. Character checks that
 * cannot find the component they need usually return false, while count checks start from zero, so
 * a missing component still gets compared. Player-ship and crew checks read the active ship and
 * crew state from the ShipManager and ShipCrewManager singletons rather than from a Guid.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

// Namespaces
namespace Game
{
    public static partial class Conditionals
    {
        #region General Condition Methods
        #region Awareness
        /// <summary>
        /// Resolves the ability record through Scripts.GetGameDataByGuid and asks the grimoire
        /// collection manager singleton whether the party has found that spell.
        /// </summary>
        [ConditionalScript("Party Has Discovered Ability (from a grimoire)", "Conditionals\\RPG")]
        [ScriptParam0("Unlockable", "The ability to check.", "", "bf97c0f4-15e6-4e2d-bdd8-cf1e213f2d00", Scripts.BrowserType.GameData)]
        public static bool PartyHasDiscoveredAbility(Guid abilityGuid)
        {
            GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
            return SingletonBehavior<GrimoireCollectionManager>.Instance.PartyHasFoundSpell(ability);
        }
        #endregion

        #region Levels
        /// <summary>
        /// Passes the object's CharacterStats.Level as the left side of CompareInt, so with op
        /// GreaterThan and target 3 a level 5 character passes. An object without CharacterStats
        /// gives false whatever the operator.
        /// </summary>
        [ConditionalScript("Is Level", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Target Level", "Level number to compare against.", 1)]
        public static bool IsLevel(Guid objectGuid, Operator op, int target)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            return (stats != null) && CompareInt(stats.Level, target, op);
        }

        /// <summary>
        /// Compares CharacterStats.Level against target with CompareInt, with the level on the
        /// left. Returns false when the object has no CharacterStats.
        /// </summary>
        [ConditionalScript("Is Scaled Level", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Target Level", "Level number to compare against.", 1)]
        public static bool IsScaledLevel(Guid objectGuid, Operator op, int target)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            return (stats != null) && CompareInt(stats.Level, target, op);
        }

        /// <summary>
        /// Both objects must resolve to CharacterStats, and if either is missing the result is
        /// false. The first object's level is the left operand, so op LessThan asks whether object
        /// one is lower than object two; levels 4 and 6 give true.
        /// </summary>
        [ConditionalScript("Is Level Compared to Other", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test Left Side.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Object2", "Object to test Right Side.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        public static bool IsLevelComparedToOther(Guid objectGuid1, Guid objectGuid2, Operator op)
        {
            CharacterStats stats1 = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid1);
            CharacterStats stats2 = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid2);
            return (stats1 != null) && (stats2 != null) && CompareInt(stats1.Level, stats2.Level, op);
        }

        /// <summary>
        /// Needs CharacterStats on both objects, and the first object's Level is the left operand
        /// of CompareInt; a missing component on either side gives false.
        /// </summary>
        [ConditionalScript("Is Scaled Level Compared to Other", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test Left Side.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Object2", "Object to test Right Side.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        public static bool IsScaledLevelComparedToOther(Guid objectGuid1, Guid objectGuid2, Operator op)
        {
            CharacterStats stats1 = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid1);
            CharacterStats stats2 = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid2);
            return (stats1 != null) && (stats2 != null) && CompareInt(stats1.Level, stats2.Level, op);
        }

        #endregion

        #region StatusEffects
        /// <summary>
        /// Counts instances of one status effect record on the object through its
        /// StatusEffectManager. The count stays 0 when the manager is missing or the record is null
        /// or empty, and it is still compared. So op LessThan with value 1 returns true for an
        /// object with no StatusEffectManager.
        /// </summary>
        [ConditionalScript("Is Status Effect Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect", "The status effect to check", "", "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c", Scripts.BrowserType.GameData)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam3("Count", "The number to compare against.", 1)]
        [ScriptDisplayString("IsStatusEffectCountGetString")]
        public static bool IsStatusEffectCount(Guid objectGuid, Guid statusEffectDataGuid, Operator op, int value)
        {
            StatusEffectManager statusManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            StatusEffectGameData statusEffect = ResourceManager.GetGameDataObject<StatusEffectGameData>(statusEffectDataGuid);
            int count = 0;
            // IsNullOrEmpty covers both a failed lookup and an empty data object before any
            // counting is done.
            if (statusManager != null && !DataObject.IsNullOrEmpty(statusEffect))
            {
                count = statusManager.CountStatusEffects(statusEffect);
            }
            return CompareInt(count, value, op);
        }

        #region Display Strings
        /// <summary>
        /// Display text for IsStatusEffectCount; it returns an empty string whatever the arguments.
        /// The ScriptDisplayString attribute names it as a string, so a rename has to change both.
        /// </summary>
        public static string IsStatusEffectCountGetString(Guid objectGuid, Guid statusEffect, Operator op, int value)
        {
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Counts by StatusEffectType through the type overload of CountStatusEffects, so no
        /// game-data lookup is needed. A missing manager leaves the count at 0 before the
        /// comparison.
        /// </summary>
        [ConditionalScript("Is Status Effect Type Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect Type", "The effect type to check", StatusEffectType.None)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam3("Count", "The number to compare against.", 1)]
        [ScriptDisplayString("IsStatusEffectTypeCountGetString")]
        public static bool IsStatusEffectTypeCount(Guid objectGuid, StatusEffectType effectType, Operator op, int value)
        {
            StatusEffectManager statusManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            int count = 0;
            if (statusManager != null)
            {
                count = statusManager.CountStatusEffects(effectType);
            }
            return CompareInt(count, value, op);
        }

        #region Display Strings
        /// <summary>
        /// Display text for IsStatusEffectTypeCount; it returns an empty string and is linked by
        /// name through ScriptDisplayString.
        /// </summary>
        public static string IsStatusEffectTypeCountGetString(Guid objectGuid, Guid statusEffect, Operator op, int value)
        {
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Counts the creatures in the object's AIController.SummonedCreatureList that are still
        /// present and whose own AIController has SummonType Summoned; null entries and other
        /// summon types are skipped. A list of three with one null entry, one Summoned and one of
        /// another type gives a count of 1. With no AIController the count stays 0 and is still
        /// compared.
        /// </summary>
        [ConditionalScript("Is Summons Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Count", "The number to compare against.", 1)]
        [ScriptDisplayString("IsSummonsCountGetString")]
        public static bool IsSummonsCount(Guid objectGuid, Operator op, int value)
        {
            AIController controller = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            int count = 0;
            if (controller != null)
            {
                // Walks the list from its end toward index 0. The loop only reads entries, so the
                // direction does not change the count.
                for(int i = controller.SummonedCreatureList.Count - 1; i >= 0; i--)
                {
                    GameObject summonedCreature = controller.SummonedCreatureList[i];
                    // Unity's overloaded equality makes destroyed creatures that are still held in
                    // the list compare as null, so they are skipped too.
                    if (summonedCreature != null)
                    {
                        AIController summon = summonedCreature.GetComponent<AIController>();
                        if (summon != null && summon.SummonType == AISummonType.Summoned)
                        {
                            count++;
                        }
                    }
                }
            }
            return CompareInt(count, value, op);
        }

        #region Display Strings
        /// <summary>
        /// Display text taken from GuiStringTable entry 1355, the same whatever the arguments;
        /// linked to IsSummonsCount by name through ScriptDisplayString.
        /// </summary>
        public static string IsSummonsCountGetString(Guid objectGuid, Operator op, int value)
        {
            return GuiStringTable.GetText(1355);
        }
        #endregion

        /// <summary>
        /// Fetches the keyword record through ResourceManager and asks CharacterStats whether the
        /// object has it; an object without CharacterStats gives false.
        /// </summary>
        [ConditionalScript("Has Keyword", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Keyword", "Keyword to compare with", "", "09e6580a-15ce-451c-9abc-210d2dcfddb4", Scripts.BrowserType.GameData)]
        public static bool HasKeyword(Guid objectGuid, Guid keywordGuid)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            KeywordGameData keyword = ResourceManager.GetGameDataObject<KeywordGameData>(keywordGuid);
            return (stats != null) && (stats.HasKeyword(keyword));
        }

        /// <summary>
        /// Looks up the keyword the same way as HasKeyword, then asks the status effect manager,
        /// reached through CharacterStats, whether any status effect it holds carries that keyword.
        /// Returns false when the object has no CharacterStats.
        /// </summary>
        [ConditionalScript("Has Status Effect With Keyword", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Keyword", "Keyword to compare with", "", "09e6580a-15ce-451c-9abc-210d2dcfddb4", Scripts.BrowserType.GameData)]
        public static bool HasStatusEffectWithKeyword(Guid objectGuid, Guid keywordGuid)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            KeywordGameData keyword = ResourceManager.GetGameDataObject<KeywordGameData>(keywordGuid);
            return (stats != null) && (stats.StatusEffectManager.HasStatusEffectWithKeyword(keyword));
        }

        #endregion

        #region Focus
        /// <summary>
        /// True only when CharacterStats exists and Focus is strictly less than MaxFocus, so a
        /// character at 10 of 10 focus returns false.
        /// </summary>
        [ConditionalScript("Is Focus Below Max", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptDisplayString("IsFocusBelowMaxGetString")]
        public static bool IsFocusBelowMax(Guid objectGuid)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            return ((stats != null) && (stats.Focus < stats.MaxFocus));
        }

        #region Display Strings
        /// <summary>
        /// Display text from GuiStringTable entry 1455, the same whatever object is passed.
        /// </summary>
        public static string IsFocusBelowMaxGetString(Guid objectGuid)
        {
            return GuiStringTable.GetText(1455);
        }
        #endregion

        #endregion

        #region Creature Type
        /// <summary>
        /// Resolves the creature type record and compares IDs rather than object references, so two
        /// distinct data objects with the same ID count as a match. Returns false if either the
        /// stats or the record is missing.
        /// </summary>
        [ConditionalScript("Is Creature Type", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Creature Type", "Compare this type with the target's type.", "", "23fc56cf-7e96-4d6d-b666-678ea154eb96", Scripts.BrowserType.GameData)]
        public static bool IsCreatureType(Guid objectGuid, Guid creatureTypeGuid)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            CreatureTypeGameData creatureType = Scripts.GetGameDataByGuid<CreatureTypeGameData>(creatureTypeGuid);
            return (stats != null) && (creatureType != null) && (stats.CreatureType.ID == creatureType.ID);
        }
        #endregion
        #endregion

        #region Party Resource Condition Methods

        #region Chanters
        /// <summary>
        /// Finds the ChanterTrait in the character's ability list. A character with no such
        /// ability, or an object with no CharacterStats, is reported as not chanting.
        /// </summary>
        [ConditionalScript("Is Chanting", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptDisplayString("IsChantingGetString")]
        public static bool IsChanting(Guid objectGuid)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (stats != null)
            {
                ChanterTrait chanterTrait = stats.AbilityList.FindAbilityByType<ChanterTrait>();
                return chanterTrait != null && chanterTrait.IsChanting();
            }
            return false;
        }

        #region Display Strings
        /// <summary>
        /// Display text from GuiStringTable entry 1362, independent of the object passed.
        /// </summary>
        public static string IsChantingGetString(Guid objectGuid)
        {
            return GuiStringTable.GetText(1362);
        }
        #endregion

        /// <summary>
        /// Compares the ChanterTrait's PhraseCount. Unlike the count checks above, a missing trait
        /// or missing CharacterStats returns false instead of comparing a count of zero, so op
        /// EqualTo with value 0 fails for a character without the trait.
        /// </summary>
        [ConditionalScript("Is Chanter Phrase Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Count", "The number to compare against.", 1)]
        public static bool IsChanterPhraseCount(Guid objectGuid, Operator op, int value)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (stats != null)
            {
                ChanterTrait chanterTrait = stats.AbilityList.FindAbilityByType<ChanterTrait>();
                return chanterTrait != null && CompareInt(chanterTrait.PhraseCount, value, op);
            }
            return false;
        }

        #endregion Chanters

        #region Animal Companions

        /// <summary>
        /// Measures from the object to its animal companion, or, when none is found, to the object
        /// returned by FindMaster; it returns false if the object itself or both of these are
        /// missing. The squared 2D distance is compared against the squared range, which avoids a
        /// square root. A range of 5 becomes 25, and a companion 3 and 4 units away along the two
        /// measured axes gives 25, which passes EqualTo.
        /// </summary>
        [ConditionalScript("Is Animal Companion Within Range", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam2("Range", "The distance to compare against.", 1f)]
        public static bool IsAnimalCompanionWithinRange(Guid objectGuid, Operator op, float value)
        {
            GameObject thisObject = InstanceID.GetObjectByID(objectGuid);
            if (thisObject != null)
            {

                // Squaring puts the range in the same units as Distance2DSquared. A negative range
                // squares to a positive value, so -5 behaves like 5.
                float rangeSquared = value * value;

                GameObject animalCompanion = GameUtilities.FindAnimalCompanion(thisObject);
                if (animalCompanion != null)
                {
                    float distance = Onyx.Math.Distance2DSquared(thisObject.transform.position, animalCompanion.transform.position);
                    return CompareFloat(distance, rangeSquared, op);
                }
                // Reached only when FindAnimalCompanion found nothing for this object.
                GameObject master = GameUtilities.FindMaster(thisObject);
                if (master != null)
                {
                    float distance = Onyx.Math.Distance2DSquared(thisObject.transform.position, master.transform.position);
                    return CompareFloat(distance, rangeSquared, op);
                }
            }
            return false;
        }

        /// <summary>
        /// False when the object, its companion or the companion's Health component is missing.
        /// Otherwise it is true unless Health reports dead or unconscious, so an unconscious
        /// companion counts as not alive.
        /// </summary>
        [ConditionalScript("Is Animal Companion Alive", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool IsAnimalCompanionAlive(Guid objectGuid)
        {
            GameObject thisObject = InstanceID.GetObjectByID(objectGuid);
            if (thisObject != null)
            {
                GameObject animalCompanion = GameUtilities.FindAnimalCompanion(thisObject);
                if (animalCompanion != null)
                {
                    Health health = animalCompanion.GetComponent<Health>();
                    // Unity's implicit bool conversion on the component is false for a missing or
                    // destroyed Health.
                    if (health)
                    {
                        return (!health.IsDeadOrUnconscious);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when FindAnimalCompanion returns a companion for the object; whether the companion
        /// is alive is not checked here.
        /// </summary>
        [ConditionalScript("Has Animal Companion", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        public static bool HasAnimalCompanion(Guid objectGuid)
        {
            GameObject thisObject = InstanceID.GetObjectByID(objectGuid);
            if (thisObject != null)
            {
                GameObject animalCompanion = GameUtilities.FindAnimalCompanion(thisObject);
                return animalCompanion != null;
            }
            return false;
        }

        #endregion Animal Companions
        #region Other
        /// <summary>
        /// Compares the amount of the class's accrued resource that CharacterStats reports. When
        /// the object has no CharacterStats it returns false rather than comparing against zero.
        /// </summary>
        [ConditionalScript("Is Class Accrued Resource Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Class", "Class to check.", CharacterClass.None)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam3("Count", "The number to compare against.", 1)]
        public static bool IsClassAccruedResourceCount(Guid objectGuid, CharacterClass characterClass, Operator op, int value)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (stats != null)
            {
                int numAccrued = stats.GetAccruedResource(characterClass);
                return (CompareInt(numAccrued, value, op));
            }
            return false;
        }

        /// <summary>
        /// Compares the points available in the given class's power pool, as returned by
        /// GetClassPowerPoolPointsAvailable; returns false when CharacterStats is missing.
        /// </summary>
        [ConditionalScript("Is Class Power Pool Count", "Conditionals\\RPG")]
        [ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Class", "Class to check.", CharacterClass.None)]
        [ScriptParam2("Operator", "Operator to use.", Operator.EqualTo)]
        [ScriptParam3("Count", "The number to compare against.", 1)]
        public static bool IsClassPowerPoolCount(Guid objectGuid, CharacterClass characterClass, Operator op, int value)
        {
            CharacterStats stats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (stats != null)
            {
                int numAvailable = stats.GetClassPowerPoolPointsAvailable(characterClass);
                return (CompareInt(numAvailable, value, op));
            }
            return false;
        }
        #endregion
        #endregion

        #region Starship Conditional Methods
        /// <summary>
        /// Tests an attribute of the active player ship and reports the check to the UI. A
        /// StatBreakdown is built from the attribute's game data and passed to GetAttribute, and
        /// the same instance goes to ReportShipAttributeCheck with the target and the operator. The
        /// report is made whether the check passes or fails, and the result is stored first so it
        /// can be returned after reporting. StatRequirement names the parameters that hold the
        /// attribute, operator and value.
        /// </summary>
        [ConditionalScript("Is Player Ship Attribute", "Conditionals\\Ships")]
        [ScriptParam0("Attribute", "Attribute to test.", ShipAttributeType.CombatSpeed)]
        [ScriptParam1("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam2("Value", "Compare the object's attribute score against this value.", 0)]
        [StatRequirement("attribute", "comparisonOperator", "attributeValue")]
        public static bool IsPlayerShipAttribute(ShipAttributeType attribute, Operator comparisonOperator, int attributeValue)
        {
            ShipAttributeGameData shipAttribute = CustomGameDataLookup.GetShipAttributeGameDataObject(attribute);
            StatBreakdown breakdown = new StatBreakdown(shipAttribute);
            ShipState ship = SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip();
            int value = ship.GetAttribute(attribute, breakdown);
            bool retVal = CompareInt(value, attributeValue, comparisonOperator);
            Game.UI.UIScriptedInteractionSuccessNotification.ReportShipAttributeCheck(ship, attribute, attributeValue, breakdown, comparisonOperator);
            return retVal;
        }

        /// <summary>
        /// Reads the attribute from the ShipConfig of the ShipAppearance on the given scene object,
        /// using the GetAttribute overload without a breakdown. Unlike IsPlayerShipAttribute, it
        /// sends no UI report.
        /// </summary>
        [ConditionalScript("Is Target Ship Attribute", "Conditionals\\Ships")]
        [ScriptParam0("Object", "Ship object to test.", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Attribute", "Attribute to test.", ShipAttributeType.CombatSpeed)]
        [ScriptParam2("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam3("Value", "Compare the object's attribute score against this value.", 0)]
        [StatRequirement("attribute", "comparisonOperator", "attributeValue")]
        public static bool IsTargetShipAttribute(Guid shipGuid, ShipAttributeType attribute, Operator comparisonOperator, int attributeValue)
        {
            ShipAppearance shipAppearance = Scripts.GetComponentByGuid<ShipAppearance>(shipGuid);
            int value = shipAppearance.ShipConfig.GetAttribute(attribute);
            return CompareInt(value, attributeValue, comparisonOperator);
        }

        /// <summary>
        /// Works from a ship game-data record rather than a scene object: the record's
        /// CalculateAttribute supplies the value that is compared.
        /// </summary>
        [ConditionalScript("Is Ship Attribute", "Conditionals\\Ships")]
        [ScriptParam0("Ship Data", "Ship data to test.", "", "991b7dc9-d413-4618-8fce-93dc880e0ae0", Scripts.BrowserType.GameData)]
        [ScriptParam1("Attribute", "Attribute to test.", ShipAttributeType.CombatSpeed)]
        [ScriptParam2("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam3("Value", "Compare the object's attribute score against this value.", 0)]
        [StatRequirement("attribute", "comparisonOperator", "attributeValue")]
        public static bool IsShipAttribute(Guid shipGuid, ShipAttributeType attribute, Operator comparisonOperator, int attributeValue)
        {
            ShipGameData shipData = ResourceManager.GetGameDataObject<ShipGameData>(shipGuid);
            int value = shipData.CalculateAttribute(attribute);
            return CompareInt(value, attributeValue, comparisonOperator);
        }

        /// <summary>
        /// Resolves the upgrade record and asks the active player ship whether that upgrade is
        /// active on it.
        /// </summary>
        [ConditionalScript("Player Ship Has Active Upgrade", "Conditionals\\Ships")]
        [ScriptParam0("Upgrade", "The upgrade to check for.", "", "0a63dcac-2062-4f67-b342-7bc3a4039bc0", Scripts.BrowserType.GameData)]
        public static bool PlayerShipHasActiveUpgrade(Guid upgradeGuid)
        {
            return SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().HasActiveUpgrade(Scripts.GetGameDataByGuid<ShipUpgradeGameData>(upgradeGuid));
        }

        /// <summary>
        /// Compares the upgrade data in one slot, chosen by slot type and index, with the requested
        /// record. An empty slot yields null, so it matches only when the requested record also
        /// resolves to null.
        /// </summary>
        [ConditionalScript("Player Ship Has Upgrade In Slot", "Conditionals\\Ships")]
        [ScriptParam0("Upgrade", "The upgrade to check for.", "", "0a63dcac-2062-4f67-b342-7bc3a4039bc0", Scripts.BrowserType.GameData)]
        [ScriptParam1("Slot Type", "The type of the slot to check.", ShipUpgradeSlotType.Hull)]
        [ScriptParam2("Slot Index", "The index of the slot to check.", 0)]
        public static bool PlayerShipHasUpgradeInSlot(Guid upgradeGuid, ShipUpgradeSlotType slotType, int slotIndex)
        {
            ShipUpgradeGameData upgradeData = Scripts.GetGameDataByGuid<ShipUpgradeGameData>(upgradeGuid);
            ShipUpgradeItem upgrade = SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().GetUpgradeInSlot(slotType, slotIndex);
            // An empty slot compares as null here instead of reading ShipUpgradeData from an item
            // that isn't there.
            ShipUpgradeGameData upgradeInSlot = (upgrade == null) ? null : upgrade.ShipUpgradeData;
            return upgradeInSlot == upgradeData;
        }

        /// <summary>
        /// Compares the ShipManager's current count of one supply type. With the default
        /// GreaterThanOrEqualTo and 0, any non-negative count passes.
        /// </summary>
        [ConditionalScript("Is Supply Count", "Conditionals\\Ships")]
        [ScriptParam0("Supply Type", "The type of supply to test.", ShipSupplyType.Ammunition)]
        [ScriptParam1("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam2("Supply Value", "Value to compare the supply against.", 0)]
        public static bool IsSupplyCount(ShipSupplyType supplyType, Operator comparisonOperator, int supplyValue)
        {
            int count = SingletonBehavior<ShipManager>.Instance.GetCurrentSupplyCount(supplyType);
            return CompareInt(count, supplyValue, comparisonOperator);
        }

        /// <summary>
        /// Reads the item count of the player character's ship food inventory, not ShipManager, and
        /// passes the OnyxInt result straight to CompareInt as the left side.
        /// </summary>
        [ConditionalScript("Is Ship Food Count", "Conditionals\\Ships")]
        [ScriptParam0("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam1("Value", "Value to compare the supply against.", 0)]
        public static bool IsShipFoodCount(Operator comparisonOperator, int value)
        {
            OnyxInt foodCount = GameState.PlayerCharacter.Inventory.ShipFoodInventory.GetItemCount();
            return CompareInt(foodCount, value, comparisonOperator);
        }

        /// <summary>
        /// Same as IsShipFoodCount but reads the ship drink inventory of the player character.
        /// </summary>
        [ConditionalScript("Is Ship Drink Count", "Conditionals\\Ships")]
        [ScriptParam0("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam1("Value", "Value to compare the supply against.", 0)]
        public static bool IsShipDrinkCount(Operator comparisonOperator, int value)
        {
            OnyxInt drinkCount = GameState.PlayerCharacter.Inventory.ShipDrinkInventory.GetItemCount();
            return CompareInt(drinkCount, value, comparisonOperator);
        }
        #endregion

        #region Crew Conditional Methods
        /// <summary>
        /// True only when the crew manager's current morale state equals the requested one exactly;
        /// no ordering between states is used here.
        /// </summary>
        [ConditionalScript("Is Morale Status", "Conditionals\\Ship Crew")]
        [ScriptParam0("Morale State", "State to check the current morale against.", MoraleStateType.Lively)]
        public static bool IsMoraleStatus(MoraleStateType moraleState)
        {
            return moraleState == SingletonBehavior<ShipCrewManager>.Instance.GetCurrentMoraleState();
        }

        /// <summary>
        /// Compares the numeric Morale value held by ShipCrewManager, where IsMoraleStatus compares
        /// the named state instead.
        /// </summary>
        [ConditionalScript("Is Morale Number", "Conditionals\\Ship Crew")]
        [ScriptParam0("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam1("Value", "Compare the current morale with this value.", 0)]
        public static bool IsMoraleNumber(Operator comparisonOperator, int value)
        {
            return CompareInt(SingletonBehavior<ShipCrewManager>.Instance.Morale, value, comparisonOperator);
        }

        /// <summary>
        /// Shorthand for HasAnyCrewJobAmount with GreaterThan 0, meaning at least one active crew
        /// member in the job.
        /// </summary>
        [ConditionalScript("Has Any Crew in Job", "Conditionals\\Ship Crew")]
        [ScriptParam0("Job", "Job to check the crew for.", ShipCrewJobType.None)]
        public static bool HasAnyCrewJob(ShipCrewJobType jobType)
        {
            return HasAnyCrewJobAmount(jobType, Operator.GreaterThan, 0);
        }

        /// <summary>
        /// Shorthand for HasCrewJobAmount with GreaterThan 0: at least one crew member in the job
        /// has IsSpeaker set.
        /// </summary>
        [ConditionalScript("Has Crew Speaker in Job", "Conditionals\\Ship Crew")]
        [ScriptParam0("Job", "Job to check the crew for.", ShipCrewJobType.None)]
        public static bool HasCrewJob(ShipCrewJobType jobType)
        {
            return HasCrewJobAmount(jobType, Operator.GreaterThan, 0);
        }

        /// <summary>
        /// Uses the ship's GetActiveCrewCount for the job. For example, op LessThan with amount 2
        /// is true for zero or one crew member in that job.
        /// </summary>
        [ConditionalScript("Is Any Crew in Job Count", "Conditionals\\Ship Crew")]
        [ScriptParam0("Job", "Job to check the crew for.", ShipCrewJobType.None)]
        [ScriptParam1("Operator", "Comparison operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Amount", "Number of crew members to check for.", 0)]
        public static bool HasAnyCrewJobAmount(ShipCrewJobType jobType, Operator comparison, int count)
        {
            int crewInJob = SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().GetActiveCrewCount(jobType);
            return CompareInt(crewInJob, count, comparison);
        }

        /// <summary>
        /// Counts only the crew members in the job whose IsSpeaker flag is set, iterating
        /// GetCrewMembers(jobType) rather than using the active-crew count. A job holding three
        /// crew, of whom one is a speaker, gives 1.
        /// </summary>
        [ConditionalScript("Is Crew Speaker in Job Count", "Conditionals\\Ship Crew")]
        [ScriptParam0("Job", "Job to check the crew for.", ShipCrewJobType.None)]
        [ScriptParam1("Operator", "Comparison operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Amount", "Number of crew members to check for.", 0)]
        public static bool HasCrewJobAmount(ShipCrewJobType jobType, Operator comparison, int count)
        {
            int crewInJob = 0;
            foreach (ShipCrewMember crewMember in SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().GetCrewMembers(jobType))
            {
                if (crewMember.IsSpeaker)
                {
                    ++crewInJob;
                }
            }
            return CompareInt(crewInJob, count, comparison);

        }

        /// <summary>
        /// Total active crew from GetActiveCrewCount, with no job filter.
        /// </summary>
        [ConditionalScript("Is Any Crew Count", "Conditionals\\Ship Crew")]
        [ScriptParam0("Operator", "Comparison operator to use.", Operator.GreaterThan)]
        [ScriptParam1("Amount", "Number of crew members to check for.", 0)]
        public static bool IsAnyCrewCount(Operator comparison, int count)
        {
            int numCrewMembers = SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().GetActiveCrewCount();
            return CompareInt(numCrewMembers, count, comparison);
        }

        /// <summary>
        /// Counts speaker crew across all jobs by iterating GetCrewMembers with no job argument.
        /// With the default GreaterThan 0 it passes when at least one speaker is aboard.
        /// </summary>
        [ConditionalScript("Is Crew Speaker Count", "Conditionals\\Ship Crew")]
        [ScriptParam0("Operator", "Comparison operator to use.", Operator.GreaterThan)]
        [ScriptParam1("Amount", "Number of speaker-qualified crew members to check for.", 0)]
        public static bool IsCrewCount(Operator comparison, int count)
        {
            int numCrewSpeakers = 0;
            foreach (ShipCrewMember crewMember in SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().GetCrewMembers())
            {
                if (crewMember.IsSpeaker)
                {
                    ++numCrewSpeakers;
                }
            }
            return CompareInt(numCrewSpeakers, count, comparison);
        }

        #endregion 
    }
}
