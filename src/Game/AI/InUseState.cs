/*
 * Plays an attack-type animation while the owner faces a usable object taken from the state's
 * UseObjectParams, and fires that object's prerequisite action on the animation hit.
 */
using OEIFormats.FlowCharts;
using UnityEngine;
using Onyx;
using Game.GameData;


namespace Game.AI
{
	public class InUseState : PlayAnimationHideState
	{
		private AIController m_aiController;
		private Usable m_usable;

		public InUseState()
		{
		}

		public override void Reset()
		{
			base.Reset();
			m_aiController = null;
			m_usable = null;
		}

		protected override AnimationType GetAnimationType()
		{
			// Use animations are played through the attack animation slot.
			return AnimationType.Attack;
		}

		protected override int GetVariation()
		{
			// The usable's animation value picks the variation.
			return (int)m_usable.Animation;
		}

		public override void OnFirstUpdate()
		{
			m_aiController = Owner.GetComponent<AIController>();
			UseObjectParams useObjectParams = m_params as UseObjectParams;
			if (useObjectParams != null)
			{
				// Any other parameter type leaves m_usable null, so Update ends the state.
				m_usable = useObjectParams.Usable;
			}
			base.OnFirstUpdate();
		}

		public override void Update()
		{
			if (m_usable == null)
			{
				m_isStateFinished = true;
			}
			else
			{
				m_aiController.FaceTarget(m_usable.gameObject);
				base.Update();
			}
		}

		protected override void OnHit()
		{
			if (m_usable != null)
			{
				// The owner is passed as the one using the object.
				m_usable.PrerequisiteAction(base.Owner);
			}
		}
	}
}
