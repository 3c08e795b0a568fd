/*
 * Builds one cloned icon for each accrued power resource the selected character has, and keeps
 * that set current. Reload repopulates, then activates a clone for each class that has an
 * AccruedResourceTrait and passes that class to the clone's quantity label. A selection change
 * reloads and moves the ability-list subscription to the new character. Adding an accrued-resource
 * trait, or deleting any item, triggers a reload, and destroy unsubscribes.
 */
using Game.GameData;

namespace Game.UI
{
    public class UICharacterAccruedPowerSourcePopulator :
        UIParentSelectorListenerPopulator<CharacterStats>   
    {
        public void Reload()
        {
            Populate();

            // disable all power resource icons except the relevant ones.
            if (ParentSelector.SelectedObject)
            { 
                // keep it simple and just go through every character type.
                for (CharacterClass c = CharacterClass.None; c < CharacterClass.Count; ++c)
                {
                    AccruedResourceTrait trait = ParentSelector.SelectedObject.GetAccruedResourceTrait(c);
                    if (trait != null)
                    {
                        UnityEngine.GameObject newGO = ActivateClone();

                        UICharacterAccruedPowerSourceQuantityLabel accruedPowerResourceLabel = newGO.GetComponentInChildren<UICharacterAccruedPowerSourceQuantityLabel>();
                        if (accruedPowerResourceLabel != null)
                        {
                            accruedPowerResourceLabel.SetCharacterClass(c);
                        }
                    }
                }
            }
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            Reload();

            if (m_subscribedCharacter)
            {
                // Unsubscribing from the old character first keeps a previously selected character
                // from triggering reloads.
                m_subscribedCharacter.AbilityList.OnListChanged -= OnAbilitiesChanged;
            }
            selection.AbilityList.OnListChanged += OnAbilitiesChanged;
            m_subscribedCharacter = selection;

            base.NotifySelectionChanged(selection);
        }

        protected override void OnyxDestroy()
        {
            if (m_subscribedCharacter)
            {
                m_subscribedCharacter.AbilityList.OnListChanged -= OnAbilitiesChanged;
            }
            base.OnyxDestroy();
        }

        private CharacterStats m_subscribedCharacter;

        private void OnAbilitiesChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded)
            {
                AbilityList list = (AbilityList)sender;
                if (list[e.NewIndex] is AccruedResourceTrait)
                {
                    Reload();
                }
            }
            else if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemDeleted)
            {
                Reload();
            }
        } 

    }
}
