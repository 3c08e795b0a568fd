/*
 * Holds one action's ability or ability package, its targeting filter and preference, its cooldown
 * and its movement rule. Whenever the ability changes, the filter and preference are brought back
 * into line with it. At run time GetReadyAbility maps this data to the character's own ready
 * ability instance. Save writes the four data references as IDs, with an empty ID for null, then
 * the cooldown and the movement enum. Load reads them back in that same order and looks the
 * references up by ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One action of a custom AI behaviour: the ability (or a package of abilities) to use, which
	/// targets it may pick (the targeting filter) and how it ranks them (the targeting
	/// preference), its cooldown and whether the character may leave an engagement for it.
	/// </summary>
	[Serializable]
	public class AIActionSet : IPersistentData, IPersistentDataJson
	{
		/// <summary>
		/// Identifies this class in save streams. When a rule is loaded, its child records are
		/// turned back into this class by this ID, so changing it makes saved action sets
		/// unreadable.
		/// </summary>
		public static readonly Guid TypeID = new Guid( "8d2b6e17-4c90-4f3a-a5d8-6e1f0b9c2a74" );
		/// <summary>
		/// Load accepts only version 1, so raising this number needs a matching case there.
		/// </summary>
		public const int SaveVersion = 1;

		public GenericAbilityGameData AbilityReference;
		public CustomAIAbilityPackageGameData AbilityPackageReference;
		public CustomAITargetingFilterGameData TargetingFilter;
		public AITargetingPreferenceGameData TargetingPreference;
		public float Cooldown;
		public AllowedMovementToTargetType AllowedMovementToTarget = AllowedMovementToTargetType.BreakEngagement;

		/// <summary>
		/// The parent is not saved. After loading it is null until SetParentBehavior is called, and
		/// until then ability changes register nothing with a behaviour.
		/// </summary>
		[NonSerialized]
		private CustomAIBehavior m_parentBehavior;

		public void SetParentBehavior( CustomAIBehavior parentBehavior )
		{
			m_parentBehavior = parentBehavior;
		}

		/// <summary>
		/// The ability the action is judged by: the package's base ability when it uses a package.
		/// </summary>
		public GenericAbilityGameData GetBaseAbility()
		{
			// When both a package and a direct ability are set, the package's base ability wins.
			if ( !DataObject.IsNullOrEmpty( AbilityPackageReference ) )
				return AbilityPackageReference.BaseAbilityReference;
			return AbilityReference;
		}

		public void SetAbility( GenericAbilityGameData ability )
		{
			AbilityReference = ability;
			// Choosing a direct ability drops the package, so GetBaseAbility and GetReadyAbility
			// then use this ability alone.
			AbilityPackageReference = null;
			if ( m_parentBehavior != null )
				m_parentBehavior.AddSupportedClassForAbility( ability );
			ValidateTargetingData();
		}

		public void SetAbilityPackage( CustomAIAbilityPackageGameData abilityPackage )
		{
			AbilityPackageReference = abilityPackage;
			// Mirrors the package's base ability into AbilityReference so both fields agree. A
			// null package clears both fields.
			AbilityReference = ( abilityPackage != null ) ? abilityPackage.BaseAbilityReference : null;
			if ( m_parentBehavior != null )
				m_parentBehavior.AddSupportedClassForAbility( AbilityReference );
			ValidateTargetingData();
		}

		/// <summary>
		/// Keeps the targeting filter among those the ability supports and the preference among
		/// those the filter supports; an unsupported choice falls back to the first supported one.
		/// </summary>
		public void ValidateTargetingData()
		{
			// Example: if the ability supports filters [A, B] and the current filter is C, the
			// filter becomes A. The preferences supported by A are then checked the same way. An
			// empty list of supported filters leaves both the filter and the preference null.
			List<CustomAITargetingFilterGameData> filters = CustomAIBehaviorManager.GetSupportedTargetingFiltersForAbility( GetBaseAbility() );
			if ( !filters.Contains( TargetingFilter ) )
				TargetingFilter = ( filters.Count > 0 ) ? filters[0] : null;

			if ( TargetingFilter == null )
			{
				TargetingPreference = null;
				return;
			}

			List<AITargetingPreferenceGameData> preferences = CustomAIBehaviorManager.GetSupportedTargetingPreferencesForTargetingType( TargetingFilter );
			if ( !preferences.Contains( TargetingPreference ) )
				TargetingPreference = ( preferences.Count > 0 ) ? preferences[0] : null;
		}

		/// <summary>
		/// The character's own instance of the action's ability, if it has one that is ready.
		/// </summary>
		public GenericAbility GetReadyAbility( CharacterStats characterStats )
		{
			if ( characterStats == null )
				return null;
			// For a package, its abilities are tried in list order and the first instance that is
			// Ready is returned. Empty entries are skipped. If none is ready the result is null,
			// and AbilityReference is not consulted.
			if ( !DataObject.IsNullOrEmpty( AbilityPackageReference ) )
			{
				List<GenericAbilityGameData> abilities = AbilityPackageReference.Abilities;
				for ( int i = 0; i < abilities.Count; ++i )
				{
					GenericAbility ability = DataObject.IsNullOrEmpty( abilities[i] ) ? null : characterStats.FindAbilityInstance( abilities[i] );
					if ( ability != null && ability.Ready )
						return ability;
				}
				return null;
			}
			if ( DataObject.IsNullOrEmpty( AbilityReference ) )
				return null;
			GenericAbility instance = characterStats.FindAbilityInstance( AbilityReference );
			// An instance the character owns but that is not Ready counts the same as not owning
			// it.
			return ( instance != null && instance.Ready ) ? instance : null;
		}

		/// <summary>
		/// The copy shares the same game data references and belongs to the given parent, not to
		/// this set's parent.
		/// </summary>
		public AIActionSet Duplicate( CustomAIBehavior parentBehavior )
		{
			AIActionSet duplicate = new AIActionSet();
			duplicate.m_parentBehavior = parentBehavior;
			duplicate.AbilityReference = AbilityReference;
			duplicate.AbilityPackageReference = AbilityPackageReference;
			duplicate.TargetingFilter = TargetingFilter;
			duplicate.TargetingPreference = TargetingPreference;
			duplicate.Cooldown = Cooldown;
			duplicate.AllowedMovementToTarget = AllowedMovementToTarget;
			return duplicate;
		}

		#region IPersistentData Implementation
		public virtual Guid GetTypeID() { return TypeID; }
		public virtual int GetSaveVersion() { return SaveVersion; }
		public virtual void PreSave() {}
		public virtual void PostLoad() {}
		public virtual bool ShouldSave() { return true; }

		private static Guid IDOf( GameDataObject data )
		{
			// A null reference is saved as Guid.Empty, which LoadReference turns back into null.
			return ( data != null ) ? data.ID : Guid.Empty;
		}

		public virtual void Save( BinaryWriter writer )
		{
			// The write order here must match the read order in Load field for field.
			PersistentUtils.WriteGuid( writer, IDOf( AbilityReference ) );
			PersistentUtils.WriteGuid( writer, IDOf( AbilityPackageReference ) );
			PersistentUtils.WriteGuid( writer, IDOf( TargetingFilter ) );
			PersistentUtils.WriteGuid( writer, IDOf( TargetingPreference ) );
			PersistentUtils.WriteFloat( writer, Cooldown );
			PersistentUtils.WriteEnum( writer, AllowedMovementToTarget );
		}

		public virtual void SaveJson( StringBuilder writer )
		{
			PersistentUtils.WriteJsonGuid( writer, "AbilityReference", IDOf( AbilityReference ) );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "AbilityPackageReference", IDOf( AbilityPackageReference ) );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "TargetingFilter", IDOf( TargetingFilter ) );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "TargetingPreference", IDOf( TargetingPreference ) );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonFloat( writer, "Cooldown", Cooldown );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonEnum( writer, "AllowedMovementToTarget", AllowedMovementToTarget );
		}

		public virtual void Load( BinaryReader reader, int version )
		{
			// The object is registered with the save system before any field is read.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );
			switch ( version )
			{
				case 1:
					AbilityReference = LoadReference<GenericAbilityGameData>( reader );
					AbilityPackageReference = LoadReference<CustomAIAbilityPackageGameData>( reader );
					TargetingFilter = LoadReference<CustomAITargetingFilterGameData>( reader );
					TargetingPreference = LoadReference<AITargetingPreferenceGameData>( reader );
					Cooldown = PersistentUtils.ReadFloat( reader );
					AllowedMovementToTarget = (AllowedMovementToTargetType)PersistentUtils.ReadEnum( reader, typeof( AllowedMovementToTargetType ) );
					break;
				default:
					// Any version other than 1 throws instead of reading fields with an unknown
					// layout.
					throw new Exception( "Invalid version number " + version.ToString() + " passed into AIActionSet." );
			}
		}

		private static T LoadReference<T>( BinaryReader reader ) where T : GameDataObject
		{
			Guid id = PersistentUtils.ReadGuid( reader );
			// An empty ID becomes null without a lookup. Any other ID is resolved through
			// ResourceManager.
			return ( id == Guid.Empty ) ? null : ResourceManager.GetGameDataObject<T>( id );
		}

		public virtual void LoadJson( JsonTextReader jsonReader )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, SaveVersion );
		}
		#endregion
	}
}
