using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Narrows a stat query to the status effects that fit one situation: a damage type, a class,
	/// a skill, an attack... A parameter left unset matches every effect, and a set one is checked
	/// only against effects whose type uses that parameter.
	/// </summary>
	public struct StatusEffectQueryParams
	{
		public DamageType? DamageType;
		public CharacterClass? Class;
		public WeaponType? WeaponType;
		public HitType? HitType;
		public SkillGameData Skill;
		public IKeywordSource KeywordSource;
		public AfflictionTypeGameData AfflictionType;
		public StatusEffectGameData StatusEffect;
		public AttackBase FilterAttack;
		public AttackBaseGameData FilterAttackData;
		public bool CompareExtraValue;
		public float ExtraValue;
		public Operator ExtraValueOperator;

		/// <summary>
		/// Returns the parameters that rule the effect out, or None when it fits.
		/// </summary>
		public StatusEffectDataType Match( StatusEffectInstance effect )
		{
			StatusEffectDataType failed = MatchData( effect.GameData, effect );
			// An attack filter is checked even with no attack given, so that effects limited to
			// some attacks stay out of plain stat queries.
			if ( StatusEffectManager.DoesStatusEffectTypeUseParameter( effect, StatusEffectDataType.UsesAttackFilter )
				&& !StatusEffectUtility.DoesStatusEffectAttackFilterMatch( effect, FilterAttack, FilterAttackData ) )
			{
				failed |= StatusEffectDataType.UsesAttackFilter;
			}
			if ( CompareExtraValue && !StatusEffectUtility.CompareExtraValue( effect, ExtraValue, ExtraValueOperator ) )
			{
				failed |= StatusEffectDataType.UsesExtraValue;
			}
			return failed;
		}

		public bool Match( StatusEffectGameData effectData )
		{
			StatusEffectDataType failed = MatchData( effectData, null );
			if ( CompareExtraValue && !Conditionals.CompareFloat( ExtraValue, effectData.ExtraValue, ExtraValueOperator ) )
			{
				failed |= StatusEffectDataType.UsesExtraValue;
			}
			return failed == StatusEffectDataType.None;
		}

		private StatusEffectDataType MatchData( StatusEffectGameData effectData, StatusEffectInstance instance )
		{
			StatusEffectDataType failed = StatusEffectDataType.None;
			if ( DamageType.HasValue && Uses( effectData, StatusEffectDataType.UsesDamageTypeValue )
				&& !( instance != null ? StatusEffectUtility.IsStatusEffectDamageType( instance, DamageType.Value ) : StatusEffectUtility.IsStatusEffectDamageType( effectData, DamageType.Value ) ) )
			{
				failed |= StatusEffectDataType.UsesDamageTypeValue;
			}
			if ( Class.HasValue && Uses( effectData, StatusEffectDataType.UsesClassValue )
				&& !StatusEffectUtility.IsStatusEffectCharacterClass( effectData, Class.Value ) )
			{
				failed |= StatusEffectDataType.UsesClassValue;
			}
			if ( WeaponType.HasValue && Uses( effectData, StatusEffectDataType.UsesWeaponTypeValue )
				&& !StatusEffectUtility.IsStatusEffectWeaponType( effectData, WeaponType.Value ) )
			{
				failed |= StatusEffectDataType.UsesWeaponTypeValue;
			}
			if ( HitType.HasValue && !StatusEffectUtility.IsStatusEffectAttackHitType( effectData, HitType.Value ) )
			{
				failed |= StatusEffectDataType.UsesHitTypeValue;
			}
			if ( Skill != null && Uses( effectData, StatusEffectDataType.UsesSkillValue )
				&& !StatusEffectUtility.IsStatusEffectSkill( effectData, Skill ) )
			{
				failed |= StatusEffectDataType.UsesSkillValue;
			}
			// A keyword effect applies only to a source that carries its keyword.
			if ( KeywordSource != null && Uses( effectData, StatusEffectDataType.UsesKeywordValue )
				&& !DataObject.IsNullOrEmpty( effectData.KeywordValue ) && !KeywordSource.HasKeyword( effectData.KeywordValue ) )
			{
				failed |= StatusEffectDataType.UsesKeywordValue;
			}
			if ( AfflictionType != null && Uses( effectData, StatusEffectDataType.UsesAfflictionTypeValue )
				&& !StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue( effectData, AfflictionType ) )
			{
				failed |= StatusEffectDataType.UsesAfflictionTypeValue;
			}
			if ( StatusEffect != null && Uses( effectData, StatusEffectDataType.UsesStatusEffectValue )
				&& !StatusEffectUtility.StatusEffectHasStatusEffectValue( effectData, StatusEffect ) )
			{
				failed |= StatusEffectDataType.UsesStatusEffectValue;
			}
			return failed;
		}

		private static bool Uses( StatusEffectGameData effectData, StatusEffectDataType dataType )
		{
			return StatusEffectManager.DoesStatusEffectTypeUseParameter( effectData, dataType );
		}
	}
}
