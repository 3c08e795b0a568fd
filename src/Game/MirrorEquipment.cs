/*
 * Keeps this object's Equipment in step with a source Equipment. Init subscribes to the source's
 * OnEquipmentChanged, and each change is copied into the same slot of the local set, except
 * form-change equips and the pet slot. NPCAppearance is regenerated only when a slot actually
 * changed, and OnyxDestroy unsubscribes from the source.
 */
using UnityEngine;
using Game;
using Game.GameData;
using Onyx;

namespace Game
{
    public class MirrorEquipment : OnyxBehavior
    {
        private Equipment   m_parentEquipment  = null;
        private Equipment   m_equipmentComponent = null;
        public MirrorEquipment()
        {
        }

        public void Init(Equipment equipment)
        {
            this.m_equipmentComponent = this.GetComponent<Equipment>();
            this.m_parentEquipment    = equipment;

            if(this.m_parentEquipment != null)
            {
                this.m_parentEquipment.OnEquipmentChanged += this.HandleOnSourceEquipmentChanged;
            }

        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            if(this.m_parentEquipment != null)
                this.m_parentEquipment.OnEquipmentChanged -= this.HandleOnSourceEquipmentChanged;
        }

        private void HandleOnSourceEquipmentChanged(GameObject sender, EquipmentChangedEventArgs e)
        {
            if(e.IsChangeFormEquip)
                return;

            if(this.m_equipmentComponent == null || this.m_parentEquipment == null)
                return;

            if(e.Slot == EquipmentSlot.Pet)
                return;

            EquipmentSet parent = this.m_parentEquipment.CurrentItems;
            EquipmentSet current = this.m_equipmentComponent.CurrentItems;

            Equippable parentEquip  = parent.GetItemInSlot(e.Slot);
            Equippable currentEquip = current.GetItemInSlot(e.Slot);

            // The target is the local set's selected weapon set, not the set the source changed.
            bool mirrored = MirrorItem(parentEquip, currentEquip, e.Slot, current.SelectedWeaponSet);
            if(mirrored)
            {
                NPCAppearance app = this.GetComponent<NPCAppearance>();
                if(app)
                    app.Regenerate();
            }
        }

        private bool MirrorItem(Equippable srcEq, Equippable destEq, EquipmentSlot slot, int weaponSetNumber)
        {
            if(srcEq == null && destEq == null)
                return false;

            if(srcEq == destEq)
                return false;

            // An empty source slot clears the local slot by equipping null.
            if(srcEq == null)
            {
                this.m_equipmentComponent.EquipDiscard(null, slot, weaponSetNumber);
                return true;
            }

            // A new item is allocated from the source's ItemData instead of sharing the source
            // instance. For example, source sword A against a local item with different data
            // equips a new copy of A, while equal ItemData keeps the local item and returns false.
            if(destEq == null || srcEq.ItemData != destEq.ItemData)
            {
                Equippable newEquip = ItemManager.Allocate(srcEq.ItemData) as Equippable;
                this.m_equipmentComponent.EquipDiscard(newEquip, slot, weaponSetNumber);
                return true;
            }

            return false;
        }
    }

}
