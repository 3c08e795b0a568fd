/*
 * Holds a material replacement reference that is resolved from its Guid once all game data is
 * available.
 */
using Newtonsoft.Json;
using Onyx;
using System;

namespace Game.GameData
{
    public class VisualStateMaterial : GameDataStructure
    {
        public MaterialReplacementGameData MaterialReplacement { get; private set; }

        public Guid MaterialReplacementID { get; private set; }
        
        /// <summary>
        /// A lookup that finds nothing, or finds an object of another type, yields null through as.
        /// That null is replaced by Empty, so MaterialReplacement is never null afterward.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            MaterialReplacement = gameDataManager.GetGameDataObject(MaterialReplacementID) as MaterialReplacementGameData;

            if(MaterialReplacement == null)
            {
                MaterialReplacement = MaterialReplacementGameData.Empty;
            }
        }

        /// <summary>
        /// An empty component also gets Empty rather than null.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            MaterialReplacement = MaterialReplacementGameData.Empty;
        }
    }
}
