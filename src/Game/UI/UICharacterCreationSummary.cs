/*
 * Shows a summary of the character being created, computed from a scratch stats object built on
 * this same GameObject. On enable, UpdateSelectedObject replaces any earlier CharacterStatsMutable
 * and Equipment with fresh ones, applies the creation choices to them, refills the proficiency
 * list and fires OnSelectedObjectChanged. The name, stat, class, race and background labels are
 * then written from that object and from the creation data. SelectedObject and
 * m_characterEquipment add their components on first use, so reads before enable still get an
 * object.
 */
using System.Linq;

using TMPro;
using UnityEngine;

using Onyx;

using Game;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationSummary : UICharacterCreationElement, ISelectAnObject<CharacterStats>
	{
		[SerializeField, Header( "Primary Info" )] private TextMeshPro						m_nameLabel;
		[SerializeField] private TextMeshPro												m_powerSourceLabel;
		[SerializeField] private TextMeshPro												m_firstClassLabel;
		[SerializeField] private TextMeshPro												m_secondClassLabel;
		[SerializeField] private TextMeshPro												m_raceLabel;
		[SerializeField] private TextMeshPro												m_backgroundLabel;

		[SerializeField, Header( "Health" )] private TextMeshPro							m_healthLabel;

		[Header( "Accuracy" )]
		[SerializeField] private TextMeshPro												m_mainHandAccuracyLabel;
		[SerializeField] private TextMeshPro												m_offHandAccuracyLabel;

		[SerializeField, Header( "Defenses" )] private TextMeshPro							m_deflectionLabel;
		[SerializeField] private TextMeshPro												m_deflectionValueLabel;
		[SerializeField] private TextMeshPro												m_fortitudeLabel;
		[SerializeField] private TextMeshPro												m_fortitudeValueLabel;
		[SerializeField] private TextMeshPro												m_reflexLabel;
		[SerializeField] private TextMeshPro												m_reflexValueLabel;
		[SerializeField] private TextMeshPro												m_willLabel;
		[SerializeField] private TextMeshPro												m_willValueLabel;

		[SerializeField] private UICharacterProficiencyPopulator							m_proficiencyPopulator;

		/// <summary>
		/// Scratch components owned by this summary; they live on its own GameObject and are
		/// replaced together by UpdateSelectedObject.
		/// </summary>
		private Equipment																	m_equipmentComponent;

		private CharacterStatsMutable														m_characterStatsMutable;
		private OnyxEvent																	m_onSelectedObjectChanged = new OnyxEvent();

		/// <summary>
		/// Formats the level ordinal and class title into one string, then formats the character
		/// name together with it into the name label.
		/// </summary>
		private void UpdateName()
		{
			string level = GuiStringTable.Format( 1485, Ordinal.Get( SelectedObject.Level ), SelectedObject.CharacterClassTitle );
			m_nameLabel.text = GuiStringTable.Format( 3505, m_character.Name, level );
		}

		private void UpdateSubclass()
		{
			// Update main label.
			const int twoElementFormat = 3504;
			const int twoLineFormat = 451;
			// Index 0 is read unconditionally, so at least one class selection must exist.
			CharacterClassGameData[] classSelections = m_character.ClassSelections;
			CharacterClassGameData firstClass = classSelections[ 0 ];
			CharacterSubClassGameData firstSubClass = m_character.AllClassLevelData[ (CharacterClass)firstClass ].CharacterSubClass;
			string firstSubClassDisplayName = string.Empty;
			// The subclass is appended only when it is set and differs from the global
			// NoneSubclass entry; otherwise the label shows just the class icon and name.
			if (GlobalReferencesGameData.Instance.NoneSubclass != firstSubClass && !firstSubClass.IsNullOrEmpty())
			{
				firstSubClassDisplayName = firstSubClass.GetDisplayName();
				m_firstClassLabel.text = GuiStringTable.Format(
					twoElementFormat,
					( GetTooltippedGameDataIcon( firstClass ) + " " + firstClass.GetDisplayName() ),
					firstSubClassDisplayName
				);
			}
			else
			{
				m_firstClassLabel.text = GetTooltippedGameDataIcon( firstClass ) + " " + firstClass.GetDisplayName();
			}

			// Update multi-class label.
			m_secondClassLabel.gameObject.SetActive( m_character.IsMulticlassCharacter && !classSelections[ 1 ].IsNullOrEmpty() );
			// Same test as the second label's visibility just above: only a multiclass character
			// with a filled second selection gets a second class line and a two-pool power source.
			if (m_character.IsMulticlassCharacter && !classSelections[ 1 ].IsNullOrEmpty())
			{
				CharacterClassGameData secondClass = classSelections[ 1 ];
				CharacterSubClassGameData secondSubClass = m_character.AllClassLevelData[ (CharacterClass)secondClass ].CharacterSubClass;
				string secondSubClassDisplayName = string.Empty;
				if (GlobalReferencesGameData.Instance.NoneSubclass != secondSubClass && !secondSubClass.IsNullOrEmpty())
				{
					secondSubClassDisplayName = secondSubClass.GetDisplayName();
					m_secondClassLabel.text = GuiStringTable.Format(
						twoElementFormat,
						( GetTooltippedGameDataIcon( secondClass ) + " " + secondClass.GetDisplayName() ),
						 secondSubClassDisplayName 
					);
				}
				else
				{
					m_secondClassLabel.text = GetTooltippedGameDataIcon( secondClass ) + " " + secondClass.GetDisplayName();
				}

				// Since we are multi-class, we'll potentially have to change the power source to listing both.
				m_powerSourceLabel.text = GuiStringTable.Format( twoLineFormat,
					( TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( firstClass.PowerPoolIcon ) ) + " " + firstClass.GetPowerPoolName() ),
					( TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( secondClass.PowerPoolIcon ) ) + " " + secondClass.GetPowerPoolName() )
				);
			}
			else
			{
				// A single-class character shows only the first class's power pool; the sprite tag
				// uses the icon path's file name without directory or extension, so a/b.png gives
				// b.
				m_powerSourceLabel.text = TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( firstClass.PowerPoolIcon ) ) + " " + firstClass.GetPowerPoolName();
			}
		}

		private void UpdateSubrace()
		{
			const int twoElementFormat = 3504;
			// Race and subrace are looked up from the stored enum values rather than read as
			// objects from the character, and their display names fill the race label.
			RaceGameData raceGameData = CustomGameDataLookup.GetRaceGameDataObject( (Race)m_character.Race );

			SubraceGameData subraceGameData = CustomGameDataLookup.GetSubraceGameDataObject( m_character.Subrace );
			m_raceLabel.text = GuiStringTable.Format( twoElementFormat, ( GetTooltippedGameDataIcon( raceGameData ) + " " + raceGameData.GetDisplayName() ), subraceGameData.GetDisplayName() );
		}

		private void UpdateBackground()
		{
			CultureGameData cultureGameData = m_character.Culture;
			BackgroundGameData backgroundGameData = m_character.Background;

			const int twoElementFormat = 3505;
			m_backgroundLabel.text = GuiStringTable.Format( twoElementFormat, ( GetTooltippedGameDataIcon( cultureGameData ) + " " + cultureGameData.GetDisplayName() ), backgroundGameData.GetDisplayName() );
		}

		private string GetTooltippedGameDataIcon( IAbilityTooltipContent gameData )
		{
			// Builds inline icon markup from the data's sprite name, linked to that data for
			// tooltips.
			return TextUtils.GetTooltippedIcon( gameData.GetSpriteIcon().SpriteName, gameData );
		}

		private void UpdateStats()
		{
			const int twoLineFormat = 451;
			// Cached values are reset first so the health, accuracy and defenses below reflect the
			// choices just applied rather than earlier ones.
			SelectedObject.ResetCachedStats();
			m_healthLabel.text = GuiStringTable.Format( twoLineFormat, SelectedObject.GetMaxHealth().ToString( "#0" ), SelectedObject.GetMaxHealth().ToString( "#0" ) );

			// Accuracy is computed for the primary and secondary attacks of the scratch Equipment
			// with no ability; m_characterEquipment adds that component if it is missing.
			m_mainHandAccuracyLabel.text = SelectedObject.CalculateAccuracyForUi( m_characterEquipment.PrimaryAttack, (GenericAbility)null, null ).ToString();
			m_offHandAccuracyLabel.text =  SelectedObject.CalculateAccuracyForUi( m_characterEquipment.SecondaryAttack, (GenericAbility)null, null ).ToString();

			// Each defense row gets its icon tag and name in one label and its calculated value in
			// the paired label.
			m_deflectionLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag( DefenseType.Deflect ) + " " + GuiStringTable.GetDefenseTypeDatabaseString( DefenseType.Deflect );
			m_deflectionValueLabel.text = SelectedObject.CalculateDefense( DefenseType.Deflect ).ToString();
			
			m_fortitudeLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag( DefenseType.Fortitude ) + " " + GuiStringTable.GetDefenseTypeDatabaseString( DefenseType.Fortitude );
			m_fortitudeValueLabel.text = SelectedObject.CalculateDefense( DefenseType.Fortitude ).ToString();
			
			m_reflexLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag( DefenseType.Reflex ) + " " + GuiStringTable.GetDefenseTypeDatabaseString( DefenseType.Reflex );
			m_reflexValueLabel.text = SelectedObject.CalculateDefense( DefenseType.Reflex ).ToString();
			
			m_willLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag( DefenseType.Will ) + " " + GuiStringTable.GetDefenseTypeDatabaseString( DefenseType.Will );
			m_willValueLabel.text = SelectedObject.CalculateDefense( DefenseType.Will ).ToString();
		}

		private void UpdateSelectedObject()
		{
			// Earlier scratch components are destroyed immediately so the fresh pair added next
			// replaces them instead of sitting beside them on the GameObject.
			if (m_characterStatsMutable)
			{
				ResourceManager.DestroyComponentImmediate( m_characterStatsMutable );
				ResourceManager.DestroyComponentImmediate( m_equipmentComponent );
			}

			m_characterStatsMutable = ResourceManager.AddComponent<CharacterStatsMutable>( gameObject );
			m_equipmentComponent = ResourceManager.AddComponent<Equipment>( gameObject );

			// Set before ApplyTo so the flag is already in effect while the creation data is
			// applied to this GameObject.
			m_characterStatsMutable.AbilityList.ShouldRegisterAbilitiesWithAbilityManager = false;
			m_character.ApplyTo( UISingletonHudWindow<UICharacterCreationManager>.Instance.CreationType, gameObject, false, true, false, ValueType.All );

			// The proficiency populator is optional; when assigned it is filled directly from the
			// new stats object.
			if (m_proficiencyPopulator)
			{
				m_proficiencyPopulator.Populate( m_characterStatsMutable );
			}

			// Listeners are notified only after the new object is fully set up.
			OnSelectedObjectChanged.Trigger();
		}

		private void UpdateSummary()
		{
			// The scratch object must be rebuilt first, since the name and stat updates below read
			// SelectedObject and its equipment.
			UpdateSelectedObject();

			UpdateName();
			UpdateStats();
			UpdateSubclass();
			UpdateSubrace();
			UpdateBackground();
		}

		/// <summary>
		/// Adds an Equipment component when none is held, so accuracy reads get one even before
		/// UpdateSelectedObject has run.
		/// </summary>
		private Equipment		m_characterEquipment
		{
			get
			{
				if (!m_equipmentComponent)
				{
					m_equipmentComponent = ResourceManager.AddComponent<Equipment>( gameObject );
				}

				return m_equipmentComponent;
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			
			UpdateSummary();
		}

		/// <summary>
		/// Builds the scratch object on first access when none exists, which also runs the
		/// proficiency fill and the change event.
		/// </summary>
		public CharacterStats	SelectedObject
		{
			get
			{
				if (!m_characterStatsMutable)
				{
					UpdateSelectedObject();
				}

				return m_characterStatsMutable;
			}
		}

		/// <summary>
		/// Fired at the end of each UpdateSelectedObject, after the proficiency list is filled.
		/// </summary>
		public OnyxEvent		OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}
	}
}
