/*
 * Fills a relationship meter between two companions. The source is the companion behind the parent
 * selector's character, and the target is this meter's own SelectedObject. Both levels come from
 * the same relationship tier converted to a signed int: positive values fill the positive pips,
 * and negated negative values fill the negative pips. For example, a tier value of -2 gives a
 * positive level of 0 and a negative level of 2. Each level returns 0 when the parent selector,
 * the target or the source companion data is missing.
 */
using System.Linq;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UICompanionToCompanionRelationshipGetter
	//-----------------------------------------------------------------------------
	[ClassTooltip("Displays the relationship between the selected companion and a specified companion.")]
	public class UICompanionToCompanionRelationshipGetter : UIRelationshipMeterGetter
	{
		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		public UICompanionToCompanionRelationshipGetter()
		{
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// GetPositiveLevel (override method)
		//-----------------------------------------------------------------------------
		protected override int GetPositiveLevel()
		{
			if(ParentSelector==null)
			{
				return 0;
			}

			if(SelectedObject==null)
			{
				return 0;
			}

			// The parent selection is turned into its GameObject first, since companion data is
			// looked up from that object.
			CompanionGameData sourceData=CompanionManager.GetCompanionData(ComponentUtils.GetGameObject(ParentSelector.SelectedObject));
			if(sourceData==null)
			{
				return 0;
			}

			// The relationship is read from source toward target; Max clamps negative tier values
			// to an empty positive row.
			return Mathf.Max(0,CompanionRelationship.RelationThresholdToInt(PartyManager.Instance.GetRelationship(sourceData,CompanionManager.GetCompanionData(SelectedObject))));
		}

		//-----------------------------------------------------------------------------
		// GetNegativeLevel (override method)
		//-----------------------------------------------------------------------------
		protected override int GetNegativeLevel()
		{
			if(ParentSelector==null)
			{
				return 0;
			}

			if(SelectedObject==null)
			{
				return 0;
			}

			CompanionGameData sourceData=CompanionManager.GetCompanionData(ComponentUtils.GetGameObject(ParentSelector.SelectedObject));
			if(sourceData==null)
			{
				return 0;
			}

			// Negating before the clamp means only a hostile tier fills this row; a positive tier
			// gives 0.
			return Mathf.Max(0,-CompanionRelationship.RelationThresholdToInt(PartyManager.Instance.GetRelationship(sourceData,CompanionManager.GetCompanionData(SelectedObject))));
		}

		//-----------------------------------------------------------------------------
		// GetDetailString (override method)
		//-----------------------------------------------------------------------------
		protected override string GetDetailString()
		{
			// Formats a GUI string-table entry with the source character first and the target
			// companion second.
			return StringUtility.Format(CharacterFormatProvider.Instance,GuiStringTable.GetText(3620),ParentSelector.SelectedObject,SelectedObject);
		}

		#endregion
	}
}
