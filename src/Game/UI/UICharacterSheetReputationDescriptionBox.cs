using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The box of the character sheet's reputation page that describes the hovered reputation or
	/// relationship: a title line and a description. The most recently awakened box is the shared
	/// one.
	/// </summary>
	public class UICharacterSheetReputationDescriptionBox : MonoBehaviour
	{
		public static UICharacterSheetReputationDescriptionBox Instance { get; private set; }

		public TextMeshPro TitleLabel;

		public TextMeshPro DescriptionLabel;

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private void OnEnable()
		{
			Set(string.Empty, string.Empty);
		}

		public void Set(string title, string description)
		{
			if (TitleLabel != null)
			{
				TitleLabel.text = title ?? string.Empty;
			}
			if (DescriptionLabel != null)
			{
				DescriptionLabel.text = description ?? string.Empty;
			}
		}
	}
}
