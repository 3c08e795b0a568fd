/*
 * Lists status-effect icons as pooled clones and plays a tweener forward to show them or backward
 * to hide them. When the backward tween finishes, the list is emptied and IsVisible becomes false.
 */
using UnityEngine;

namespace Game.UI
{
	public class UIScriptedInteractionInjuryPopulator : UIPopulator
	{
		public bool IsVisible { get; private set; }
		public void AddInjury(StatusEffectInstance statusEffect)
		{
			UIIconDisplay icon = ActivateClone<UIIconDisplay>();
			icon.Load(statusEffect);
		}
		UITweenerAggregator m_tweener;
		void FindTweener()
		{
			// The handler is attached only while the cached tweener is still null, so it is
			// subscribed once.
			if(m_tweener == null)
			{
				m_tweener = GetComponent<UITweenerAggregator>();
				m_tweener.OnAllFinished += OnTweenEnded;
			}
		}
		public void Show()
		{
			if(IsEmpty == false)
			{
				FindTweener();
				IsVisible = true;
				m_tweener.Play(true);
			}
		}
		public void Hide()
		{
			FindTweener();
			m_tweener.Play(false);
		}
		void OnTweenEnded(UITweenerAggregator sender)
		{
			// Only a finished hide tween clears the icons; a finished show tween leaves them in
			// place.
			if(sender.forward == false)
			{
				Populate(0);
				IsVisible = false;
			}
		}
	}
}
