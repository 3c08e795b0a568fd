/*
 * Wraps a deity record whose data live in one attached DeityComponent. It exposes the deity's name
 * and its positive and negative disposition lists by delegating to that component.
 * AssignComponentLinks must run before any delegating member is used, since every getter reads
 * DeityComponent. When no such component is attached, the shared empty component is used instead,
 * so the getters never reach a null component.
 */
#region

        using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class DeityGameData : Onyx.GameDataObject, IDisplayName, IStatCheckDisplayName
    {
        public const string DataTypeID = "be41c6c3-8071-4008-995c-2f0b117b8979";
        public const string BundleName = "factions";

        private static DeityGameData s_empty;

        /// <summary>
        /// Created on first access and then shared by every caller, including
        /// PriestSubClassComponent when its deity ID resolves to nothing.
        /// </summary>
        public static DeityGameData Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new DeityGameData();
                    s_empty.InitEmptyGameDataObject();
                }

                return s_empty;
            }
        }

        public DeityComponent DeityComponent { get; private set; }

        public int DisplayName
        {
            get { return DeityComponent.DisplayName; }
        }

        public string GetDisplayName()
        {
            return DeityComponent.GetDisplayName();
        }

        public string GetDisplayName(Gender gender)
        {
            return DeityComponent.GetDisplayName(gender);
        }

        public List<DispositionGameData> PositiveDispositions
        {
            get { return DeityComponent.PositiveDispositions; }
        }

        public List<DispositionGameData> NegativeDispositions
        {
            get { return DeityComponent.NegativeDispositions; }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            DeityComponent = GetComponent(typeof(DeityComponent)) as DeityComponent;
            if (DeityComponent == null)
            {
                DeityComponent = Game.GameData.DeityComponent.Empty;
            }
        }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// Fills GUI string 2586 with two arguments in this order: the Priest class's name, then
        /// this deity's name, both in the given gender.
        /// </summary>
        public string GetNameForStatCheck(Gender gender)
        {
            return GuiStringTable.Format(2586, CustomGameDataLookup.GetCharacterClassGameDataObject(CharacterClass.Priest).GetName(gender), GetName(gender));
        }
    }
}
