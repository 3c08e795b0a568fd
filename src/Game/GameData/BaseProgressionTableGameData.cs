using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record whose values are read through BaseProgressionTableComponent.
    /// </summary>
    public class BaseProgressionTableGameData : GameDataObject
    {
        public BaseProgressionTableGameData()
            : base()
        {
        }

        private static BaseProgressionTableGameData s_empty;
        public static BaseProgressionTableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BaseProgressionTableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// The categories a player picks freely: the class's custom ones and the general ones.
        /// </summary>
        public const ProgressionCategoryFlag CustomOrGeneralFlags = ProgressionCategoryFlag.Custom1 | ProgressionCategoryFlag.General;

        /// <summary>
        /// Every category of a table.
        /// </summary>
        public const ProgressionCategoryFlag AllCategoryFlags = ProgressionCategoryFlag.General | ProgressionCategoryFlag.Proficiency | ProgressionCategoryFlag.Custom1;

        /// <summary>
        /// Which unlocks GetAbilities keeps, besides the category test.
        /// </summary>
        [Flags]
        public enum UnlockFilterFlags
        {
            None = 0,
            AutoGrantedOnly = 1 << 0,
            RequirementsMet = 1 << 1,
            NotKnown = 1 << 2,
        }

        /// <summary>
        /// The unlocks a character gains by itself: granted ones whose requirements it meets and that it does not know yet.
        /// </summary>
        public const UnlockFilterFlags DefaultAutoGrantFilterFlags = UnlockFilterFlags.AutoGrantedOnly | UnlockFilterFlags.RequirementsMet | UnlockFilterFlags.NotKnown;

        public BaseProgressionTableComponent BaseProgressionTableComponent { get; private set; }

        public UnlockableAbility[] AbilityUnlocks { get { return BaseProgressionTableComponent.AbilityUnlocks; } }
        public AIDecisionTreeCollectionItem[] DefaultDecisionTrees { get { return BaseProgressionTableComponent.DefaultDecisionTrees; } }
        public AIDecisionTreeSelectionType DecisionTreeSelectionType { get { return BaseProgressionTableComponent.DecisionTreeSelectionType; } }
        public CustomAIDefinitionGameData DefaultCustomAI { get { return BaseProgressionTableComponent.DefaultCustomAI; } }
        public CustomAIDefinitionGameData DefaultCustomAI2 { get { return BaseProgressionTableComponent.DefaultCustomAI2; } }

        /// <summary>
        /// True when the table lists the ability or talent.
        /// </summary>
        public bool HasAbility(GameDataObject ability)
        {
            for (int i = 0; i < AbilityUnlocks.Length; i++)
            {
                if (AbilityUnlocks[i].AddAbility == ability)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasAbility(GenericAbility ability)
        {
            return HasAbility(ability.GenericAbilityData);
        }

        /// <summary>
        /// Adds to the list the table's unlocks in the given categories that pass the filter for the character.
        /// </summary>
        public void GetAbilities(List<UnlockableAbility> abilities, CharacterStats character, ProgressionCategoryFlag categories, UnlockFilterFlags filter)
        {
            CharacterStats.CoreData coreData = character.GetCopyOfCoreData();
            for (int i = 0; i < AbilityUnlocks.Length; i++)
            {
                UnlockableAbility unlock = AbilityUnlocks[i];
                if ((unlock.Category & categories) == 0)
                {
                    continue;
                }
                if ((filter & UnlockFilterFlags.AutoGrantedOnly) != 0 && unlock.UnlockStyle != AbilityUnlockStyle.AutoGranted)
                {
                    continue;
                }
                if ((filter & UnlockFilterFlags.RequirementsMet) != 0 && !unlock.RequirementsMet(coreData))
                {
                    continue;
                }
                if ((filter & UnlockFilterFlags.NotKnown) != 0 && coreData.KnownUnlockables.Contains(unlock.AddAbility))
                {
                    continue;
                }
                abilities.Add(unlock);
            }
        }

        /// <summary>
        /// Gives the character the unlock's ability, talent or chanter phrase.
        /// </summary>
        public static void AddAbilityToCharacter(UnlockableAbility unlock, CharacterStats character, AbilitySource source)
        {
            GenericAbilityGameData abilityData = unlock.AddAbility as GenericAbilityGameData;
            if (abilityData != null)
            {
                character.AddAbility(abilityData, source);
                return;
            }
            GenericTalentGameData talentData = unlock.AddAbility as GenericTalentGameData;
            if (talentData != null)
            {
                character.AddTalent(talentData);
                return;
            }
            PhraseGameData phraseData = unlock.AddAbility as PhraseGameData;
            ChanterTrait chanterTrait = character.AbilityList.FindAbilityByType<ChanterTrait>();
            if (phraseData != null && chanterTrait != null)
            {
                chanterTrait.AddKnownPhrase(phraseData);
            }
        }

        /// <summary>
        /// True when the character has the ability, the talent or the chanter phrase.
        /// </summary>
        public static bool CharacterHasAbility(ProgressionUnlockableGameData ability, CharacterStats character)
        {
            if (character == null || ability == null)
            {
                return false;
            }
            GenericAbilityGameData abilityData = ability as GenericAbilityGameData;
            if (abilityData != null)
            {
                return character.HasAbility(abilityData);
            }
            GenericTalentGameData talentData = ability as GenericTalentGameData;
            if (talentData != null)
            {
                return character.HasTalent(talentData);
            }
            ChanterTrait chanterTrait = character.AbilityList.FindAbilityByType<ChanterTrait>();
            return chanterTrait != null && chanterTrait.HasKnownPhrase(ability);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            BaseProgressionTableComponent = GetComponent(typeof(BaseProgressionTableComponent)) as BaseProgressionTableComponent;
            if (BaseProgressionTableComponent == null)
            {
                BaseProgressionTableComponent = Game.GameData.BaseProgressionTableComponent.Empty;
            }
        }
    }
}
