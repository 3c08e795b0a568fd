/*
 * Scales a status effect's value by a quantity read from the caster or target at the moment of
 * use. Parse reads which quantity to use (Stat), a multiplier and a combining operator.
 * UpdateReferences resolves the skill used by the SkillValue case. AdjustValue reads the quantity,
 * multiplies it by MultiplyBy, then combines it with the incoming value. IsWeaponScaling reports
 * whether the quantity comes from a weapon damage roll.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using Game;
using UnityEngine;

namespace Game.GameData
{
	public class StatusEffectDynamicValueAdjustment : GameDataStructure
	{
		public StatusEffectDynamicValueAdjustment()
		{

		}

		public StatusEffectValueType Stat
		{
			get;
			private set;
		}

		public SkillGameData SkillData
		{
			get;
			private set;
		}

		public System.Guid SkillDataID
		{
			get;
			private set;
		}

		public CharacterClass Class
		{
			get;
			private set;
		}

		public float MultiplyBy
		{
			get;
			private set;
		}

		public StatusEffectStatModOperatorType Operator
		{
			get;
			private set;
		}


		/// <summary>
		/// An unresolved or wrong-typed SkillDataID yields SkillGameData.Empty, so the SkillValue
		/// case never passes null to CalculateSkill.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			SkillData = gameDataManager.GetGameDataObject(SkillDataID) as SkillGameData;
			if (SkillData == null)
			{
				SkillData = SkillGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			SkillData = SkillGameData.Empty;
		}

		/// <summary>
		/// Uses the same read-until-EndObject scheme as the component parser: keys match
		/// case-sensitively, unknown keys go to DiscardNextBlock, and Enum.Parse or new Guid throws
		/// on bad text.
		/// </summary>
		public override void Parse( JsonTextReader jsonReader )
		{
			while( jsonReader.Read() )
			{
				if( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					if( propertyName.Equals( "Stat" ) )
					{
						Stat = ( StatusEffectValueType )System.Enum.Parse( typeof( StatusEffectValueType ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "SkillDataID" ) )
					{
						SkillDataID = new System.Guid( jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "Class" ) )
					{
						Class = ( CharacterClass )System.Enum.Parse( typeof( CharacterClass ), jsonReader.ReadAsString() );
					}
					else if( propertyName.Equals( "MultiplyBy" ) )
					{
						MultiplyBy = ( float )jsonReader.ReadAsDecimal();
					}
					else if( propertyName.Equals( "Operator" ) )
					{
						Operator = ( StatusEffectStatModOperatorType )System.Enum.Parse( typeof( StatusEffectStatModOperatorType ), jsonReader.ReadAsString() );
					}
					else
					{
						JsonUtilities.DiscardNextBlock( jsonReader );
					}
				}
				else if( jsonReader.TokenType == JsonToken.EndObject )
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns value untouched when Stat is None, before MultiplyBy is applied. Otherwise the
		/// quantity is scaled and combined. For example, with Stat Focus, 20 accrued, MultiplyBy
		/// 0.5 and value 5, the quantity becomes 10, so Add gives 15, Multiply gives 50 and
		/// MultiplySquareRoot gives 5 × √10 ≈ 15.8. An Operator outside these three returns the
		/// scaled quantity alone, ignoring value. A Stat with no case throws
		/// NotImplementedException.
		/// </summary>
		public float AdjustValue( float value, CharacterStats caster, CharacterStats target )
		{
			// Stays 0 when a needed attack or component is missing. Multiply then yields 0, while
			// Add returns value unchanged.
			float dynamicValue = 0f;
			switch( Stat )
			{
				case StatusEffectValueType.None:
				{
					return value;
				}
				case StatusEffectValueType.SkillValue:
				{
					dynamicValue = caster.CalculateSkill( SkillData, null );	
					break;
				}				
				case StatusEffectValueType.Focus:
				{
					dynamicValue = caster.GetAccruedResource(CharacterClass.Cipher);

					break;
				}
				case StatusEffectValueType.Phrases:
				{
					dynamicValue = caster.GetAccruedResource(CharacterClass.Chanter);

					break;
				}
				case StatusEffectValueType.Wounds:
				{
					dynamicValue = caster.GetAccruedResource(CharacterClass.Monk);

					break;
				}
				case StatusEffectValueType.PowerPool:
				{
					dynamicValue = caster.GetClassPowerPoolPointsAvailable( Class );

					break;
				}
				case StatusEffectValueType.PrimaryWeapon:
				{
					if (caster.PrimaryAttack != null)
					{
						dynamicValue = caster.PrimaryAttack.AttackData.DamageData.RollDamage(caster, caster.PrimaryAttack);
					}
					break;
				}
				case StatusEffectValueType.SecondaryWeapon:
				{
					if( caster.SecondaryAttack != null )
					{
						dynamicValue = caster.SecondaryAttack.AttackData.DamageData.RollDamage( caster, caster.SecondaryAttack );
					}
					break;
				}

                case StatusEffectValueType.Deity:
				{
					dynamicValue = Religion.GetDeityMultiplier( caster );
					break;
				}
                case StatusEffectValueType.PaladinOrder:
                {
                    dynamicValue = Religion.GetPaladinOrderMultiplier(caster);
                    break;
                }
				// Health and the two AI counts read the target; every other case reads the caster.
				case StatusEffectValueType.Health:
				{
					Health health = ComponentUtils.GetComponent<Health>( target );
					if( health )
					{
						dynamicValue = health.CurrentHealthRatio;
					}
					break;
				}
				case StatusEffectValueType.EngagedTargets:
				{
					AIController ai = ComponentUtils.GetComponent<AIController>( target );
					if( ai )
					{
						dynamicValue = ai.EngagedEnemies.Count;
					}
					break;
				}
				case StatusEffectValueType.ThreatenedTargets:
				{
					AIController ai = ComponentUtils.GetComponent<AIController>( target );
					if( ai )
					{
						dynamicValue = ai.ThreatenedEnemies.Count;
					}
					break;
				}
			
                default:
                {
                    throw new System.NotImplementedException();
                }					
			}

			dynamicValue *= MultiplyBy;
			switch( Operator )
			{
				case StatusEffectStatModOperatorType.Add:
				{
					return value + dynamicValue;
				}
				case StatusEffectStatModOperatorType.Multiply:
				{
					return value * dynamicValue;
				}
                case StatusEffectStatModOperatorType.MultiplySquareRoot:
				{
                    // Mathf.Sqrt of a negative scaled quantity gives NaN, which carries into the
                    // returned value.
                    return value * Mathf.Sqrt(dynamicValue);
				}
			}


      
			return dynamicValue;
		}

		/// <summary>
		/// True only for the two cases whose quantity comes from rolling the caster's weapon
		/// damage.
		/// </summary>
		public bool IsWeaponScaling
		{
			get
			{
				return Stat == StatusEffectValueType.PrimaryWeapon ||
					   Stat == StatusEffectValueType.SecondaryWeapon;
			}
		}
	}
}
