/*
 * Holds an equippable game data reference, set per object.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
    public class PaperdollVariant : MonoBehaviour
    {
        public EquippableGameDataReference VariantPrefab;
    }
}
