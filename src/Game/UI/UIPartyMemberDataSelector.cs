/*
 * Receives a PartyMemberData selection and also answers as a CompanionGameData selector. It maps
 * the selection through its party-member reference GUID to companion data, or null when nothing is
 * selected.
 */
using Game.GameData;
using Onyx;

namespace Game.UI
{
	[ClassTooltip("Component that receives a PartyMemberData selection.")]
	public class UIPartyMemberDataSelector : UISelectAnObject<PartyMemberData>, ISelectAnObject<CompanionGameData>
	{
		OnyxEvent ISelectAnObject<CompanionGameData>.OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}
		CompanionGameData ISelectAnObject<CompanionGameData>.SelectedObject
		{
			// The companion data is looked up again on every read rather than stored.
			get { return SelectedObject != null ? CompanionManager.GetCompanionData(SelectedObject.PartyMemberReferenceGuid) : null; }
		}
		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
	}
}
