/*
 * Shows a crew member's job icon from that member's job traits, using either the assigned job or a
 * fixed job set in the inspector. Roles with no icon hide the sprite. A null selection leaves the
 * sprite as it was.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent(typeof(UISprite))]
	public class UIShipCrewTraitIconGetter : UIParentSelectorListener<ShipCrewMember>
	{
		private UISprite m_Sprite;

		[Tooltip("When checked, get the icon for the selected crew member based on a set job instead of the crew member's assigned job.")]
		public bool UseFixedJob;

		[Tooltip("When UseFixedJob is set, this is the job that is used.")]
		public ShipCrewJobType Job = ShipCrewJobType.Boatswain; // Reasonable default value for the editor

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_Sprite = GetComponent<UISprite>();
		}

		protected override void NotifySelectionChanged(ShipCrewMember selection)
		{
			base.NotifySelectionChanged(selection);

			if (selection != null)
			{
				// if it isn't some non-assigned role, display job icon
				if (UseFixedJob == false)
				{
					// Count, Invalid and Reserve are not real jobs with a trait entry, so the
					// sprite is hidden for them.
					if (selection.AssignedJob == ShipCrewJobType.Count || selection.AssignedJob == ShipCrewJobType.Invalid ||
						selection.AssignedJob == ShipCrewJobType.Reserve)
					{
						m_Sprite.enabled = false;
					}
					else
					{
						m_Sprite.enabled = true;
						// The job enum value is used directly as the index into JobTraits.
						m_Sprite.spriteName = selection.JobTraits[(int)selection.AssignedJob].GetSpriteIcon().SpriteName;
						m_Sprite.MakePixelPerfect();
					}
				}
				else // use fixed
				{
					// Same rule as above, applied to the fixed job.
					if (Job == ShipCrewJobType.Count || Job == ShipCrewJobType.Invalid ||
						Job == ShipCrewJobType.Reserve)
					{
						m_Sprite.enabled = false;
					}
					else
					{
						m_Sprite.enabled = true;
						m_Sprite.spriteName = selection.JobTraits[(int) Job].GetSpriteIcon().SpriteName;
						m_Sprite.MakePixelPerfect();
					}
				}
			}
		}
	}
}
