using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Toggle that gives the character one portrait, shown on its texture.
	/// </summary>
	public class UICharacterCreationPortraitSetter : UICharacterCreationAppearanceSetter
	{
		[SerializeField]
		private UITexture m_texture;

		private string m_portraitPath = string.Empty;
		private int m_portraitIndex = -1;

		public string PortraitPath
		{
			get { return m_portraitPath; }
		}

		/// <summary>
		/// Sets the portrait this setter stands for and shows it.
		/// </summary>
		public void SetPortraitTexture(string portraitPath, int index)
		{
			m_portraitPath = portraitPath;
			m_portraitIndex = index;
			if (m_texture)
			{
				m_texture.mainTexture = Portrait.LoadTexture2DFromPath(portraitPath);
			}
		}

		public override void Set()
		{
			s_pendingPortraitIndex = m_portraitIndex;
			m_character.PortraitIndex = m_portraitIndex;
			m_character.CharacterPortraitSmallPath = m_portraitPath;
			m_character.CharacterPortraitLargePath = m_portraitPath;
			UICharacterCreationManager.Instance.SignalValueChanged(UICharacterCreationElement.ValueType.Portrait);
		}

		protected override bool GetIsSelected()
		{
			return m_portraitIndex >= 0 && m_character.PortraitIndex == m_portraitIndex;
		}
	}
}
