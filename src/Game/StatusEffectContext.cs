/*
 * Computes a stat's value, or checks whether an effect is present, from one source of status
 * effects. Every overload funnels into CalculateValueForStat(AdjustedValue, ...) or
 * HasStatusEffect(stat, queryParams), which choose where the effects come from. A source that
 * implements IStatusEffectContextInstanceSource supplies live effect instances; otherwise
 * GetStatusEffectData reads the effect data listed in ability or attack game data. The attack
 * overloads only set the query's attack filters before delegating. With neither kind of source,
 * the starting value comes back unchanged and HasStatusEffect answers false.
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Answers stat queries from one source of status effects: a character's live effects (its
	/// StatusEffectManager) or the effects in an ability's or attack's game data.
	/// </summary>
	public class StatusEffectContext
	{
		/// <summary>
		/// The source is fixed at construction, and no query caches its effects, so a change to the
		/// source shows up in the next query.
		/// </summary>
		private readonly IStatusEffectContextSource m_source;

		public StatusEffectContext( IStatusEffectContextSource source )
		{
			m_source = source;
		}

		public IStatusEffectContextSource Source
		{
			get { return m_source; }
		}

		#region Attack queries

		/// <summary>
		/// Overloads without an AttackBase pass null for it, so only the attack data filter is set.
		/// </summary>
		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBaseGameData attack, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( stat, null, attack, default( StatusEffectQueryParams ), breakdown );
		}

		public AdjustedValue CalculateStatValueForAttack( AdjustedValue value, StatusEffectType stat, AttackBaseGameData attack, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( value, stat, null, attack, default( StatusEffectQueryParams ), breakdown );
		}

		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBaseGameData attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( stat, null, attack, queryParams, breakdown );
		}

		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null )
		{
			// A null attack also yields null attack data, so both filters end up null.
			return CalculateStatValueForAttack( stat, attack, attack == null ? null : attack.AttackData, default( StatusEffectQueryParams ), breakdown );
		}

		public AdjustedValue CalculateStatValueForAttack( AdjustedValue value, StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( value, stat, attack, attack == null ? null : attack.AttackData, default( StatusEffectQueryParams ), breakdown );
		}

		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBase attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( stat, attack, attack == null ? null : attack.AttackData, queryParams, breakdown );
		}

		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( stat, attack, attackData, default( StatusEffectQueryParams ), breakdown );
		}

		public AdjustedValue CalculateStatValueForAttack( AdjustedValue value, StatusEffectType stat, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null )
		{
			return CalculateStatValueForAttack( value, stat, attack, attackData, default( StatusEffectQueryParams ), breakdown );
		}

		public float CalculateStatValueForAttack( StatusEffectType stat, AttackBase attack, AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			// The float overloads start from the stat's default value and cast the adjusted result
			// back to float.
			return (float)CalculateStatValueForAttack( new AdjustedValue( StatusEffectUtility.GetStatusEffectDefaultValue( stat ) ), stat, attack, attackData, queryParams, breakdown );
		}

		/// <summary>
		/// The attack (or its data) becomes the query's attack filter.
		/// </summary>
		public AdjustedValue CalculateStatValueForAttack( AdjustedValue value, StatusEffectType stat, AttackBase attack, AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			// These assignments replace whatever attack filters the caller had already put in
			// queryParams.
			queryParams.FilterAttack = attack;
			queryParams.FilterAttackData = attackData;
			return CalculateValueForStat( value, stat, queryParams, breakdown );
		}

		#endregion

		#region Stat queries

		public float CalculateValueForStat( StatusEffectType stat, StatBreakdown breakdown = null )
		{
			return CalculateValueForStat( stat, default( StatusEffectQueryParams ), breakdown );
		}

		public AdjustedValue CalculateValueForStat( AdjustedValue value, StatusEffectType stat, StatBreakdown breakdown = null )
		{
			return CalculateValueForStat( value, stat, default( StatusEffectQueryParams ), breakdown );
		}

		/// <summary>
		/// Starts from the stat's default value (0 for added stats, 1 for multipliers).
		/// </summary>
		public float CalculateValueForStat( StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			return (float)CalculateValueForStat( new AdjustedValue( StatusEffectUtility.GetStatusEffectDefaultValue( stat ) ), stat, queryParams, breakdown );
		}

		public AdjustedValue CalculateValueForStat( AdjustedValue value, StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null )
		{
			// Live instances take precedence: a source that offers instances is never read as game
			// data, even if it is also ability or attack data.
			IStatusEffectContextInstanceSource instanceSource = m_source as IStatusEffectContextInstanceSource;
			if ( instanceSource != null )
			{
				// A fresh list is built on every call and filled by the source.
				List<StatusEffectInstance> effects = new List<StatusEffectInstance>();
				instanceSource.GetContextStatusEffects( effects );
				return StatusEffectUtility.CalculateValueForStat( value, stat, effects, queryParams, breakdown );
			}
			List<StatusEffectGameData> effectData = GetStatusEffectData();
			if ( effectData != null )
			{
				// The source is passed as its IDisplayName when it implements one; otherwise null
				// is passed.
				return StatusEffectUtility.CalculateValueForStat( value, stat, effectData, queryParams, m_source as IDisplayName, breakdown );
			}
			// Neither kind of source: the starting value is returned with no effects applied, so a
			// default of 0 stays 0.
			return value;
		}

		public bool HasStatusEffect( StatusEffectType stat )
		{
			return HasStatusEffect( stat, default( StatusEffectQueryParams ) );
		}

		public bool HasStatusEffect( StatusEffectType stat, StatusEffectQueryParams queryParams )
		{
			IStatusEffectContextInstanceSource instanceSource = m_source as IStatusEffectContextInstanceSource;
			if ( instanceSource != null )
			{
				List<StatusEffectInstance> effects = new List<StatusEffectInstance>();
				instanceSource.GetContextStatusEffects( effects );
				return StatusEffectUtility.HasStatusEffect( stat, effects, queryParams );
			}
			List<StatusEffectGameData> effectData = GetStatusEffectData();
			// Without effect data to search, the answer is false.
			return effectData != null && StatusEffectUtility.HasStatusEffect( stat, effectData, queryParams );
		}

		public bool HasStatusEffectForAttack( StatusEffectType stat, AttackBaseGameData attackData )
		{
			// Only the attack data filter is set; the attack filter keeps its default.
			return HasStatusEffect( stat, new StatusEffectQueryParams { FilterAttackData = attackData } );
		}

		public bool HasStatusEffectForAttack( StatusEffectType stat, AttackBase attack )
		{
			// As with the stat queries, the attack's own data becomes the data filter, and a null
			// attack leaves both filters null.
			return HasStatusEffect( stat, new StatusEffectQueryParams { FilterAttack = attack, FilterAttackData = attack == null ? null : attack.AttackData } );
		}

		#endregion

		/// <summary>
		/// The effects listed in an ability's or attack's game data, or null for another source.
		/// </summary>
		private List<StatusEffectGameData> GetStatusEffectData()
		{
			List<StatusEffectGameData> buffer = null;
			GenericAbilityGameData abilityData = m_source as GenericAbilityGameData;
			if ( abilityData != null )
			{
				buffer = new List<StatusEffectGameData>();
				abilityData.GetContextStatusEffectData( buffer );
			}
			// This is not an else branch: if the source were both ability and attack data, the
			// attack list would replace the ability list.
			AttackBaseGameData attackData = m_source as AttackBaseGameData;
			if ( attackData != null )
			{
				buffer = new List<StatusEffectGameData>();
				attackData.GetContextStatusEffectData( buffer );
			}
			// Returns null when the source is neither kind of data, which both callers treat as
			// having no effects.
			return buffer;
		}
	}
}
