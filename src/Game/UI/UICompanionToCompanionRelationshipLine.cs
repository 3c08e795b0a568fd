/*
 * Draws a line sprite whose look reflects how one companion regards another. The target is the
 * companion of the character held by a selector found from this transform. The source is the
 * SelectedObject of the nearest UIRelationshipMeterGetter above the parent transform. The line
 * redraws on enable, on this component's own selection change, and whenever the target selector
 * raises its change event. A neutral tier gets the default color and the thin sprite. A negative
 * tier gets the bad color and the thick sprite, and a positive tier gets the good color and the
 * thick sprite.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	//-----------------------------------------------------------------------------
	// UICompanionToCompanionRelationshipLine
	//-----------------------------------------------------------------------------
	public class UICompanionToCompanionRelationshipLine : UIParentSelectorListener<CharacterStats>
	{
		#region constructors

		//-----------------------------------------------------------------------------
		// constructor
		//-----------------------------------------------------------------------------
		public UICompanionToCompanionRelationshipLine()
		{
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// OnyxAwake
		//-----------------------------------------------------------------------------
		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// The sprite is cached once and assumed to sit on this same GameObject.
			m_sprite=GetComponent<UISprite>();
			
			// Subscribes to the target selector during awake so later target changes trigger
			// redraws.
			FindParent();
		}

		//-----------------------------------------------------------------------------
		// OnyxDestroy
		//-----------------------------------------------------------------------------
		protected override void OnyxDestroy()
		{
			if(m_targetStatsSelector!=null)
			{
				// Drops the subscription so the selector stops calling into a destroyed component.
				m_targetStatsSelector.OnSelectedObjectChanged.UnsubscribeSafe(NotifyParentCharacterStatsChanged);
			}

			base.OnyxDestroy();
		}

		//-----------------------------------------------------------------------------
		// OnyxEnable
		//-----------------------------------------------------------------------------
		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			// Redraws on enable to pick up changes made while the line was inactive.
			ReloadRelationship();
		}
		
		#endregion

		#region non-inherited methods

		//-----------------------------------------------------------------------------
		// ReloadRelationship
		//-----------------------------------------------------------------------------
		private void ReloadRelationship()
		{
			// The source is refreshed before every draw, because the meter above may have switched
			// companions.
			GrabSource();

			// Without a target selector or source data, the sprite keeps its previous look.
			if(m_targetStatsSelector==null || DataObject.IsNullOrEmpty(m_selectedSourceCharacter))
			{
				return;
			}

			CompanionGameData targetData=CompanionManager.GetCompanionData(ComponentUtils.GetGameObject(m_targetStatsSelector.SelectedObject));
			// Reads the target's value toward the source; a target with no companion data counts
			// as 0, which normally lands on the neutral branch.
			int relValue=(targetData!=null) ? PartyManager.Instance.GetRelationshipValue(targetData,m_selectedSourceCharacter) : 0;
			var relationship=CompanionManager.GetRelationshipFromValue(relValue);
			// The tier is reduced to a signed int so that only its sign picks the style below.
			int thresholdResult=CompanionRelationship.RelationThresholdToInt(relationship);

			if(thresholdResult==0)
			{
				m_sprite.color=UIPlayerToFactionRelationshipLine.DefaultColor;
				m_sprite.spriteName=m_thinLineSprite;
			}
			else if(thresholdResult<0)
			{
				m_sprite.color=UIPlayerToFactionRelationshipLine.BadColor;
				m_sprite.spriteName=m_thickLineSprite;
			}
			else
			{
				m_sprite.color=UIPlayerToFactionRelationshipLine.GoodColor;
				m_sprite.spriteName=m_thickLineSprite;
			}

			// Resizes the sprite to the chosen sprite's native pixel size, so the thin and thick
			// lines keep their own widths.
			m_sprite.MakePixelPerfect();
		}

		//-----------------------------------------------------------------------------
		// NotifyParentCharacterStatsChanged
		//-----------------------------------------------------------------------------
		private void NotifyParentCharacterStatsChanged()
		{
			ReloadRelationship();
		}

		#endregion

		#region parent's inherited methods

		//-----------------------------------------------------------------------------
		// FindParent (override method)
		//-----------------------------------------------------------------------------
		public override void FindParent()
		{
			// Locates the target selector from this transform, caches it in the field and
			// subscribes the redraw handler.
			FindAndSubscribe(ref m_targetStatsSelector,transform,NotifyParentCharacterStatsChanged,false);
		}

		//-----------------------------------------------------------------------------
		// NotifySelectionChanged
		//-----------------------------------------------------------------------------
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			ReloadRelationship();
		}
		
		#endregion

		#region non-inherited methods

		//-----------------------------------------------------------------------------
		// GrabSource
		//-----------------------------------------------------------------------------
		private void GrabSource()
		{
			// The search starts at the parent, so a meter on this object itself is not considered.
			UIRelationshipMeterGetter meterGetter=transform.parent.GetComponentInParent<UIRelationshipMeterGetter>();
			// If no meter is found or it has no selection, the previously grabbed source stays in
			// use.
			if(meterGetter!=null && meterGetter.SelectedObject!=null)
			{
				m_selectedSourceCharacter=CompanionManager.GetCompanionData(meterGetter.SelectedObject);
			}
		}

		#endregion

		#region fields

		// the path to the line sprite
		[SerializeField]
		private string m_thickLineSprite=string.Empty;
		/// <summary>
		/// Used only for the neutral tier; the thick sprite above covers both the good and bad
		/// tiers.
		/// </summary>
		[SerializeField]
		private string m_thinLineSprite=string.Empty;

		// cached
		private UISprite m_sprite;

		// source of line object
		protected ISelectAnObject<CharacterStats> m_targetStatsSelector;
		/// <summary>
		/// Last source companion read from the meter above; it is kept between draws when the meter
		/// has no selection.
		/// </summary>
		private CompanionGameData m_selectedSourceCharacter;

		#endregion
	}
}
