using Game.GameData;

namespace Game
{
	/// <summary>
	/// One shot or blow on a ship: what it struck, for how much, and whether it hit at all.
	/// </summary>
	public struct ShipDamageInfo
	{
		public ShipDuelDamageType DamageType;
		public int Amount;
		public bool Hit;

		public ShipDamageInfo(ShipDuelDamageType damageType, int amount, bool hit)
		{
			DamageType = damageType;
			Amount = amount;
			Hit = hit;
		}
	}
}
