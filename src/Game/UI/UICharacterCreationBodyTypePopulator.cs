/*
 * On enable, rebuilds the body-type toggles from the races valid at character creation, leaving
 * out Godlike. Each clone gets its race data, an object name built from the race type, and a
 * BodyType signal so its selected state is computed at once. If the template object lacks the
 * body-type setter, only an error is logged and no clones are made.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationBodyTypePopulator : UIPopulator
    {
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            Repopulate();
        }

        private UICharacterCreationBodyTypeSetter ActivateClone(RaceGameData raceData)
        {
            var clone = ActivateClone<UICharacterCreationBodyTypeSetter>();
            clone.RacialBodyType = raceData;
            return clone;
        }

        private void Repopulate()
        {
            if (RootPopulatedObject.GetComponent<UICharacterCreationBodyTypeSetter>())
            {
                var raceList = CharacterProgressionGameData.Instance.CharacterCreationValidRaces;
                // Clears existing clones first, so repeated enables do not stack duplicate
                // toggles.
                ClearClones();
                for (int i = 0; i < raceList.Count; i++)
                {
                    if (raceList[i].Type != Race.Godlike) // we don't create races that it should be impossible to get
                    {
                        var clone = ActivateClone(raceList[i]);
                        clone.name = "Bodytype_" + clone.RacialBodyType.Type.ToString();
                        clone.SignalValueChanged(UICharacterCreationElement.ValueType.BodyType);
                    }
                }

                // The template is deactivated after cloning so it does not show beside the clones.
                RootPopulatedObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Error: RootPopulatedObject on " + name +
                               " is missing its UICharacterCreationRaceTableBodyType component.");
            }
        }
    }
}
