/*
 * Clicking this element moves the character creation manager to the linked controller, unless no
 * controller is set, the controller reports it should be skipped, or it is already current.
 */
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationControllerTrigger : UICharacterCreationElement
	{
		public UICharacterCreationController Controller;

	
		private void OnClick()
		{
			if ( Controller &&
				 !Controller.ShouldSkip() &&
				 (UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController() != Controller ) )
			{
				Trigger();
			}
		}

		/// <summary>
		/// Unlike OnClick, this does not consult ShouldSkip, so code can move to the controller
		/// directly.
		/// </summary>
		public void Trigger()
		{
			if ( UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController() != Controller )
			{
				UISingletonHudWindow<UICharacterCreationManager>.Instance.MoveToController( Controller );
			}
		}
	}
}
