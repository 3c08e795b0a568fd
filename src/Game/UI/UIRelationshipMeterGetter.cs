/*
 * Abstract base for a two-row pip meter showing a relationship level. Subclasses supply a positive
 * level, a negative level and a hover detail string, and ReloadRelationship paints the pips from
 * those levels. The class also exposes its own mutable PartyMemberData selection with a change
 * event, so children can read and watch it. The pips are repainted on enable, when the parent
 * character selection changes, and when the own selection is set to a different instance. On
 * hover, the detail string is written to the reputation description box when that box exists.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UIRelationshipMeterGetter
	//-----------------------------------------------------------------------------
	public abstract class UIRelationshipMeterGetter : UIParentSelectorListener<CharacterStats>,ISelectAnObjectMutable<PartyMemberData>
	{
		#region constants

		/// <summary>
		/// Fixed colors for filled positive, filled negative and unfilled pips, built through
		/// ColorUtilities from packed 24-bit values.
		/// </summary>
		public static readonly Color PositiveColor=ColorUtilities.FromHexBGR24(0x28e6cf);
		public static readonly Color NegativeColor=ColorUtilities.FromHexBGR24(0xff410f);
		public static readonly Color EmptyColor=ColorUtilities.FromHexBGR24(0x7a6b56);

		#endregion

		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		protected UIRelationshipMeterGetter()
		{
		}

		#endregion

		#region ISelectAnObjectMutable implementation

		//-----------------------------------------------------------------------------
		// SelectedObject
		//-----------------------------------------------------------------------------
		public PartyMemberData SelectedObject
		{
			get
			{
				return m_selectedCompanionGameData;
			}
			set
			{
				// Uses reference comparison, so assigning the same instance again neither fires
				// the event nor repaints.
				if(object.ReferenceEquals(m_selectedCompanionGameData,value)==false)
				{
					m_selectedCompanionGameData=value;
					// The event fires before the repaint, so listeners run while this meter's pips
					// still show the old levels.
					OnSelectedObjectChanged.Trigger();
					ReloadRelationship();
				}
			}
		}

		//-----------------------------------------------------------------------------
		// OnSelectedObjectChanged
		//-----------------------------------------------------------------------------
		public OnyxEvent OnSelectedObjectChanged
		{
			get
			{
				return m_onSelectedObjectChanged;
			}
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// OnyxAwake
		//-----------------------------------------------------------------------------
		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Looks up the parent selector during awake so selection notifications arrive from the
			// start.
			FindParent();
		}
		
		//-----------------------------------------------------------------------------
		// OnyxEnable
		//-----------------------------------------------------------------------------
		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			ReloadRelationship();
		}
		
		#endregion

		#region non-inherited methods

		//-----------------------------------------------------------------------------
		// ReloadRelationship
		//-----------------------------------------------------------------------------
		private void ReloadRelationship()
		{
			int positiveLevel=GetPositiveLevel();
			// A pip is filled when its index is below the level. For example, level 3 with 5 pips
			// fills indices 0 to 2 and empties 3 and 4. A level of 0 or less empties every pip,
			// and a level beyond the array fills all of them.
			for(int i=0;i<m_positivePips.Length;i++)
			{
				if(i>=positiveLevel)
				{
					m_positivePips[i].color=EmptyColor;
				}
				else
				{
					m_positivePips[i].color=PositiveColor;
				}
			}
			
			int negativeLevel=GetNegativeLevel();
			// The negative row is painted with the same rule, using its own level and color.
			for(int i=0;i<m_negativePips.Length;i++)
			{
				if(i>=negativeLevel)
				{
					m_negativePips[i].color=EmptyColor;
				}
				else
				{
					m_negativePips[i].color=NegativeColor;
				}
			}
		}

		//-----------------------------------------------------------------------------
		// OnHover
		//-----------------------------------------------------------------------------
		private void OnHover(bool state)
		{
			// Sends the same text whether the hover begins or ends, with an empty anchor text.
			if(UICharacterSheetReputationDescriptionBox.Instance!=null)
			{
				string relDesc=GetDetailString();
				string anchorDesc=string.Empty;
				UICharacterSheetReputationDescriptionBox.Instance.Set(relDesc,anchorDesc);
			}
		}

		//-----------------------------------------------------------------------------
		// NotifyParentCharacterStatsChanged
		//-----------------------------------------------------------------------------
		private void NotifyParentCharacterStatsChanged(CharacterStats selection)
		{
			ReloadRelationship();
		}

		//-----------------------------------------------------------------------------
		// NotifyParentCompanionDataChanged
		//-----------------------------------------------------------------------------
		private void NotifyParentCompanionDataChanged(CompanionGameData selection)
		{
			ReloadRelationship();
		}

		#endregion

		#region abstract methods

		//-----------------------------------------------------------------------------
		// GetPositiveLevel (abstract method)
		//-----------------------------------------------------------------------------
		protected abstract int GetPositiveLevel();
		
		//-----------------------------------------------------------------------------
		// GetNegativeLevel (abstract method)
		//-----------------------------------------------------------------------------
		protected abstract int GetNegativeLevel();
		
		//-----------------------------------------------------------------------------
		// GetDetailString (abstract method)
		//-----------------------------------------------------------------------------
		protected abstract string GetDetailString();

		#endregion

		#region fields

		/// <summary>
		/// Ordered from the first pip to fill onward; the array index defines the fill order.
		/// </summary>
		[SerializeField]
		private UISprite[] m_positivePips;

		[SerializeField]
		private UISprite[] m_negativePips;

		/// <summary>
		/// Set only through the SelectedObject setter, which is what fires the change event.
		/// </summary>
		private PartyMemberData m_selectedCompanionGameData;
		private OnyxEvent m_onSelectedObjectChanged=new OnyxEvent();

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// NotifySelectionChanged
		//-----------------------------------------------------------------------------
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			// A parent character change also fires this meter's own event, so children such as
			// relationship lines redraw even when SelectedObject itself is unchanged.
			OnSelectedObjectChanged.Trigger();
			ReloadRelationship();
		}
		
		#endregion
	}
}
