/*
 * Ship status HUD window that can report crew, view status or fire cannons. ShowWindow(mode)
 * activates only that mode's content and shows the accept button only when the mode has a valid
 * label. The parameterless ShowWindow throws, so callers must always pick a mode. Show caches the
 * active player ship, announces it through OnSelectedObjectChanged and pushes its crew layout;
 * Hide pops that layout and uses m_isResultAccept to tell whether the window closed through
 * accept. During a duel, SetCannonEnabled feeds UpdateCanFire, which enables accept and totals the
 * requested ammunition.
 */
using UnityEngine;
using Onyx;
using System;
using System.Linq;
using TMPro;
using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// Shows one mode at a time. OnAccept fires only from the accept button and is cleared on every
    /// hide. It offers the party's active ship as the selected ship to the cannon slots inside it.
    /// </summary>
    public class UIShipStatusManager : UISingletonHudWindow<UIShipStatusManager>, ISelectAnObject<ShipConfiguration>
    {
        [SerializeField] private UIMultiSpriteImageButton m_acceptButton;
        [SerializeField] private TMP_Text m_ammoUseLabel;
        /// <summary>
        /// Indexed by the integer value of ShipStatusMode: ReportCrew 0, ViewStatus 1, FireCannons
        /// 2. A mode with no entry in the array shows no content.
        /// </summary>
        [SerializeField] private ModeData[] m_modes;

        public readonly OnyxEvent OnAccept = new OnyxEvent();
        /// <summary>
        /// Raised by SetAmmoType with the newly chosen ammo type.
        /// </summary>
        public readonly OnyxEvent<ShipDuelAmmoTypeGameData> OnAmmoTypeChanged = new OnyxEvent<ShipDuelAmmoTypeGameData>();

        [Serializable]
        public struct ModeData
        {
            public GameObject[] ContentParents;
            public GUIDatabaseString ButtonLabel;
        }
        
        public enum ShipStatusMode
        {
            ReportCrew,
            ViewStatus,
            FireCannons
        }

        /// <summary>
        /// Starts as the first standard ammo type, or null when there are none.
        /// </summary>
        private ShipDuelAmmoTypeGameData m_selectedAmmoType;
        /// <summary>
        /// True only between an accept click and the hide that follows it; Hide reads the flag and
        /// then resets it.
        /// </summary>
        private bool m_isResultAccept;

        /// <summary>
        /// Slots the player switched off; a slot not in the list counts as enabled.
        /// SetCannonEnabled never adds a slot twice.
        /// </summary>
        private List<ShipUpgradeSlotKey> m_disabledCannons = new List<ShipUpgradeSlotKey>();

        public ShipStatusMode CurrentMode { get; private set; }

        private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        private ShipConfiguration m_shownShip;

        public OnyxEvent OnSelectedObjectChanged
        {
            get { return m_onSelectedObjectChanged; }
        }

        public ShipConfiguration SelectedObject
        {
            get { return m_shownShip; }
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_acceptButton.onClick += OnAcceptClick;

            m_selectedAmmoType = ShipDuelManager.StandardAmmoTypes.FirstOrDefault();
        }

        /// <summary>
        /// The flag is set before the trigger and the hide, so Hide treats this close as an accept.
        /// </summary>
        private void OnAcceptClick(GameObject sender)
        {
            m_isResultAccept = true;

            OnAccept.Trigger();

            HideWindow(false);
        }

        public new void ShowWindow()
        {
            throw new InvalidOperationException("Use ShowWindow(ShipStatusMode) instead.");
        }
        
        /// <summary>
        /// The accept button is turned off first and comes back only for the chosen mode with a
        /// valid label. For example, FireCannons (2) activates only the parents in m_modes[2].
        /// </summary>
        public void ShowWindow(ShipStatusMode statusMode)
        {
            CurrentMode = statusMode;

            m_acceptButton.gameObject.SetActive(false);

            for (int i = 0; i < m_modes.Length; i++)
            {
                var mode = m_modes[i];

                bool modeActive = i == (int)statusMode;

                foreach (var parent in mode.ContentParents)
                {
                    parent.SetActive(modeActive);
                }

                if (modeActive && mode.ButtonLabel.IsValidString)
                {
                    m_acceptButton.gameObject.SetActive(true);
                    m_acceptButton.TextLabel.GetComponent<DatabaseStringLabel>().SetString(mode.ButtonLabel, Gender.Neuter);
                }
            }

            base.ShowWindow();
        }

        /// <summary>
        /// The result flag is cleared on every show, so an accept from an earlier showing cannot
        /// carry over.
        /// </summary>
        protected override void Show()
        {
            base.Show();

            // The cannon slots show the party's active ship, as the ship management window does.
            m_shownShip = SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip();
            m_onSelectedObjectChanged.Trigger();

            // Show the crew portraits on the UI.
            SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().PushCrewLayout();

            m_isResultAccept = false;
        }

        /// <summary>
        /// PopCrewLayout receives true whenever the window closes other than through the accept
        /// button. OnAccept is cleared so that subscribers from one showing never fire on the next.
        /// </summary>
        protected override bool Hide(bool forced)
        {
            // Close the crew
            SingletonBehavior<ShipManager>.Instance.GetActivePlayerShip().PopCrewLayout(!m_isResultAccept);

            OnAccept.Clear();
            
            m_isResultAccept = false;

            return base.Hide(forced);
        }

        /// <summary>
        /// Reads the duel's player ship rather than m_shownShip. Cannons still cooling down are
        /// ignored. Accept is disabled when no cannon is ready, or when every ready cannon is
        /// switched off. The ammo total sums AmmoConsumption over ready, enabled cannons. For
        /// example, if ready cannons use 2 and 3 and the first is switched off, the total is 3.
        /// That total is shown next to the current ammunition supply.
        /// </summary>
        private void UpdateCanFire()
        {
            int ammoRequested = 0;
            bool interactableFound = false;
            bool toggledFound = false;
            
            var playerShip = SingletonBehavior<ShipDuelManager>.Instance.GetShipConfiguration(ShipDuelParticipant.Player);

            foreach (var cannon in playerShip.GetUpgradesOfType(ShipUpgradeType.Cannons))
            {
                var slot = playerShip.GetSlotForUpgrade(cannon);

                // If the cannon cannot shoot because it's cooling down, then cheese out.
                if (!SingletonBehavior<ShipDuelManager>.Instance.CurrentState.IsCannonReady(ShipDuelParticipant.Player, slot))
                    continue;

                interactableFound = true;

                // If the cannon is disabled, then skip this loop.
                if (m_disabledCannons.Contains(slot))
                    continue;

                toggledFound = true;

                var component = cannon.ItemData.GetComponent<ShipUpgradeCannonComponent>();
                if (component != null)
                    ammoRequested += component.AmmoConsumption;
            }

            if (interactableFound == false)
            {
                m_acceptButton.enabled = false;
            }
            else if (toggledFound == false)
            {
                m_acceptButton.enabled = false;
            }
            else
            {
                m_acceptButton.enabled = true;
            }

            if (m_ammoUseLabel)
            {
                m_ammoUseLabel.text = TextTagging.CreateSpriteTag("icon_ship_ammunition") + 
                    GuiStringTable.Format(451, 
                        ammoRequested, SingletonBehavior<ShipManager>.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition));
            }
        }

        public void SetAmmoType(ShipDuelAmmoTypeGameData ammoType)
        {
            m_selectedAmmoType = ammoType;

            OnAmmoTypeChanged.Trigger(m_selectedAmmoType);
        }

        public ShipDuelAmmoTypeGameData GetAmmoType()
        {
            return m_selectedAmmoType;
        }

        /// <summary>
        /// True removes the key and false adds it once; the fire state is then recomputed either
        /// way.
        /// </summary>
        public void SetCannonEnabled(ShipUpgradeSlotKey key, bool state)
        {
            if (state)
            {
                m_disabledCannons.Remove(key);
            }
            else if (!m_disabledCannons.Contains(key))
            {
                m_disabledCannons.Add(key);
            }

            UpdateCanFire();
        }

        public bool GetCannonEnabled(ShipUpgradeSlotKey key)
        {
            return !m_disabledCannons.Contains(key);
        }

        /// <summary>
        /// Checks cooldown readiness only, not whether the player switched the slot off.
        /// </summary>
        public bool CanFireCannon(ShipUpgradeSlotKey key)
        {
            return SingletonBehavior<ShipDuelManager>.Instance.CurrentState.IsCannonReady(ShipDuelParticipant.Player, key);
        }
    }
}
