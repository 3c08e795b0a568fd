using System;
using Game.GameData;
using Game.UI;
using Xunit;

namespace Game.Tests
{
	public class ShipDuelTests
	{
		static readonly ShipUpgradeSlotKey ForeCannon0 = new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore, 0);
		static readonly ShipUpgradeSlotKey ForeCannon1 = new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore, 1);

		static T Data<T>(string id) where T : Onyx.GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(new Guid(id));
		}

		/// <summary>
		/// A sloop of the data with a light cannon in each of its first two fore slots, as the ship
		/// management window fits them.
		/// </summary>
		static ShipConfiguration ArmedSloop()
		{
			ShipConfiguration ship = new ShipConfiguration(Data<ShipGameData>("00000000-0000-4000-8000-000000010006"));
			ShipUpgradeGameData cannon = Data<ShipUpgradeGameData>("00000000-0000-4000-8000-000000023003");
			ship.SetUpgradeInSlot(ForeCannon0, new ShipUpgradeItem { ItemData = cannon });
			ship.SetUpgradeInSlot(ForeCannon1, new ShipUpgradeItem { ItemData = cannon });
			return ship;
		}

		[Fact]
		public void PlayersVolleyFiresOnlyTheCannonsLeftOnWithTheChosenAmmo()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipDuelManager duel = ShipDuelManager.Instance;
			duel.StartDuel(ArmedSloop(), new ShipConfiguration(Data<ShipGameData>("00000000-0000-4000-8000-000000010006")));
			for (int i = 0; i < 10 && !ShipDuelManager.IsWaitingForPlayer; i++)
			{
				TestScene.Frames(1);
			}
			ShipManager.Instance.AdjustSupplyCount(ShipSupplyType.Ammunition, 10);
			int ammo = ShipManager.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition);

			// The orders window: the first fore cannon switched off, chain shot chosen.
			UIShipStatusManager orders = UIShipStatusManager.Instance;
			orders.SetCannonEnabled(ForeCannon0, false);
			orders.SetAmmoType(Data<ShipDuelAmmoTypeGameData>("00000000-0000-4000-8000-000000023002"));
			ShipState opponent = duel.CurrentState.Opponent;
			int sail = opponent.CurrentSailHealth;
			int hull = opponent.CurrentHullHealth;
			ShipDuelActionResult volley = duel.DoPlayerAction(new ShipDuelActionKey(ShipDuelActionType.FireCannons));

			// One shot, of chain shot: 8 to the sails on a hit; one cannon's ammunition.
			ShipDamageInfo shot = Assert.Single(volley.DamageInfo);
			Assert.Equal(ShipDuelDamageType.Sail, shot.DamageType);
			Assert.Equal(shot.Hit ? 8 : 0, shot.Amount);
			Assert.Equal(sail - shot.Amount, opponent.CurrentSailHealth);
			Assert.Equal(hull, opponent.CurrentHullHealth);
			Assert.Equal(ammo - 1, ShipManager.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			ShipState player = duel.CurrentState.Player;
			Assert.True(player.IsCannonLoaded(ForeCannon0, duel.CurrentState.CurrentTurn));
			Assert.False(player.IsCannonLoaded(ForeCannon1, duel.CurrentState.CurrentTurn));
			duel.EndDuel();
		}

		[Fact]
		public void OpponentFiresEveryReadyCannonWithStandardAmmoAndReloadingOnesWait()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipDuelManager duel = ShipDuelManager.Instance;
			duel.StartDuel(new ShipConfiguration(Data<ShipGameData>("00000000-0000-4000-8000-000000010006")), ArmedSloop());
			// The player's orders do not reach the opponent's guns.
			UIShipStatusManager.Instance.SetCannonEnabled(ForeCannon0, false);
			ShipState opponent = duel.CurrentState.Opponent;

			// Round shot, the first standard ammunition: 5 to the hull on a hit, from both cannons.
			ShipDuelActionResult volley = opponent.DoAction(new ShipDuelActionKey(ShipDuelActionType.FireCannons));
			Assert.Equal(2, volley.DamageInfo.Count);
			Assert.All(volley.DamageInfo, s => Assert.Equal(ShipDuelDamageType.Hull, s.DamageType));
			Assert.All(volley.DamageInfo, s => Assert.Equal(s.Hit ? 5 : 0, s.Amount));

			// Both reload: a second volley this round fires nothing.
			Assert.Empty(opponent.DoAction(new ShipDuelActionKey(ShipDuelActionType.FireCannons)).DamageInfo);
			duel.EndDuel();
		}
	}
}
