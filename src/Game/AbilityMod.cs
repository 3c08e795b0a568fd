using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A change that a talent makes to one of its owner's abilities. It is also the origin of the
	/// status effects that the change adds.
	/// </summary>
	[Serializable]
	public class AbilityMod : OnyxObject, IStatusEffectOrigin, IDisplayName
	{
		public static readonly new Guid TypeID = new Guid( "3e5b9c2a-6f41-4d7e-8a0b-9c1d2e3f4a5b" );
		public new const int SaveVersion = 1;

		[NonSerialized] private int m_loadVersion;

		public AbilityModGameData AbilityModData { get; private set; }

		/// <summary>
		/// The talent that made the change.
		/// </summary>
		public GenericTalentGameData TalentOrigin { get; private set; }

		/// <summary>
		/// The ability that was changed. Not saved: a loaded mod has none until given one.
		/// </summary>
		public GenericAbility Ability { get; set; }

		public AbilityMod()
		{
		}

		public AbilityMod( AbilityModGameData abilityModData, GenericTalentGameData talentOrigin, GenericAbility ability )
		{
			AbilityModData = abilityModData;
			TalentOrigin = talentOrigin;
			Ability = ability;
		}

		/// <summary>
		/// Named after the talent that made the change.
		/// </summary>
		public string GetName( Gender gender )
		{
			return DataObject.IsNullOrEmpty( TalentOrigin ) ? string.Empty : TalentOrigin.GetName( gender );
		}

		#region IStatusEffectOrigin

		public IStatusEffectOrigin GetOrigin()
		{
			return Ability;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
			return Ability == null ? null : Ability.Owner;
		}

		public float GetStatusEffectDurationOverride()
		{
			return Ability == null ? 0f : Ability.GetStatusEffectDurationOverride();
		}

		public void OnEffectClear( StatusEffectInstance statusEffect )
		{
		}

		public bool HasAdditionalStatusEffectKeyword( KeywordGameData keyword )
		{
			return Ability != null && Ability.HasAdditionalStatusEffectKeyword( keyword );
		}

		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			if ( Ability != null )
			{
				return Ability.GetAdditionalStatusEffectKeywords();
			}
			return new KeywordGameData[0];
		}

		public FormattableTarget GetSelfTarget()
		{
			return Ability == null ? null : Ability.GetSelfTarget();
		}

		public SpriteKey GetSpriteIcon()
		{
			return Ability == null ? default( SpriteKey ) : Ability.GetSpriteIcon();
		}

		#endregion

		#region Save/Load

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Writes the base class's version first, then its data, then the mod and talent IDs.
		/// </summary>
		public override void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteInt( writer, base.GetSaveVersion() );
			base.Save( writer );
			PersistentUtils.WriteGuid( writer, DataObject.IsNullOrEmpty( AbilityModData ) ? Guid.Empty : AbilityModData.ID );
			PersistentUtils.WriteGuid( writer, DataObject.IsNullOrEmpty( TalentOrigin ) ? Guid.Empty : TalentOrigin.ID );
		}

		public override void SaveJson( StringBuilder writer )
		{
			base.SaveJson( writer );
			PersistentUtils.WriteJsonGuid( writer, "AbilityModData", DataObject.IsNullOrEmpty( AbilityModData ) ? Guid.Empty : AbilityModData.ID );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "TalentOrigin", DataObject.IsNullOrEmpty( TalentOrigin ) ? Guid.Empty : TalentOrigin.ID );
		}

		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;
			int baseVersion = PersistentUtils.ReadInt( reader );
			base.Load( reader, baseVersion );
			AbilityModData = ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as AbilityModGameData;
			TalentOrigin = ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as GenericTalentGameData;
		}

		public override void LoadJson( JsonTextReader jsonReader )
		{
		}

		#endregion
	}
}
