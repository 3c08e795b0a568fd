using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The trait that turns damage taken into wounds.
	/// </summary>
	[Serializable]
	public class WoundsTrait : AccruedResourceTrait
	{
		public static readonly new Guid TypeID = new Guid( "94ac1d45-1613-5faa-8f81-474cb89aee12" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public WoundsTraitAbilityGameData WoundsTraitData
		{
			get { return GenericAbilityData as WoundsTraitAbilityGameData; }
		}

		public void AddNewWound()
		{
			RestoreResource( 1 );
		}

		/// <summary>
		/// The damage that makes one wound: the conversion percent of the owner's maximum health.
		/// </summary>
		public float DamageNeededToWound()
		{
			return OwnerHealth != null ? OwnerHealth.MaxHealth * WoundsTraitData.WoundDamageConversionPercent / 100f : 0f;
		}
	}
}
