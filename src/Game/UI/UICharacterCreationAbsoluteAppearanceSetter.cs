/*
 * Implements a toggle button in character creation that assigns a fixed head, hair or facial hair
 * model path to the character. Setting AppearancePath loads the model's thumbnail and, for heads,
 * labels the button with its sibling index. A facial hair button is disabled for female
 * characters. This is recomputed on start and whenever a gender change is signalled. While
 * disabled, Set does nothing and value-change signals are not forwarded.
 */
using UnityEngine;
using Game.GameData;
namespace Game.UI
{
	public class UICharacterCreationAbsoluteAppearanceSetter : UICharacterCreationToggleSetter 
	{
		public UICharacterCreationAppearanceSetter.AppearanceType Type;

		[SerializeField] private UITexture m_thumbnail; 
		[SerializeField] private TMPro.TextMeshPro m_label;

		private string m_appearancePath = string.Empty;
		public string AppearancePath
		{
			get
			{
				return m_appearancePath;
			}
			set
			{
				// The path is stored even when empty, but then the thumbnail and label are left as
				// they were.
				m_appearancePath = value;
				if(!string.IsNullOrEmpty(m_appearancePath))
				{
					if(m_thumbnail)
					{
						var modelData = ResourceManager.LoadAsset(m_appearancePath, AssetBundleHint.Items, false, RootObjectContainer.ContainerType.LocalScene) as CharacterModelVisualData;
						m_thumbnail.mainTexture = modelData.CharacterCreationThumbnail;
					}
					
					if(Type == UICharacterCreationAppearanceSetter.AppearanceType.Head && m_label)
					{
						int numberFormatID = 2430;
						int appearanceStringID = 342;
						// The number shown is the button's sibling index, so child order under the
						// parent decides it; the first child shows 0.
						m_label.text = GuiStringTable.Format(numberFormatID, GuiStringTable.GetText(appearanceStringID), transform.GetSiblingIndex());
					}
				}
			}
		}

		private bool m_disabledFlag = false;
		/// <summary>
		/// The setter pushes the state to whichever of the two button components exist on this
		/// object.
		/// </summary>
		private bool m_disabled
		{
			get
			{
				return m_disabledFlag;
			}
			set
			{
				m_disabledFlag  = value;
				var buttonRevised = GetComponent<UIImageButtonRevised>();
				if(buttonRevised)
				{
					buttonRevised.OverrideDisabled = m_disabledFlag;
				}
				var button = GetComponent<UIMultiSpriteImageButton>();
				if(button)
				{
					button.SetAppearEnabled(!m_disabledFlag);
				}
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_disabled = ((Gender)m_character.Gender == Gender.Female && Type == UICharacterCreationAppearanceSetter.AppearanceType.FacialHair);
		}

		public override void Set()
		{
			if(!m_disabled)
			{
				switch(Type)
				{
				case UICharacterCreationAppearanceSetter.AppearanceType.Head:
					m_character.HeadModel = AppearancePath;
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
					m_character.HairModel = AppearancePath;
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
					m_character.FacialHairModel = AppearancePath;
					break;
				default:
					// An unknown type writes nothing and sends no BodyPart signal.
					return;
				}
				// Signals a BodyPart change so the other creation elements refresh against the new
				// model.
				Owner.SignalValueChanged(UICharacterCreationElement.ValueType.BodyPart);
			}
		}

		override protected bool GetIsSelected()
		{
			switch(Type)
			{
			case UICharacterCreationAppearanceSetter.AppearanceType.Head:
				// Selection is an exact string match between the character's current model path
				// and this button's path.
				return m_character.HeadModel.Equals(AppearancePath);
			case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
				return m_character.HairModel.Equals(AppearancePath);
			case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
				return m_character.FacialHairModel.Equals(AppearancePath);
			default:
				return false;
			}
		}


		public override void SignalValueChanged(UICharacterCreationElement.ValueType type)
		{
			if(type == UICharacterCreationElement.ValueType.Gender)
			{
				// Recomputed before the forwarding check, so switching away from female re-enables
				// the button and forwards this same signal.
				m_disabled = ((Gender)m_character.Gender == Gender.Female && Type == UICharacterCreationAppearanceSetter.AppearanceType.FacialHair);
			}
			if(!m_disabled)
			{
				base.SignalValueChanged(type);
			}
		}
	}
}
