/*
 * Parameters naming the UsableWithPartyMarkers object being used; Reset clears it and the debug
 * text shows its name or None.
 */
using UnityEngine;
namespace Game.AI
{
    public class UsableWithPartyMarkersParams : Onyx.AIParams
    {
        public UsableWithPartyMarkers Usable = null;

        public UsableWithPartyMarkersParams()
        {
        }

        public override void Reset()
        {
            Usable = null;
        }

        public override string GetDebugText()
        {
            return "Target - " + (Usable != null ? Usable.name : "None");
        }
    }
}
