/*
 * Animates a waiting indicator for one duel participant, the opponent by default. Each frame,
 * while the duel manager reports it is waiting on that participant, the transform spins about its
 * forward axis and the attached tweeners play forward, or the widget is enabled if there are no
 * tweeners. Otherwise the tweeners play backward, or the widget is disabled.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Plays the attached UITweeners or enables and spins this widget while the ship AI is thinking.
	/// </summary>
	[ClassTooltip("Plays the attached UITweeners or enables and spins this widget while the ship AI is thinking.")]
	public class UIShipThinkingWidget : OnyxBehavior
	{
		UITweener[] m_tweeners;
		IUIWidget m_widget;
		public ShipDuelParticipant Participant = ShipDuelParticipant.Opponent;
		
		#region MonoBehavior
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_widget = GetComponent<IUIWidget>();
			m_tweeners = GetComponents<UITweener>();
		}
		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// Every tweener is reset to factor 1 before the next update chooses a play direction.
			foreach(UITweener tweener in m_tweeners)
			{
				tweener.ResetTo(1);
			}
		}
		public float SpeedDegrees = 30;
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if((Participant == ShipDuelParticipant.Opponent && ShipDuelManager.IsWaitingForAI) ||
				(Participant == ShipDuelParticipant.Player && ShipDuelManager.IsWaitingForPlayer))
			{
				// Unscaled delta time keeps the spin running even when the time scale is zero; at
				// 30 degrees per second, a 0.5 second frame adds 15 degrees.
				transform.localRotation *= Quaternion.AngleAxis(SpeedDegrees * Time.unscaledDeltaTime, Vector3.forward);
				if(m_tweeners != null && m_tweeners.Length > 0)
				{
					foreach(UITweener tweener in m_tweeners)
					{
						tweener.Play(true);
					}
				}
				else
				{
					// Without tweeners the widget's enabled flag alone shows or hides the
					// indicator.
					m_widget.enabled = true;
				}
			}
			else if(m_tweeners != null && m_tweeners.Length > 0)
			{
				foreach(UITweener tweener in m_tweeners)
				{
					tweener.Play(false);
				}
			}
			else 
			{ 
				m_widget.enabled = false;
			}
		}
		#endregion
	}
}
