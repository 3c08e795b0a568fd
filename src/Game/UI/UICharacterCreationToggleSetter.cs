/*
 * Base for character creation buttons that show an on/off state. The state comes from the
 * subclass's GetIsSelected and is reapplied to the button after every value change and every
 * customization category change, once the base class has handled the change.
 */
using System;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Game.UI
{
	public abstract class UICharacterCreationToggleSetter : UICharacterCreationElementSetter
	{
		#region External Events

		public override void SignalValueChanged( UICharacterCreationElement.ValueType type )
		{
			base.SignalValueChanged (type);
			this.UpdateButtonVisuals ();
		}
		
		public override void SignalCustomizationCategoryChanged ( UICharacterCreationCustomizationCategory.CustomizationCategory category )
		{
			base.SignalCustomizationCategoryChanged (category);
			this.UpdateButtonVisuals ();
		}
		
		protected virtual void UpdateButtonVisuals ()
		{
			bool selected = this.GetIsSelected ();
			
			// Both button kinds are updated when both are present on the object; a missing
			// component is skipped.
			UIImageButtonRevised image = this.GetComponent<UIImageButtonRevised>();
		    if( image )
			{
				image.SetToggleState( selected );
			}
			
			UIMultiSpriteImageButton multi = this.GetComponent<UIMultiSpriteImageButton>();
			if( multi )
			{
				multi.SetToggleState( selected );
			}
		}
		
		#endregion External Events
		
		/// <summary>
		/// Subclasses return whether the value this button stands for is currently selected.
		/// </summary>
		protected abstract bool GetIsSelected();
	}
}
