using Game;
using Game.GameData;
using UnityEngine;
using TMPro;
using Onyx;
using Game.UI;

namespace Game.UI
{
	/// <summary>
    /// The buttons used to represent an ability in the UIBehaviorAbilityListPickerWindow
    /// </summary>
    public class UIBehaviorAbilityListGridItem : MonoBehaviour
    {
        /// <summary>
        /// The button to press to select this ability
        /// </summary>
        public UIMultiSpriteImageButton Button;
        /// <summary>
        /// The image used to represent this ability
        /// </summary>
        public UISprite ActionIcon;

        /// <summary>
        /// The ability that this button represents
        /// </summary>
        public GenericAbilityGameData Ability;

        public UIBehaviorAbilityListGridItem() { }

        void Start()
        {
            Button.onClick += OnButtonClicked;
        }

        /// <summary>
        /// Assigns this button to represent the specified ability
        /// </summary>
        /// <param name="genericAbilityData">The ability to assign this button to represent</param>
        public void SetAbility(GenericAbilityGameData genericAbilityData)
        {
            Ability = genericAbilityData;
            Button.TextLabel.text = genericAbilityData.GetDisplayName();
            SpriteKey icon = genericAbilityData.GetSpriteIcon();
            ActionIcon.spriteName = icon.SpriteName;
            ActionIcon.atlas = icon.Atlas;

            // Add the action preview data such that it is correct for whatever ability the user is going to view
            UITooltipContentTrigger tooltipContentTrigger = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(Button.gameObject);
            // The tooltip component is added once and then reused when the button shows a
            // different ability.
            tooltipContentTrigger.SetTooltipContent(Ability);
        }

        /// <summary>
        /// Callback for when the ability button is clicked upon
        /// </summary>
        /// <param name="go">The button that was click</param>
        public void OnButtonClicked(GameObject go)
        {
            // Selection goes through the picker singleton, which applies the ability and closes
            // right away.
            Onyx.SingletonBehavior<UIBehaviorAbilityListPickerWindow>.Instance.OnAbilitySelected(this);
        }
    }

}
