using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// A populator that knows about the game attributes. Obviously not scalable outside of this
    /// project.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class UICharacterCreationAttributeDescPopulator : UICharacterCreationElement
    {
        /// <summary>
        /// The attribute to display.
        /// </summary>
        public AttributeType Stat;

        /// <summary>
        /// Register for hover events at start.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();
            // The handler is attached to this object's own listener, so only hovers over this
            // element fire it.
            UIEventListener.Get(gameObject).onHover += OnHoverCollider;
        }

        /// <summary>
        /// What to do when a hover is sent to us.
        /// </summary>
        /// <param name="go">The target.</param>
        /// <param name="over">Hover enter or leave.</param>
        private void OnHoverCollider(GameObject go, bool over)
        {
            // Only hover enter sets the description; leaving keeps the last one shown.
            if (over)
                Owner.DescriptionWindow.Set(new CharacterCreationAttributeDescription(CustomGameDataLookup.GetAttributeGameDataObject(Stat), Owner.SelectedObject));
        }

    }
}
