/*
 * Runs the wind-up of an AI cast on top of the attack intro state. It finds the ability and attack
 * from the current cast action, times the looping attack animation, and fires the ability at the
 * hit frame. An action with no attack of its own casts its ability as soon as the state starts. A
 * cast-time audio parameter follows the state's progress every frame. On exit the state stops
 * casting sounds that never finished and, if the hit frame was not reached, undoes the attack link
 * and shows a fizzle for party members; the AI controller's InCastIntro flag spans the state.
 */
using Onyx;

namespace Game.AI
{
    public class CastIntroState : AttackIntroState
    {
        private GenericAbility m_ability = null;
        private float m_stateDuration = 0.0f;
        /// <summary>
        /// How long the attack animation keeps looping before it may finish, read from the attack
        /// when its animation starts.
        /// </summary>
        private float m_animationLoopTime = 0.0f;
        private bool m_isFullAttack = false;
        private bool m_isSecondaryAttack = false;
        /// <summary>
        /// Together with m_beganCastAudio, decides in OnExit whether the casting sounds must be cut
        /// short.
        /// </summary>
        private bool m_beganCastAudio = false;
        private bool m_castAudioComplete = false;

        public GenericAbility Ability
        {
            get { return m_ability; }
        }

        public override void Reset()
        {
            base.Reset();
            m_ability = null;
            m_stateDuration = 0.0f;
            m_animationLoopTime = 0.0f;
            m_beganCastAudio = false;
            m_castAudioComplete = false;
        }
        public override void OnFirstUpdate()
        {
            ActionParams actionParams = ParentBehavior.AIParams as ActionParams;
            if (actionParams != null)
            {
                CastAction castAction = actionParams.CurrentAction as CastAction;
                if (castAction != null)
                {
                    m_ability = castAction.Ability;
                    // A cast with a secondary attack counts as a full attack, which feeds
                    // TriggersRecovery.
                    m_isFullAttack = castAction.SecondaryAttack != null;
                }
            }

            Game.GameData.AICastIntroComponent comp = AIStateData.Component as Game.GameData.AICastIntroComponent;
            // The component is cast with as and used at once, so this state requires an
            // AICastIntroComponent on its data.
            m_isSecondaryAttack = comp.IsSecondaryAttack;

            if (m_aiController == null)
            {
                // Looked up only once; the flag set here is cleared in OnExit.
                m_aiController = Owner.GetComponent<AIController>();

                if (m_aiController != null)
                {
                    m_aiController.InCastIntro = true;
                }
            }

            base.OnFirstUpdate();

            // An ability with no attack of its own has nothing to wind up: it is cast on the spot,
            // with its casting sounds.
            if (m_attack == null && m_ability != null)
            {
                PlayCastAudio();
                m_ability.CastImmediately(m_actionParams.GetTargetObject());
                // Running the hit-frame logic at once also marks the cast audio complete, so
                // OnExit does not cut it short.
                AttackHitFrame();
            }
        }
        public override void Update()
        {
            base.Update();

            if (m_hasAttackAnimStarted == true)
            {
                // Timing starts only once the attack animation is playing; PlayAttackAnimation
                // zeroes it at that point.
                m_stateDuration += UnityEngine.Time.deltaTime;

                if (m_stateDuration >= m_animationLoopTime &&
                    m_isStateFinished == false &&
                    m_animationController.Loop == true)
                {
                    // Once the loop time has passed, looping is switched off so the animation can
                    // play out: with a loop time of 1.5 seconds it repeats until 1.5 seconds of
                    // state time have gone by.
                    m_animationController.Loop = false;
                }
            }

            // Sent every frame, even before the animation starts; the parameter name comes from
            // the ability audio settings.
            AbilityAudioManager.Instance.SetRTPCValue(SingletonBehavior<GameAudioManager>.Instance.settingsData.AbilityAudioComponent.CastTimeParam, GetNormalizedProgress(), Owner);
        }

        protected override void AttackHitFrame()
        {
            // Only abilities that use the primary or full attack are fired here; the others go
            // straight to the base hit frame.
            if (m_ability != null && m_ability.UsePrimaryOrFullAttack == true)
            {
                CastAction castAction = m_actionParams.CurrentAction as CastAction;
                if (castAction != null)
                    if (castAction.IsEmpowered())
                        m_ability.Empowered = true;

                WeaponAttackAbility weaponAttackAbility = m_ability as WeaponAttackAbility;
                if (weaponAttackAbility != null && m_attack != null)
                {
                    m_attack.TriggeringAbility = weaponAttackAbility;
                }

                if (m_isSecondaryAttack == true)
                {
                    // The secondary half of a full attack casts without paying the resource cost
                    // again.
                    m_ability.IgnoreNextResourceCost = true;
                }

                m_ability.CastImmediately(m_actionParams.GetTargetObject());
            }
            
            base.AttackHitFrame();

            // Set after the base hit frame, so reaching the hit frame counts as a finished cast in
            // OnExit.
            m_castAudioComplete = true;
        }

        protected override bool TriggersRecovery()
        {
            // The primary intro of a full attack returns false; only a single attack or the
            // secondary intro triggers recovery.
            return (m_isFullAttack == false) || m_isSecondaryAttack;
        }

        protected override void PlayCastAudio()
        {
            m_ability.PlayVocalization();
            m_beganCastAudio = true;
        }

        protected override void PlayAttackAnimation()
        {
            if (m_ability != null && m_ability.UsePrimaryOrFullAttack == true)
            {
                WeaponAttackAbility weaponAttackAbility = m_ability as WeaponAttackAbility;
                if (weaponAttackAbility != null && m_attack != null)
                {
                    m_attack.TriggeringAbility = weaponAttackAbility;
                }
            }

            base.PlayAttackAnimation();
            m_stateDuration = 0.0f;
            if (m_attack != null)
            {
                m_animationLoopTime = m_attack.GetAnimationLoopTime();
            }
            // Looping is turned on here and turned off by Update once the loop time has passed.
            m_animationController.Loop = true;
        }

        public override void OnExit()
        {
            // Cast audio that started but never reached the hit frame is stopped, so the casting
            // sounds end with the interrupted cast.
            if (m_beganCastAudio == true && m_castAudioComplete == false)
            {
                AbilityAudioManager.Instance.PlayEndCastEarly(m_ability, Owner);
            }

            if (m_reachedHitFrame == false)
            {
                // the attack didn't finish, reset the attack on the ability
                if (m_ability != null && m_ability.UsePrimaryOrFullAttack == true)
                {
                    WeaponAttackAbility weaponAttackAbility = m_ability as WeaponAttackAbility;
                    if (weaponAttackAbility != null && m_attack != null)
                    {
                        m_attack.TriggeringAbility = null;
                    }                    
                }

                // Feedback is given only for active party members: a console message naming the
                // character and ability, and the fizzle effect at their position.
                if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(Owner))
                {
                    Console.AddMessage(GuiStringTable.Format(3000, CharacterStatsUtility.NameColored(Owner), IDisplayNameUtilities.GetName(m_ability)), Owner);
                    GameUtilities.FireVisualEffect(Game.GameData.AbilitySettingsGameData.Instance.FizzleEffect, Game.GameData.AbilitySettingsGameData.Instance.FizzleAttachPoint, Game.GameData.EffectAttachMode.Attach, null, Owner.transform.position, 1.0f, Owner.transform.rotation, Owner, null, Game.GameData.EffectMeshType.None, false);
                }
            }

            if (m_aiController != null)
            {
                m_aiController.InCastIntro = false;
            }

            base.OnExit();
        }

        protected override AttackBase GetAttack()
        {
            ActionParams actionParams = ParentBehavior.AIParams as ActionParams;
            if (actionParams != null)
            {
                CastAction castAction = actionParams.CurrentAction as CastAction;
                Game.GameData.AICastIntroComponent comp = AIStateData.Component as Game.GameData.AICastIntroComponent;
                if (castAction != null && comp != null)
                {
                    // The component chooses the secondary or primary attack; if the chosen attack
                    // is missing, the base attack is used.
                    if (comp.IsSecondaryAttack == true)
                    {
                        if (castAction.SecondaryAttack != null)
                        {
                            return castAction.SecondaryAttack;
                        }
                    }
                    else
                    {
                        if (castAction.Attack != null)
                        {
                            return castAction.Attack;
                        }
                    }
                }
            }

            return base.GetAttack();
        }
    }
}
