/*
 * A party-list widget that stands for one CharacterStats and mirrors whether that character is the
 * parent selector's current selection. Assigning SelectedObject activates or hides the GameObject,
 * points the optional UIInventoryItemReciever at the character's Inventory and raises
 * OnSelectedObjectChanged. NotifySelectionChanged records the parent's selection, and both paths
 * refresh the button's toggle state. A click pushes this character into a mutable parent selector;
 * a double click passes its inventory to TakeAll of the open loot window or, failing that, the
 * ship duel results window.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIPartyMemberSelectorWidget : UIParentSelectorListener<CharacterStats>, ISelectAnObjectMutable<CharacterStats>, ISelectAnObject<CharacterStats>, Onyx.IMonoBehaviour
    {
        /// <summary>
        /// The character this widget represents, compared in RefreshSelected with m_selection, the
        /// parent's current selection.
        /// </summary>
        private CharacterStats m_selectedObject;

        private CharacterStats m_selection;

        public GameObject PortraitContainer;

        public UISprite Background;

        public Collider Collider;

        public UIInventoryItemReciever Reciever;

        private UIMultiSpriteImageButton m_button;

        private Onyx.OnyxEvent m_onSelectedObjectChanged = new Onyx.OnyxEvent();

        public CharacterStats SelectedObject
        {
            get
            {
                return m_selectedObject;
            }
            set
            {
                m_selectedObject = value;
                // A null character deactivates the whole widget.
                base.gameObject.SetActive(m_selectedObject != null);
                if (Reciever)
                {
                    Reciever.Reciever = ComponentUtils.GetComponent<Inventory>(m_selectedObject);
                    Reciever.PartyMemberSelectWidget = this;
                    Reciever.PartyPopulator = ParentSelector;
                }
                OnSelectedObjectChanged.Trigger();
                // Passing false means the button is not looked up here; until a selection
                // notification has fetched m_button, this call has no button to update.
                RefreshSelected(false);
            }
        }

        public Onyx.OnyxEvent OnSelectedObjectChanged
        {
            get
            {
                return m_onSelectedObjectChanged;
            }
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();
            if (Collider)
            {
                // The double-click listener goes on the Collider's object and is only added when a
                // collider is assigned.
                UIEventListener.Get(Collider).onDoubleClick += OnDoubleClick;
            }
        }

        private void OnClick()
        {
            ISelectAnObjectMutable<CharacterStats> selectAnObjectMutable = ParentSelector as ISelectAnObjectMutable<CharacterStats>;
            if (selectAnObjectMutable != null)
            {
                selectAnObjectMutable.SelectedObject = SelectedObject;
            }
        }

        private void OnDoubleClick(GameObject sender)
        {
            // The loot window is checked first; when neither window is open, the double click does
            // nothing.
            if (UISingletonHudWindow<UILootManager>.Instance.WindowActive())
            {
                BaseInventory inventory = SelectedObject.GetComponent<Inventory>();
                if (inventory)
                {
                    UISingletonHudWindow<UILootManager>.Instance.TakeAll(inventory);
                }
            }
            else if (UISingletonHudWindow<UIShipDuelResultsManager>.Instance.WindowActive())
            {
                BaseInventory inventory = SelectedObject.GetComponent<Inventory>();
                if (inventory)
                {
                    UISingletonHudWindow<UIShipDuelResultsManager>.Instance.TakeAll(inventory);
                }
            }
        }

        private void RefreshSelected(bool fromNotification)
        {
            // The toggle is on only when a selection exists and equals this widget's character; a
            // null selection never lights it.
            bool value = null != m_selection && m_selection == SelectedObject;
            if (m_button == null && fromNotification)
            {
                m_button = GetComponent<UIMultiSpriteImageButton>();
            }
            if (m_button != null)
            {
                m_button.SetToggleState(value);
            }
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);
            m_selection = selection;
            RefreshSelected(true);
        }

        /// <summary>
        /// These explicit interface members forward to the Unity base members.
        /// </summary>
        bool Onyx.IMonoBehaviour.enabled
        {
            get
            {
                return base.enabled;
            }
            set
            {
                base.enabled = value;
            }
        }

        string Onyx.IMonoBehaviour.name
        {
            get
            {
                return base.name;
            }
            set
            {
                base.name = value;
            }
        }

        GameObject Onyx.IMonoBehaviour.gameObject
        {
            get
            {
                return base.gameObject;
            }
        }

        Transform Onyx.IMonoBehaviour.transform
        {
            get
            {
                return base.transform;
            }
        }
    }
}
