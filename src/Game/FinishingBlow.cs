/*
 * Weapon attack ability that scales hit damage up as the target's health ratio drops, and saves
 * and loads through its base class. AdjustDamage starts from a base multiplier and adds a
 * per-percent bonus once the target's health ratio is at or below a threshold. It then applies any
 * status-effect multiplier from the owner. Binary saving writes the base class's own version
 * number followed by the base data, and loading reads them back in the same order.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Game
{
	/// <summary>
	/// Extra damage when near death
	/// </summary>
	[Serializable]
	public class FinishingBlow : WeaponAttackAbility
	{
		public const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		public static readonly System.Guid TypeID = new Guid( "d43e3e74-b210-4833-b2e1-c44984c92406" );
		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Writes the base class's version rather than SaveVersion, so LoadVersion1 can hand it on
		/// to base.Load.
		/// </summary>
		public override void Save( BinaryWriter writer )
		{
			Onyx.PersistentUtils.WriteInt( writer, base.GetSaveVersion() );
			base.Save( writer );
		}

		public override void SaveJson( StringBuilder writer )
		{
			base.SaveJson( writer );
		}

		/// <summary>
		/// Only version 1 is readable and any other number throws, so raising SaveVersion needs a
		/// new case here.
		/// </summary>
		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;

			switch (m_loadVersion)
			{
				case SaveVersion: // v1
					LoadVersion1( reader );
					break;

				default:
					throw new Exception( "Invalid version number " + version + " passed into " + typeof( FinishingBlow ) + "." );
			}
		}

		public override void LoadJson( JsonTextReader jsonReader )
		{

		}

		private void LoadVersion1( BinaryReader reader )
		{
			int base_version = Onyx.PersistentUtils.ReadInt( reader );
			base.Load( reader, base_version );
		}

		[global::System.Serializable]
		private class PersistentData
		{

		}
		public GameData.FinishingBlowAbilityGameData FinishingBlowAbilityData
		{
			get
			{
				return GenericAbilityData as GameData.FinishingBlowAbilityGameData;
			}
		}

		public override void AdjustDamage( DamageInfo damage, StatBreakdown breakdown = null )
		{
			Health healthBehavior = ComponentUtils.GetComponent<Health>( damage.Target );
			if (healthBehavior != null)
			{
				//Do the bonus damage-calculation...
				float targetHealthRatio = FinishingBlowAbilityData.TargetHealthRatio;
				float currentHealthRatio = healthBehavior.CurrentHealthRatio;

				//Add base damage
				float addedDamagePercent = FinishingBlowAbilityData.BaseDamageMultiplier;

				// Example: a threshold of 0.5 and a current ratio of 0.2 give percentDiff 0.3;
				// with 0.05 per percent and no mods the bonus is 0.05 × 30 = 1.5.
				if (currentHealthRatio <= targetHealthRatio)
				{
					float percentDiff = targetHealthRatio - currentHealthRatio;

					AdjustedValue retValue = 1.0f;

					retValue.Multiply( FinishingBlowAbilityData.BonusDamageMultiplierPerPercent );
					retValue = AdjustValueByAbilityMods( retValue, GameData.AbilityModType.FinishingBlowDamagePercentAdjustment );

					addedDamagePercent += (float)retValue * percentDiff * 100.0f;
				}

				damage.DamageAmount.Multiply( StatBreakdown.AddMultiplicativeBonus( breakdown, addedDamagePercent, this ) );
			}

			//...and finally, add any potential StatusEffect DamageAdjustments
			if (OwnerStats != null)
			{
				// Applied even when the target has no Health component.
				damage.DamageAmount.Multiply( OwnerStats.StatusEffectManager.CalculateValueForStat( GameData.StatusEffectType.FinishingBlowDamageMult, breakdown ) );
			}
		}

		public override bool IsHostile( UnityEngine.GameObject enemy )
		{
			return true;
		}
	}
}
