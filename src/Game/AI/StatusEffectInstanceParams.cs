/*
 * Timer parameters tied to a list of status effect instances: while the list has entries, IsTime
 * follows those effects instead of the timer, and GetDuration reports the longest of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
    public class StatusEffectInstanceParams : TimerParams
    {
        public List<StatusEffectInstance> StatusEffects = new List<StatusEffectInstance>();

        public StatusEffectInstanceParams()
        {
        }

        public override void Reset()
        {
            base.Reset();

            StatusEffects.Clear();
        }

        public void AddStatusEffect( StatusEffectInstance statusEffect )
        {
            StatusEffects.Add( statusEffect );
        }

        /// <summary>
        /// Largest of Duration and each effect's TotalDuration; e.g. Duration 2 with effects of 5
        /// and 3 gives 5.
        /// </summary>
        public override float GetDuration()
        {
            float maxDuration = Duration;
            for( int i = 0; i < StatusEffects.Count; ++i )
            {
                maxDuration = Mathf.Max( maxDuration, StatusEffects[i].TotalDuration );
            }
            return maxDuration;
        }

        /// <summary>
        /// Walks from the end, removing effects no longer applied and stopping at the first applied
        /// one; e.g. [A applied, B not] removes B and returns false. A list emptied by this walk
        /// returns true; a list already empty defers to the base timer check.
        /// </summary>
        public override bool IsTime()
        {
            if( StatusEffects.Count > 0 )
            {
                for( int i = StatusEffects.Count - 1; i >= 0; --i )
                {
                    if( StatusEffects[i].IsApplied )
                    {
                        return false;
                    }
                    StatusEffects.RemoveAt( i );
                }

                return true;
            }

            return base.IsTime();
        }

        public override string GetDebugText()
        {
            return "StatusEffect Timed\nTimer - " + Timer.ToString();
        }
    }
}
