/*
 * An empty game-data structure with no properties and no Parse override.
 */
using UnityEngine;

namespace Game.GameData
{
    public class PrecipitationVFXSettings : Onyx.GameDataStructure
    {
        public PrecipitationVFXSettings()
        {
        }
    }
}
