using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The portrait of one party member on the HUD. It selects that member for the widgets below
	/// it, and the member's action bar row is placed against its PointerSprite.
	/// </summary>
	public class UIPartyPortrait : MonoBehaviour, ISelectAnObjectMutable<CharacterStats>
	{
		public UITexture PortraitTexture;

		[Tooltip("The part of the portrait that the character's action bar row points at.")]
		public UIWidget PointerSprite;

		private CharacterStats m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public CharacterStats SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (m_selectedObject != value)
				{
					m_selectedObject = value;
					if (PortraitTexture)
					{
						PortraitTexture.mainTexture = m_selectedObject != null ? Portrait.GetTexture(m_selectedObject, Portrait.Style.Small) : null;
					}
					m_onSelectedObjectChanged.Trigger();
				}
			}
		}
	}
}
