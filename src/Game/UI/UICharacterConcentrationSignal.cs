/*
 * Loops two pulse tweens while the selected character has concentration. On each selection change
 * it moves its status-effect add and clear handlers to the new character. Those handlers and the
 * selection change all re-run UpdateActive.
 */
using Onyx;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class UICharacterConcentrationSignal : UIParentSelectorListener<CharacterStats>
	{
		/// <summary>
		/// Source for the pulse tween.
		/// </summary>
		[SerializeField]
		private UITweenerAggregator m_pulse1Tween;

		/// <summary>
		/// Source for the pulse tween.
		/// </summary>
		[SerializeField]
		private UITweenerAggregator m_pulse2Tween;

		private CharacterStats m_selectedCharacter;

		/// <summary>
		/// Removes the handlers so the character's StatusEffectManager no longer calls into a
		/// destroyed component.
		/// </summary>
		protected override void OnyxDestroy()
		{
			Unsubscribe();
			base.OnyxDestroy();
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
            // Must run before m_selectedCharacter is reassigned, because Unsubscribe detaches from
            // the old stored character; swapping the order would leave handlers on it.
            Unsubscribe();
            // Unity object truthiness treats a destroyed character like null, so no handlers are
            // attached to it.
            if (selection)
            {
                 selection.StatusEffectManager.OnAddStatusEffect += OnAddStatusEffect;
                 selection.StatusEffectManager.OnClearStatusEffect += OnClearStatusEffect;
            }
            
            m_selectedCharacter = selection;
			UpdateActive();
			base.NotifySelectionChanged(selection);
		}
        
        
		private void Unsubscribe()
		{
            if (m_selectedCharacter)
            {
                 m_selectedCharacter.StatusEffectManager.OnAddStatusEffect -= OnAddStatusEffect;
                 m_selectedCharacter.StatusEffectManager.OnClearStatusEffect -= OnClearStatusEffect;
            }

		}

		private void OnAddStatusEffect(StatusEffectManager manager, StatusEffectInstance instance)
		{
			UpdateActive();
		}

		private void OnClearStatusEffect(StatusEffectManager manager, StatusEffectInstance instance)
		{
			UpdateActive();
		}

		private void UpdateActive()
		{
			if (m_selectedCharacter && m_selectedCharacter.HasConcentration())
			{
				m_pulse1Tween.SetStyle(UITweener.Style.Loop);
				m_pulse2Tween.SetStyle(UITweener.Style.Loop);
				
				m_pulse1Tween.Play(true);
				m_pulse2Tween.Play(true);
			}
			else
			{
				// The tweens are not stopped here; switching to Once lets them finish their
				// current cycle instead of repeating.
				m_pulse1Tween.SetStyle(UITweener.Style.Once);
				m_pulse2Tween.SetStyle(UITweener.Style.Once);
			}
		}
	}
}
