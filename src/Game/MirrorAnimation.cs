/*
 * Makes this object's child Animator follow another AnimationController. Init records the source
 * controller and starts a two-update delay. OnyxUpdate then attaches the child Animator to the
 * source's AnimPlayer and copies the source Avatar's parameters. OnyxDestroy removes that
 * attachment again. Nothing happens until Init is called, because the delay starts at zero.
 */
using UnityEngine;
using Game;
using Onyx;

namespace Game
{
    public class MirrorAnimation : OnyxBehavior
    {
        private AnimationController   m_parentController = null;
        private Mover                 m_parentMover      = null;
        private AnimationController   m_animationController = null;

        int m_initializeDelay = 0;
        public MirrorAnimation()
        {
        }

        protected override void OnyxDestroy()
        {
            if(this.m_parentController != null)
            {
                Animator other_anmtr = GetComponentInChildren<Animator>();
                if(other_anmtr)
                {
                    this.m_parentController.AnimPlayer.RemoveAttachment(other_anmtr);
                }
            }

            base.OnyxDestroy();
        }

        /// Called each frame while onyx objects are enabled.
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            if(m_initializeDelay > 0)
            {
                --m_initializeDelay;
                // Init sets the delay to 2, so the first update drops it to 1 and returns, and the
                // second update reaches 0 and attaches. If a controller is null at that point, the
                // counter is already 0 and no later update retries.
                if(m_initializeDelay > 0 || this.m_parentController == null || this.m_animationController == null)
                {
                    return;
                }

                Animator other_anmtr = GetComponentInChildren<Animator>();
                if(other_anmtr)
                {
                    this.m_parentController.AnimPlayer.AddAttachment(other_anmtr);
                    this.m_parentController.AnimPlayer.CopyAnimatorParameters(this.m_parentController.Avatar, other_anmtr);
                }
            }
        }

        public void Init(AnimationController animationController, Mover mover)
        {
            m_initializeDelay = 2;
            this.m_animationController = this.GetComponent<AnimationController>();
            this.m_parentController   = animationController;
            this.m_parentMover        = mover;
        }
    }
}
