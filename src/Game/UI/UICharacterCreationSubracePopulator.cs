/*
 * Fills the subrace choice list for character creation each time the object is enabled. The
 * subraces come from the race of the character selected in the creation manager. All old clones
 * are cleared, one setter clone is made per subrace, and the template object is then hidden so
 * only the clones show.
 */
using System.Collections.Generic;

using UnityEngine;

using Onyx;

using Game;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationSubracePopulator : UIPopulator
	{
		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			Repopulate();
		}

		private UICharacterCreationSubraceSetter ActivateClone(SubraceGameData subrace)
		{
			UICharacterCreationSubraceSetter clone = ActivateClone<UICharacterCreationSubraceSetter>();
			clone.Subrace = subrace;

			return clone;
		}

		private void Repopulate()
		{
			// The template must carry a subrace setter, because every clone is requested as that
			// type; otherwise nothing is built and an error is logged.
			if (RootPopulatedObject.GetComponent<UICharacterCreationSubraceSetter>())
			{
				List<SubraceGameData> subraceList = UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.Race.CharacterCreationSubraces;

				ClearClones();

				for (int i = 0; i < subraceList.Count; i++)
				{
					UICharacterCreationSubraceSetter setterSubrace = ActivateClone(subraceList[i]);
					setterSubrace.gameObject.name = "Subrace_" + setterSubrace.Subrace.Type.ToString();
					setterSubrace.SignalValueChanged(UICharacterCreationElement.ValueType.Subrace);
				}

				RootPopulatedObject.SetActive(false);
			}
			else
			{
				Debug.LogError("Error: RootPopulatedObject on " + name + " is missing its UICharacterCreationRaceSubraceSetter component.");
			}
		}
	}
}
