/*
 * Static helpers, most of them extension methods, over the per-class level entries returned by
 * GetAllClassLevelData; they change, clear and query a character's class levels. The two level
 * changers create a missing entry before adjusting it, while the queries treat a missing entry as
 * level 0 or no class. Primary and secondary classes are chosen by highest level. The title,
 * power-level and multiclass helpers build on GetPrimarySecondaryClasses, GetClassCount and
 * GetCharacterLevel.
 */
using System;
using Onyx;
using Game.GameData;

namespace Game
{
    public static class IHasCharacterClassesUtility
    {
        /// <summary>
        /// Rejects the Count sentinel, creates an entry for a class not yet present, then raises
        /// that class's level by one.
        /// </summary>
        public static void IncrementClassLevel(IHasCharacterClasses classData, CharacterClass characterClass)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            if (characterClass == CharacterClass.Count)
            {
                throw new ArgumentException("'" + characterClass.ToString() + "' is not a valid Character Class.", "characterClass");
            }

            CharacterClassLevelData outCharacterClassLevelData = null;
            if (!characterClassLevelData.TryGetValue(characterClass, out outCharacterClassLevelData))
            {
                characterClassLevelData[characterClass] = outCharacterClassLevelData = new CharacterClassLevelData(characterClass);
            }

            ++(outCharacterClassLevelData.ClassLevel);
        }

        /// <summary>
        /// Lowers the level by one, creating the entry first if it is missing. Once the level
        /// reaches 0 or below, the subclass is reset to the global none subclass.
        /// </summary>
        public static void DecrementClassLevel(IHasCharacterClasses classData, CharacterClass characterClass)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            if (characterClass == CharacterClass.Count)
            {
                throw new ArgumentException("'" + characterClass.ToString() + "' is not a valid Character Class.", "characterClass");
            }

            CharacterClassLevelData outCharacterClassLevelData = null;
            if (!characterClassLevelData.TryGetValue(characterClass, out outCharacterClassLevelData))
            {
                characterClassLevelData[characterClass] = outCharacterClassLevelData = new CharacterClassLevelData(characterClass);
            }

            --(outCharacterClassLevelData.ClassLevel);
            if (outCharacterClassLevelData.ClassLevel <= 0)
            {
                outCharacterClassLevelData.CharacterSubClass = GlobalReferencesGameData.Instance.NoneSubclass;
            }
        }

        /// <summary>
        /// Clears every class from Fighter up to, but not including, the Count sentinel; classes
        /// ordered before Fighter are left untouched.
        /// </summary>
        public static void ClearCharacterClassProgress(this IHasCharacterClasses classData)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            for (CharacterClass characterClass = CharacterClass.Fighter; characterClass < CharacterClass.Count; ++characterClass)
            {
                characterClassLevelData[characterClass].Clear();
            }
        }

        /// <summary>
        /// Returns CharacterSubClassGameData.Empty when the class has no entry.
        /// </summary>
        public static CharacterSubClassGameData GetSubClass(this IHasCharacterClasses classData, CharacterClass characterClass)
        {
            CharacterClassLevelData outCharacterClassLevelData;
            if (classData.GetAllClassLevelData().TryGetValue(characterClass, out outCharacterClassLevelData))
            {
                return outCharacterClassLevelData.CharacterSubClass;
            }
            return CharacterSubClassGameData.Empty;
        }

        /// <summary>
        /// Character level is the highest single class level, not the sum: Fighter 5 and Wizard 3
        /// give 5. With no entries it returns 0.
        /// </summary>
        public static int GetCharacterLevel(this IHasCharacterClasses classData)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            int characterLevel = 0;
            foreach (var entry in characterClassLevelData)
            {
                var classLevelData = entry.Value;
                int classLevel = classLevelData.GetClassLevel();

                characterLevel = UnityEngine.Mathf.Max(characterLevel, classLevel);
            }

            return characterLevel;
        }

        /// <summary>
        /// Keeps the two highest-level classes seen, skipping the None key and entries without a
        /// class. A class replaces the primary only if its level is strictly higher, so on a tie
        /// the earlier entry stays primary. Example: Fighter 4 then Wizard 6 first makes Fighter
        /// primary, then makes Wizard primary and demotes Fighter to secondary. Either output stays
        /// None when too few classes qualify.
        /// </summary>
        public static void GetPrimarySecondaryClasses(this IHasCharacterClasses classData, out CharacterClass primary, out CharacterClass secondary)
        {
            primary = CharacterClass.None;
            secondary = CharacterClass.None;

            int primaryClassLevel = -1;
            int secondaryClassLevel = -1;

            var characterClassLevelData = classData.GetAllClassLevelData();

            foreach (var entry in characterClassLevelData)
            {
                if (entry.Key == CharacterClass.None)
                {
                    continue;
                }

                if (!entry.Value.HasClass())
                {
                    continue;
                }


                if (entry.Value.GetClassLevel() > primaryClassLevel)
                {
                    secondary = primary;
                    secondaryClassLevel = primaryClassLevel;
                    primary = entry.Key;
                    primaryClassLevel = entry.Value.GetClassLevel();
                }
                else if (entry.Value.GetClassLevel() > secondaryClassLevel)
                {
                    secondary = entry.Key;
                    secondaryClassLevel = entry.Value.GetClassLevel();
                }
            }
        }

        /// <summary>
        /// Returns -1 with no class, the single class's DisplayName with one class, and otherwise
        /// the hybrid title for the primary and secondary pair.
        /// </summary>
        public static int GetClassTitleStringID(this IHasCharacterClasses classData)
        {
            CharacterClass primary = CharacterClass.None;
            CharacterClass secondary = CharacterClass.None;
            classData.GetPrimarySecondaryClasses(out primary, out secondary);

            if (primary == CharacterClass.None)
            {
                return -1;
            }
            else if (secondary == CharacterClass.None)
            {
                return CustomGameDataLookup.GetCharacterClassGameDataObject(primary).DisplayName;
            }

            return CharacterProgressionGameData.Instance.GetHybridClassTitleID(primary, secondary);
        }

        /// <summary>
        /// Returns CharacterClassGameData.Empty as soon as a second class is found. With no class
        /// at all, it looks up data for CharacterClass.None.
        /// </summary>
        public static CharacterClassGameData GetSingleClass(this IHasCharacterClasses classData)
        {
            CharacterClass characterClass = CharacterClass.None;

            var characterClassLevelData = classData.GetAllClassLevelData();
            foreach (var entry in characterClassLevelData)
            {
                if (entry.Key == CharacterClass.None)
                {
                    continue;
                }

                if (!entry.Value.HasClass())
                {
                    continue;
                }

                if (characterClass != CharacterClass.None)
                {
                    return CharacterClassGameData.Empty;
                }

                characterClass = entry.Key;
            }

            return CustomGameDataLookup.GetCharacterClassGameDataObject(characterClass);
        }

        public static bool IsMulticlassed(this IHasCharacterClasses classData)
        {
            return classData.GetClassCount() > 1;
        }

        /// <summary>
        /// A class with no entry reports level 0.
        /// </summary>
        public static int GetClassLevel(this IHasCharacterClasses classData, CharacterClass characterClass)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            CharacterClassLevelData outCharacterClassLevelData;
            if (characterClassLevelData.TryGetValue(characterClass, out outCharacterClassLevelData))
            {
                return outCharacterClassLevelData.ClassLevel;
            }

            return 0;
        }

        /// <summary>
        /// Counts entries that have a class, ignoring the None key. A count above two is logged as
        /// an error but still returned.
        /// </summary>
        public static int GetClassCount(this IHasCharacterClasses classData)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            int classCount = 0;
            foreach (var entry in characterClassLevelData)
            {
                if (entry.Key == CharacterClass.None)
                {
                    continue;
                }

                if (entry.Value.HasClass())
                {
                    ++classCount;
                }
            }
            if (classCount > 2)
            {
                UnityEngine.Debug.LogError("A character has more than two classes. This is not supported.");
            }

            return classCount;
        }

        public static bool HasClass(this IHasCharacterClasses classData, CharacterClass charClass)
        {
            var characterClassLevelData = classData.GetAllClassLevelData();

            CharacterClassLevelData outCharacterClassLevelData;
            if (characterClassLevelData.TryGetValue(charClass, out outCharacterClassLevelData))
            {
                return outCharacterClassLevelData.HasClass();
            }

            return false;
        }

        /// <summary>
        /// The power level depends on whether the character has more than one class and on this
        /// class's level, which is 0 if the class is absent.
        /// </summary>
        public static int GetClassPowerLevel(this IHasCharacterClasses classData, CharacterClass characterClass)
        {
            return CharacterProgressionGameData.Instance.GetClassPowerLevel(classData.IsMulticlassed(), classData.GetClassLevel(characterClass));
        }

        /// <summary>
        /// Uses the overall character level, the highest class level, rather than the level of any
        /// one class.
        /// </summary>
        public static bool DoesPowerLevelIncreasesAtCurrentLevel(this IHasCharacterClasses classData)
        {
            return CharacterProgressionGameData.Instance.PowerLevelIncreasesAtLevel(classData.IsMulticlassed(), classData.GetCharacterLevel());
        }

    }

}
