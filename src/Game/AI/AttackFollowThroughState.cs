namespace Game.AI
{
    using UnityEngine;
    using Onyx;

    /// <summary>
    /// The Follow Through state of an attack.
    /// </summary>
    public class AttackFollowThroughState : AIState
    {
        #region Protected, Private & Internal Fields

        /// <summary>
        /// Our animation controller, set when the state starts and cleared when it ends.
        /// </summary>
        private AnimationController m_animController;

        /// <summary>
        /// Our character stats - used to determine when the attack is done (i.e. when the recovery timer counts down)
        /// </summary>
        private CharacterStats m_characterStats;

        /// <summary>
        /// The attack the action has us in a behavior driving.
        /// </summary>
        private AttackBase m_attack;

        /// <summary>
        /// If we have set the state to return to the idle animation.
        /// </summary>
        private bool m_shouldReturnToIdle;

        #endregion

        /// <summary>
        /// Public constructor
        /// </summary>
        public AttackFollowThroughState()
        {

        }

        /// <summary>
        /// Resets the state.
        /// </summary>
        public override void Reset()
        {
            // base.Reset runs before the local fields are cleared.
            base.Reset();

            m_animController = null;
            m_characterStats = null;
            m_attack = null;
            m_shouldReturnToIdle = false;
        }

        /// <summary>
        /// Called when the state has been started
        /// </summary>
        public override void OnEnter()
        {
            // Update uses m_animController and m_attack without null checks, so the owner needs an
            // AnimationController; without an attack from the params the state is finished at once.
            m_animController = Owner.GetComponent<AnimationController>();
            m_characterStats = Owner.GetComponent<CharacterStats>();
            ActionParams actionParams = ParentBehavior.AIParams as ActionParams;
            // If the parent's params are not ActionParams, m_attack stays null.
            if(actionParams != null)
            {
               m_attack = actionParams.CurrentAttack;
            }
            // A cast with no attack has no swing to follow through.
            m_isStateFinished = m_attack == null;

            if (m_animController != null)
            {
                // These subscriptions are undone in OnExit; unpaired handlers would keep firing
                // into this state after it ends.
                m_animController.OnEventVFX += OnEventVFX;
                m_animController.OnEventClearVFX += OnEventClearVFX;
            }
        }

        /// <summary>
        /// Called when the state has ended
        /// </summary>
        public override void OnExit()
        {
            if (m_animController != null)
            {
                m_animController.OnEventVFX -= OnEventVFX;
                m_animController.OnEventClearVFX -= OnEventClearVFX;
                // Leaving before the state finishes cancels the running action; a normal finish
                // leaves it alone.
                if (!m_isStateFinished)
                {
                    m_animController.CancelAction();
                }
            }

            if(m_attack != null)
            {
                // Animation-event VFX are cleared on every exit path.
                m_attack.ClearAllAnimEventVFX();
            }

            Equipment equipment = Owner.GetComponent<Equipment>();
            if (equipment != null)
            {
                // Both weapon slots are shown again however the state ended.
                equipment.ShowSlot(Game.GameData.EquipmentSlot.PrimaryWeapon);
                equipment.ShowSlot(Game.GameData.EquipmentSlot.SecondaryWeapon);
            }
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Update()
        {
            if (!m_isStateFinished)
            {
                // The idle check comes first, so once a return to idle has been requested the
                // state waits for idle.
                if (m_shouldReturnToIdle && m_animController.IsPlayingIdle)
                {
                    m_isStateFinished = true;
                }
                else if (!m_animController.IsPlayingAnimation(Game.GameData.AnimationType.Attack, m_attack.AttackVariation))
                {
                    // something outside the action has set a different attack type (possibly also an attack animation)
                    // so we're no longer playing the animation this state cares about.
                    // mark the state as wanting to go to idle once its playing it.
                    m_animController.ClearCurrentAnimation();
                    m_shouldReturnToIdle = true;
                }
                else if (m_characterStats && m_characterStats.RecoveryTimer <= 0.0f)
                {
                    m_animController.ClearCurrentAnimation();
                    m_animController.PlayTrigger(AnimationController.AnimationTrigger.CancelLastAttack);
                    m_isStateFinished = true;
                }
            }
        }

        /// <summary>
        /// Checks to see if the behavior can be cancelled by the user.
        /// The backswing can not be cancelled by the user. Ex: Strafing when the follow through is requested to trigger.
        /// </summary>
        /// <returns>True if the follow through can be cancelled by the player.</returns>
        public override bool CanBehaviorBeCancelledByUser()
        {
            return false;
        }

        #region Event Handlers
        private void OnEventVFX(object index, System.EventArgs e)
        {
            if(m_attack != null)
            {
                // The sender carries a boxed int index; any other type throws here.
                m_attack.TriggerAnimEventVFX((int)index);
            }
        }

        private void OnEventClearVFX(object index, System.EventArgs e)
        {
            if (m_attack != null)
            {
                m_attack.ClearAnimEventVFX((int)index);
            }
        }
        #endregion
    }
}
