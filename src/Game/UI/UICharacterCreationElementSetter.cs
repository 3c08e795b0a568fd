/*
 * Base for character-creation toggles: Set applies the element's value, OnClick just calls Set,
 * and SetIfUndefined does nothing unless a subclass overrides it.
 */
namespace Game.UI
{
    public abstract class UICharacterCreationElementSetter : UICharacterCreationElement
    {
        public abstract void Set();

        private void OnClick()
        {
            Set();
        }

        public virtual void SetIfUndefined()
        {

        }
    }
}
