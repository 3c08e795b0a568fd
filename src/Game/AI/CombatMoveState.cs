/*
 * Runs an AI character toward or away from a combat position and adds combat bookkeeping on top of
 * MoveState's movement. OnEnter reads the owner's AIController, the state's AICombatMoveComponent
 * and the PreparingToActParams, and decides once which periodic checks apply: search-tether
 * timing, action reevaluation and shouting to allies. Update advances the matching timers on the
 * shared params object each frame. It ends the state by setting m_isStateFinished when a timer is
 * due, and it matches the owner's run speed to a slower moving target. OnExit clears the
 * help-request origin, and Reset nulls every field so the instance carries nothing into its next
 * use.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

namespace Game.AI
{
  public class CombatMoveState : MoveState
  {
    private AIController m_aiController;
    private AIController m_targetAIController;
    private AICombatMoveComponent m_combatMoveComponent;
    private PreparingToActParams m_combatParams;
    private bool m_shouldUpdateSearchTether;
    private bool m_shouldReevaluateActionIntermittently;
    private bool m_shouldShoutToAlliesIntermittently;

    protected override MovementType GetMovementType()
    {
      return MovementType.Run;
    }

    protected override bool GetRequiresLOS()
    {
      // Retreating moves drop the line-of-sight requirement, while advancing moves keep it.
      if (m_combatMoveComponent.Retreating)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    protected override bool GetShowDestinationCircle()
    {
      return false;
    }

    public override void Reset()
    {
      base.Reset();
      m_combatMoveComponent = null;
      m_combatParams = null;
      m_aiController = null;
      m_targetAIController = null;
      m_shouldUpdateSearchTether = false;
      m_shouldReevaluateActionIntermittently = false;
      m_shouldShoutToAlliesIntermittently = false;
    }

    public override void OnEnter()
    {
      m_aiController = Owner.GetComponent<AIController>();
      m_combatMoveComponent = m_aiStateData.Component as AICombatMoveComponent;
      m_combatParams = m_params as PreparingToActParams;

      // A retreat never uses the search tether and always reevaluates periodically.
      if (m_combatMoveComponent.Retreating)
      {
        m_shouldUpdateSearchTether = false;
        m_shouldReevaluateActionIntermittently = true;

        Vector3 targetPosition = m_combatParams.GetPosition();

        // Both sides of the comparison are squared, so no square root is needed. For example, a
        // setting of 25 with the owner 4 units away gives 16 <= 25, and the state finishes before
        // it starts moving.
        float distanceFromTargetSqr = Onyx.Math.Distance2DSquared(m_aiController.transform.position, targetPosition);

        if (distanceFromTargetSqr <= GlobalGameSettingsGameData.Instance.AISettingsComponent.RetreatMinimumDistanceSq)
        {
          m_isStateFinished = true;
        }
      }
      else
      {
        m_targetAIController = ComponentUtils.GetComponent<AIController>(m_aiController.CurrentTarget);

        if (m_targetAIController == null)
        {
          // When the current target has no AIController, the ally who asked for help stands in as
          // the target.
          m_targetAIController = ComponentUtils.GetComponent<AIController>(m_combatParams.RequestHelpOrigin);
        }

        if (m_targetAIController != null)
        {
          bool isTargetHostile = m_aiController.Faction.IsHostile(m_targetAIController.Faction);

          if (isTargetHostile)
          {
            // Equal speed also counts as faster, and a frozen owner treats any target as faster;
            // either case turns on intermittent reevaluation.
            bool isTargetFaster = (m_targetAIController.Mover.GetRunSpeed() >= m_aiController.Mover.GetRunSpeed() || m_aiController.Mover.Frozen);
            bool hasSearchTether = m_combatParams.IsSearchTetherActive;

            if (hasSearchTether)
            {
              m_shouldUpdateSearchTether = true;
            }

            if (isTargetFaster)
            {
              m_shouldReevaluateActionIntermittently = true;
            }
          }

          if (m_combatParams.CurrentAction != null)
          {
            m_shouldShoutToAlliesIntermittently = m_combatParams.CurrentAction.GetShouldShoutToAlliesIntermittently();

            // A shout timer that is already due on entry is reset, so the first shout waits a full
            // interval rather than firing on the first Update.
            if (m_shouldShoutToAlliesIntermittently && m_combatParams.IsTimeToShoutToAllies)
            {
              m_combatParams.ResetShoutToAlliesTimer();
            }
          }
        }
      }

      base.OnEnter();
    }

    public override void Update()
    {
      base.Update();

      // The tether timer advances only while the target is out of sight or the owner cannot move;
      // while the target is visible and the owner is mobile, it is not advanced.
      if (m_shouldUpdateSearchTether)
      {
        bool isTargetInLOS = GameUtilities.LineofSight(m_aiController.transform.position, m_targetAIController.transform.position, 1f);
        bool isCompelled = m_aiController.Mover.CannotMove || m_aiController.Mover.Frozen;

        if (!isTargetInLOS || isCompelled)
        {
          m_combatParams.UpdateSearchTetherTimer();

          if (m_combatParams.IsTimeToGiveUpOnSearch)
          {
            m_isStateFinished = true;
          }
        }
      }

      if (m_targetAIController != null)
      {
        // The chase radius is the params radius plus CombatMoveSpeedMatchDistance, compared
        // squared. For example, a radius of 2 plus 3 gives 5, so the owner matches speed within 25
        // squared units of the destination; in every other case the override is cleared each
        // frame.
        float chaseRadius = m_combatParams.GetRadius() + GlobalGameSettingsGameData.Instance.CombatMoveSpeedMatchDistance;
        float targetRunSpeed = m_targetAIController.Mover.RunSpeed;

        bool isTargetMovingAndCanMove = m_targetAIController.Mover.IsMoving && !m_targetAIController.Mover.CannotMove;
        bool isNotFrozen = !m_aiController.Mover.Frozen;
        bool isTargetSlower = targetRunSpeed < m_aiController.Mover.RunSpeed;
        bool inChaseRadiusSqr = Onyx.Math.Distance2DSquared(Owner.transform.position, m_combatParams.GetPosition()) <= chaseRadius * chaseRadius;

        if (isTargetMovingAndCanMove && isNotFrozen && isTargetSlower && inChaseRadiusSqr)
        {
          m_mover.OverrideRunSpeed(targetRunSpeed);
        }
        else
        {
          m_mover.ClearOverrideRunSpeed();
        }
      }

      bool isNotSubbehavior = (SubBehavior == null);
      bool isNotActiveMember = !PartyManager.Instance.IsActivePartyMember(Owner);

      // Reevaluation runs only when no subbehavior is active and the owner is not an active party
      // member.
      if (m_shouldReevaluateActionIntermittently && isNotSubbehavior && isNotActiveMember)
      {
        m_combatParams.UpdateActionReevaluationTimer();

        if (m_combatParams.IsTimeToReevaluateAction)
        {
          m_isStateFinished = true;
        }
      }

      if (m_shouldShoutToAlliesIntermittently)
      {
        m_combatParams.UpdateShoutToAlliesTimer();

        if (m_combatParams.IsTimeToShoutToAllies)
        {
          m_combatParams.ResetShoutToAlliesTimer();
          // The shout flag is set only when OnEnter found a target controller, so
          // m_targetAIController is assigned whenever this runs.
          m_aiController.ShoutToAllies(m_targetAIController.gameObject, m_aiController.ShoutRange, false, false, m_targetAIController.transform.position);
        }
      }

      if (m_combatMoveComponent.Retreating)
      {
        // The retreat timer is only advanced here; this state never reads it.
        m_combatParams.UpdateRetreatTimer();
      }
    }

    public override void OnExit()
    {
      base.OnExit();

      // Clearing the origin stops a later entry from falling back to the same ally.
      m_combatParams.RequestHelpOrigin = null;
    }
  }
}
