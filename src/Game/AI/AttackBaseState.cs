namespace Game.AI
{
    /// <summary>
    /// The base state that all other attack states should inherit from.
    /// </summary>
    public class AttackBaseState : Onyx.AIState
    {
        #region Protected, Private & Internal Fields

        /// <summary>
        /// The attack object that the action created that is driving the current behavior.
        /// </summary>
        protected AttackBase m_attack;

        /// <summary>
        /// The ai controller associated with the owner of the state.
        /// </summary>
        protected AIController m_aiController;

        /// <summary>
        /// The animation controller associated with the owner of the state.
        /// </summary>
        protected Game.AnimationController m_animationController;

        /// <summary>
        /// The action params currently driving the attack.
        /// </summary>
        protected ActionParams m_actionParams;

        /// <summary>
        /// If we have set the state to return to the idle animation.
        /// </summary>
        private bool m_shouldReturnToIdle;

        /// <summary>
        /// Whether or not we have seen the correct attack animation start playing
        /// </summary>
        private bool m_startedAttackAnimation;

        #endregion

        /// <inheritdoc />
        public override void Reset()
        {
            m_aiController = null;
            m_animationController = null;
            m_attack = null;
            m_actionParams = null;
            m_shouldReturnToIdle = false;
            m_startedAttackAnimation = false;
            // Fields are cleared before base.Reset.
            base.Reset();
        }

        /// <summary>
        /// checks to see if the state is finished playing its attack animation and is ready
        /// to return to the idle state.
        /// </summary>
        protected void CheckReturnedToIdle()
        {
            if (!m_isStateFinished)
            {
                // m_attack must be set before this is called.
                var currentVariation = m_attack.AttackVariation;
                if (m_animationController.IsPlayingAnimation(Game.GameData.AnimationType.Attack, currentVariation))
                {
                    // Seeing the attack variation play takes priority over the other checks each
                    // call.
                    m_startedAttackAnimation = true;
                }
                else if (m_shouldReturnToIdle && m_animationController.IsPlayingIdle)
                {
                    // The state finishes only after a return to idle has been requested and idle
                    // is actually playing.
                    m_isStateFinished = true;
                }
                else if (m_startedAttackAnimation
                         && m_animationController.CurrentAnimationType != Game.GameData.AnimationType.None
                         && !m_animationController.IsAnimationPending()
                         && !m_animationController.IsPlayingAnimation(Game.GameData.AnimationType.Attack, currentVariation))
                {
                    // something outside the action has set a different attack type (possibly also an attack animation)
                    // so we're no longer playing the animation this state cares about.
                    // mark the state as wanting to go to idle once its playing it.
                    m_animationController.ClearCurrentAnimation();
                    // The next call that finds idle playing ends the state.
                    m_shouldReturnToIdle = true;
                }
            }
        }
    } // class AttackBaseState
} // namespace Game.AI
