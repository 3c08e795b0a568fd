/*
 * Holds an ordered array of SoulbindUnlock entries and is marked obsolete in favour of Soulbind.
 */
using System;
using UnityEngine;

namespace Game
{
    [Obsolete("Use Soulbind instead.")]
    [DesignerObsolete("Moved to GameData 'Soulbind' component.")]
    public class EquipmentSoulbind : MonoBehaviour {
        [Tooltip("An ordered list of unlockables.")]
        public SoulbindUnlock[] Unlocks;
    }
}
