using System;
using System.Collections.Generic;

namespace Game.GameData
{
    public class CharacterProgressionGameData : Onyx.GameDataObject
    {
        public const string DataTypeID = "4048a2b8-88d2-44ce-be76-09f36caaac0a";
        public const string BundleName = "global";
  
        public CharacterProgressionDataComponent CharacterProgressionDataComponent { get; private set; }

        public int MaxClasses { get { return CharacterProgressionDataComponent.MaxClasses; } }
        public List<int> SuperChargeCountByCharacterLevel { get { return CharacterProgressionDataComponent.SuperChargeCountByCharacterLevel; } }
        public List<int> WeaponProficiencyPointsByCharacterLevel { get { return CharacterProgressionDataComponent.WeaponProficiencyPointsByCharacterLevel; } }
        public List<int> BaseMaxPowerPoolByPowerLevel { get { return CharacterProgressionDataComponent.BaseMaxPowerPoolByPowerLevel; } }
        public HybridClassTitleData[] HybridClassTitles { get { return CharacterProgressionDataComponent.HybridClassTitles; } }
        public List<RaceGameData> CharacterCreationValidRaces { get { return CharacterProgressionDataComponent.CharacterCreationValidRaces; } }
        public List<CultureGameData> CharacterCreationValidCultures { get { return CharacterProgressionDataComponent.CharacterCreationValidCultures; } }
        public List<GenderGameData> CharacterCreationValidGenders { get { return CharacterProgressionDataComponent.CharacterCreationValidGenders; } }
        public List<int> SingleClassPowerLevelByCharacterLevel { get { return CharacterProgressionDataComponent.SingleClassPowerLevelByCharacterLevel; } }
        public List<int> MultiClassPowerLevelByCharacterLevel { get { return CharacterProgressionDataComponent.MultiClassPowerLevelByCharacterLevel; } }

        /// <summary>
        /// Built once on first read and shared by every caller that needs a placeholder.
        /// </summary>
        private static CharacterProgressionGameData s_empty;
        public static CharacterProgressionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterProgressionGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Cached only once the lookup returns non-null; a null result is looked up again on the
        /// next read.
        /// </summary>
        private static CharacterProgressionGameData s_instance;
        public static CharacterProgressionGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = ResourceManager.GetFirstGameDataObject<CharacterProgressionGameData>();
                }
                return s_instance;
            }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CharacterProgressionDataComponent = GetComponent(typeof(CharacterProgressionDataComponent)) as CharacterProgressionDataComponent;
            // Falling back to the component's Empty keeps every forwarding property above from
            // dereferencing null.
            if (CharacterProgressionDataComponent == null) { CharacterProgressionDataComponent = CharacterProgressionDataComponent.Empty; }
        }

        /// <summary>
        /// Maps a character level to a class power level from the single-class or multi-class list.
        /// Level 1 reads index 0, and level 0 or below gives 0. Past the end of the list it shows
        /// an on-screen design warning and clamps to the last entry: with 20 entries, level 25
        /// returns entry 19.
        /// </summary>
        public int GetClassPowerLevel(bool isMulticlassed, int characterLevel)
        {
            int index = characterLevel - 1;

            if (index < 0)
            {
                return 0;
            }

            if (isMulticlassed == true)
            {
                if (index >= MultiClassPowerLevelByCharacterLevel.Count)
                {
                    UIDebug.LogOnScreenWarning("Multi Class Power Level By Character Level list only has " + MultiClassPowerLevelByCharacterLevel.Count + " entries. Trying to lookup character with class level: " + characterLevel, UIDebug.Department.Design, 10.0f);
                    return MultiClassPowerLevelByCharacterLevel[MultiClassPowerLevelByCharacterLevel.Count - 1];
                }
                else
                {
                    return MultiClassPowerLevelByCharacterLevel[index];
                }
            }

            if (index >= SingleClassPowerLevelByCharacterLevel.Count)
            {
                UIDebug.LogOnScreenWarning("Single Class Power Level By Character Level list only has " + SingleClassPowerLevelByCharacterLevel.Count + " entries. Trying to lookup character with class level: " + characterLevel, UIDebug.Department.Design, 10.0f);
                return SingleClassPowerLevelByCharacterLevel[SingleClassPowerLevelByCharacterLevel.Count - 1];
            }
            else
            {
                return SingleClassPowerLevelByCharacterLevel[index];
            }
        }

        public bool PowerLevelIncreasesAtLevel(bool isMulticlassed, int characterLevel)
        {
            var thisPL = GetClassPowerLevel(isMulticlassed, characterLevel);
            // For level 1 the previous level is 0, which GetClassPowerLevel maps to 0, so level 1
            // counts as an increase whenever its entry is above 0. From level Count + 1 onward
            // both calls land on the last entry, so the result is false.
            var lastPL = GetClassPowerLevel(isMulticlassed, characterLevel - 1);

            return thisPL > lastPL;
        }

        /// <summary>
        /// Finds the first level whose entry equals powerLevel and returns it 1-based: for [1, 1,
        /// 2] and power level 2 it returns 3. No match returns 0.
        /// </summary>
        public int PowerLevelIncreasesAtWhatCharacterLevel(int powerLevel, bool isMulticlassed)
        {
            if (isMulticlassed)
            {
                for (int i = 0; i < MultiClassPowerLevelByCharacterLevel.Count; i++)
                {
                    if (MultiClassPowerLevelByCharacterLevel[i] == powerLevel)
                    {
                        return i + 1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < SingleClassPowerLevelByCharacterLevel.Count; i++)
                {
                    if (SingleClassPowerLevelByCharacterLevel[i] == powerLevel)
                    {
                        return i + 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the points for that one level, not a running total. Unlike GetClassPowerLevel,
        /// level 0 or below reads index 0, and a level past the list returns 0 instead of clamping.
        /// </summary>
        public int GetWeaponProficiencyPoints(int characterLvel)
		{
            int index = characterLvel - 1;
            if (index < 0)
            {
                index = 0;
            }

            if (index >= WeaponProficiencyPointsByCharacterLevel.Count)
            {
                return 0;
            }
            return WeaponProficiencyPointsByCharacterLevel[index];
		}

        /// <summary>
        /// Both obsolete methods throw InvalidOperationException on any input.
        /// </summary>
        [Obsolete("Use class power level instead!")]
        public int GetPowerLevelFromPointCount(int pointCount)
        {
            throw new InvalidOperationException();
        }

        [Obsolete("Use class power level instead!")]
        public int GetMinPowerPointsNeededForLevel(int classLevel)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Sums the per-level charge counts over the first characterLevel levels: with [1, 0, 1],
        /// level 2 gives 1 and level 3 gives 2. Level 0 or below gives 0, and a level past the list
        /// sums the whole list.
        /// </summary>
        public int GetNumSuperChargesAllowed(int characterLevel)
        {
            int numCharges = 0;
            for (int index = 0; index < SuperChargeCountByCharacterLevel.Count && index < characterLevel; index++)
            {
                numCharges += SuperChargeCountByCharacterLevel[index];
            }

            return numCharges;
        }

        /// <summary>
        /// Matches a pair in either order, so (A, B) and (B, A) find the same entry. The first
        /// matching entry wins, and 0 means no title is defined for the pair.
        /// </summary>
        public int GetHybridClassTitleID(CharacterClass class1, CharacterClass class2)
        {
            for (int i = 0; i < HybridClassTitles.Length; i++)
            {
                if (HybridClassTitles[i].Class1 == class1 && HybridClassTitles[i].Class2 == class2)
                {
                    return HybridClassTitles[i].Title;
                }
                else if (HybridClassTitles[i].Class1 == class2 && HybridClassTitles[i].Class2 == class1)
                {
                    return HybridClassTitles[i].Title;
                }
            }
            return 0;
        }
    }
}
