using UnityEngine;

namespace Game
{
    /// <summary>
    /// Use count and cooldown of one action node of an AI decision tree.
    /// </summary>
    public class ActionCooldown
    {
        public int UseCount { get; private set; }
        public float CooldownEndTime { get; private set; }

        public bool InCooldown
        {
            get { return Time.time < CooldownEndTime; }
        }

        /// <summary>
        /// Counts a use and starts the cooldown.
        /// </summary>
        public void Use(float cooldown)
        {
            ++UseCount;
            CooldownEndTime = Time.time + cooldown;
        }

        public void Reset()
        {
            UseCount = 0;
            CooldownEndTime = 0f;
        }
    }
}
