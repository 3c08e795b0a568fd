/*
 * Exposes a character class selection through the ISelectAnObject contract, with
 * OnSelectedObjectChanged as its change event. It also forwards the IMonoBehaviour members to the
 * component's own Unity properties, so code can handle it through that interface.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Listens to the parent character. Selects that character's class.
    /// </summary>
    [ClassTooltip("Listens to the parent character. Selects that character's class.")]
    public class UICharacterClassSelector : UIParentCharacterSelectorListener, ISelectAnObject<Game.GameData.CharacterClassGameData>, IMonoBehaviour
    {
        /// <summary>
        /// Created once and readonly, so subscribers attached through OnSelectedObjectChanged stay
        /// attached for the component's lifetime.
        /// </summary>
        private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        #region ISelectAnObject<CharacterClassGameData> Implementation

        public Game.GameData.CharacterClassGameData SelectedObject { get; private set; }

        public OnyxEvent OnSelectedObjectChanged
        {
            get { return m_onSelectedObjectChanged; }
        }
        #endregion

        #region IMonoBehaviour implementation
        /// <summary>
        /// Explicit implementations forward to the Behaviour and Object members. Setting enabled
        /// toggles this component, and setting name renames its GameObject.
        /// </summary>
        bool IMonoBehaviour.enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        string IMonoBehaviour.name
        {
            get { return name; }
            set { name = value; }
        }

        GameObject IMonoBehaviour.gameObject
        {
            get { return gameObject; }
        }

        Transform IMonoBehaviour.transform
        {
            get { return transform; }
        }
        #endregion
    }
}
