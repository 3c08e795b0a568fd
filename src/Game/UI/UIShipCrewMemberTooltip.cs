using System.Text;
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The tooltip of a ship crew member: the name, the assigned job and the rank in each job the
	/// crew member has any rank in. The most recently awakened instance is the shared one.
	/// </summary>
	public class UIShipCrewMemberTooltip : UIBaseTooltip
	{
		public static UIShipCrewMemberTooltip Instance { get; private set; }

		public TextMeshPro TitleLabel;

		public TextMeshPro ContentLabel;

		public ShipCrewMember CrewMember { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = this;
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		public static void GlobalShow(UIWidget anchor, ShipCrewMember crewMember)
		{
			if (Instance != null && crewMember != null)
			{
				Instance.Set(crewMember);
				Instance.Show(anchor);
			}
		}

		private void Set(ShipCrewMember crewMember)
		{
			CrewMember = crewMember;
			if (TitleLabel != null)
			{
				TitleLabel.text = crewMember.GetName(Gender.Neuter);
			}
			if (ContentLabel != null)
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendLine(GuiStringTable.GetEnumText("ShipCrewJobType_", crewMember.AssignedJob));
				foreach (ShipCrewJobType job in System.Enum.GetValues(typeof(ShipCrewJobType)))
				{
					int rank = crewMember.GetJobLevel(job).Rank;
					if (rank > 0)
					{
						builder.AppendLine(GuiStringTable.GetEnumText("ShipCrewJobType_", job) + " " + rank);
					}
				}
				ContentLabel.text = builder.ToString().TrimEnd();
			}
		}
	}
}
