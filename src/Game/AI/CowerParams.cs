/*
 * Cower parameters with a target object and a countdown that keeps InCombat true for a set time.
 * ResetInCombatTimer loads the duration from global game settings, and UpdateInCombatTimer
 * subtracts the frame's delta time on each call.
 */
namespace Game.AI
{
    public class CowerParams : TimerParams
    {
        private UnityEngine.GameObject m_target;
        private float m_inCombatTimer;

        public CowerParams()
        {
            m_target = null;
            m_inCombatTimer = 0.0f;
        }

        public override void Reset()
        {
            m_target = null;
            m_inCombatTimer = 0.0f;
            base.Reset();
        }

        public override UnityEngine.GameObject GetTargetObject()
        {
            return m_target;
        }

        public override void SetTargetObject( UnityEngine.GameObject targetObject )
        {
            m_target = targetObject;
        }

        public void ResetInCombatTimer()
        {
            m_inCombatTimer = GameData.GlobalGameSettingsGameData.Instance.CowerInCombatDuration;
        }

        public void UpdateInCombatTimer()
        {
            m_inCombatTimer = m_inCombatTimer - UnityEngine.Time.deltaTime;
        }

        /// <summary>
        /// True while the countdown is above zero; e.g. a 3 second duration reads false after 3
        /// seconds of updates, and the value may go negative.
        /// </summary>
        public override bool InCombat
        {
            get
            {
                return m_inCombatTimer > 0.0f;
            }
        }
    }
}
