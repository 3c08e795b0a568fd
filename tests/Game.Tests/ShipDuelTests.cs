using System;
using System.Reflection;
using Game.GameData;
using Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShipDuelTests
	{
		static readonly ShipUpgradeSlotKey ForeCannon0 = new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore, 0);
		static readonly ShipUpgradeSlotKey ForeCannon1 = new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore, 1);
		static readonly Guid OrdersID = new Guid("00000000-0000-4000-8000-000000023110");

		static T Data<T>(string id) where T : Onyx.GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(new Guid(id));
		}

		/// <summary>
		/// A light cannon in each of the ship's first two fore slots, as the ship management window fits them.
		/// </summary>
		static ShipConfiguration Arm(ShipConfiguration ship)
		{
			ShipUpgradeGameData cannon = Data<ShipUpgradeGameData>("00000000-0000-4000-8000-000000023003");
			ship.SetUpgradeInSlot(ForeCannon0, new ShipUpgradeItem { ItemData = cannon });
			ship.SetUpgradeInSlot(ForeCannon1, new ShipUpgradeItem { ItemData = cannon });
			return ship;
		}

		[Fact]
		public void ArmedOpponentFiresEveryReadyCannonWithStandardAmmoAtTheArmedPlayer()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipDuelManager duel = ShipDuelManager.Instance;
			ShipCaptainGameData pirate = Data<ShipCaptainGameData>("00000000-0000-4000-8000-000000020012");
			duel.StartDuel(Arm(ShipManager.Instance.GetActivePlayerShip()), Arm(new ShipConfiguration(Data<ShipGameData>("00000000-0000-4000-8000-000000010006"), pirate)));
			// The player's orders do not reach the opponent's guns.
			UIShipStatusManager.Instance.SetCannonEnabled(ForeCannon0, false);
			ShipState player = duel.CurrentState.Player;
			int hull = player.CurrentHullHealth;
			duel.DoPlayerAction(new ShipDuelActionKey(ShipDuelActionType.Hold));
			TestScene.Frames(1);

			// The opponent fires at once, round shot, the first standard ammunition: 5 to the hull on a hit, from both cannons.
			Assert.True(ShipDuelManager.AIActionIs(ShipDuelActionType.FireCannons));
			ShipDuelActionResult volley = duel.LastResult[(int)ShipDuelParticipant.Opponent];
			Assert.Equal(2, volley.DamageInfo.Count);
			Assert.All(volley.DamageInfo, s => Assert.Equal(ShipDuelDamageType.Hull, s.DamageType));
			Assert.All(volley.DamageInfo, s => Assert.Equal(s.Hit ? 5 : 0, s.Amount));
			Assert.Equal(hull - volley.DamageInfo[0].Amount - volley.DamageInfo[1].Amount, player.CurrentHullHealth);

			// Both reload, and the opponent's guns wait for them.
			Assert.Equal(CannonNotReadyReason.Reloading, duel.CurrentState.Opponent.GetMinimumCannonNotReadyReason());
			duel.EndDuel();
		}

		/// <summary>
		/// The party's ship, armed, in a duel with an unarmed sloop, on the player's turn, and the duel's orders
		/// conversation in the conversation window.
		/// </summary>
		static UIConversationManager Orders(Host.Start.Report report)
		{
			ShipDuelManager.Instance.StartDuel(Arm(ShipManager.Instance.GetActivePlayerShip()), new ShipConfiguration(Data<ShipGameData>("00000000-0000-4000-8000-000000010006")));
			for (int i = 0; i < 10 && !ShipDuelManager.IsWaitingForPlayer; i++)
			{
				TestScene.Frames(1);
			}
			ConversationManager.Instance.StartConversation(OrdersID, report.Player, false);
			return UIConversationManager.Instance;
		}

		static void Click(Component button)
		{
			button.gameObject.SendMessage("OnClick");
		}

		static UIMultiSpriteImageButton Accept(UIShipStatusManager window)
		{
			return (UIMultiSpriteImageButton)typeof(UIShipStatusManager).GetField("m_acceptButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
		}

		[Fact]
		public void FireResponseOpensTheOrdersAndAcceptFiresOnlyTheCannonsLeftOn()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(2);
			UIConversationManager conversation = Orders(report);
			ShipManager.Instance.AdjustSupplyCount(ShipSupplyType.Ammunition, 10);
			int ammo = ShipManager.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition);
			ShipState opponent = ShipDuelManager.Instance.CurrentState.Opponent;
			int hull = opponent.CurrentHullHealth;

			// "Fire!" opens the cannon orders and waits for them.
			Click(conversation.PlayerBox.Responses.GetClone(0).GetComponent<UIConversationResponse>());
			UIShipStatusManager orders = UIShipStatusManager.Instance;
			Assert.True(orders.IsVisible);
			Assert.Equal(UIShipStatusManager.ShipStatusMode.FireCannons, orders.CurrentMode);
			Assert.EndsWith("Your orders, captain?", conversation.SpeakerBox.Text);
			Assert.Equal("Fire", Accept(orders).TextLabel.text);
			TestScene.Frames(1);

			// The fore battery's slot shows its hit chance in percent; its toggle switches the first fore cannon off,
			// which the ammunition label counts; the orders are accepted.
			UIInventoryGridItem fore = Array.Find(orders.Window.GetComponentsInChildren<UIInventoryGridItem>(), s => s.ShipUpgradeSlot == ShipUpgradeSlotType.CannonsFore);
			float chance = ShipDuelManager.Instance.CurrentState.Player.CalculateCannonHitModifier(fore.GetShipUpgradeSlotKey(), null);
			Assert.Equal(Mathf.Clamp(chance, 0f, 100f).ToString("#0") + "%", fore.GetComponentInChildren<UIShipFireCannonHitChanceLabel>().GetComponent<TMPro.TextMeshPro>().text);
			Click(fore.GetComponentInChildren<UIShipFireCannonToggle>().GetComponentInChildren<UIMultiSpriteImageButton>());
			TMPro.TMP_Text ammoLabel = (TMPro.TMP_Text)typeof(UIShipStatusManager).GetField("m_ammoUseLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(orders);
			Assert.EndsWith("1/" + ammo, ammoLabel.text);
			Click(Accept(orders));

			// One shot of round shot, 5 to the hull on a hit, from the other cannon; the conversation moves on.
			ShipDamageInfo shot = Assert.Single(ShipDuelManager.Instance.LastResult[(int)ShipDuelParticipant.Player].DamageInfo);
			Assert.Equal(ShipDuelDamageType.Hull, shot.DamageType);
			Assert.Equal(shot.Hit ? 5 : 0, shot.Amount);
			Assert.Equal(hull - shot.Amount, opponent.CurrentHullHealth);
			Assert.Equal(ammo - 1, ShipManager.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			Assert.False(ShipDuelManager.Instance.CurrentState.Player.IsCannonLoaded(ForeCannon1, ShipDuelManager.Instance.CurrentState.CurrentTurn));
			Assert.False(orders.IsVisible);
			Assert.EndsWith("Guns away!", conversation.SpeakerBox.Text);
			ShipDuelManager.Instance.EndDuel();
		}

		[Fact]
		public void ReportResponseOpensTheCrewPageAndAcceptMovesOnWithoutSpendingTheTurn()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(2);
			UIConversationManager conversation = Orders(report);
			ShipDuelActionResult last = ShipDuelManager.Instance.LastResult[(int)ShipDuelParticipant.Player];

			Click(conversation.PlayerBox.Responses.GetClone(1).GetComponent<UIConversationResponse>());
			UIShipStatusManager window = UIShipStatusManager.Instance;
			Assert.Equal(UIShipStatusManager.ShipStatusMode.ReportCrew, window.CurrentMode);
			Assert.True(window.IsVisible);
			Assert.Equal("Report", Accept(window).TextLabel.text);
			Click(Accept(window));

			Assert.False(window.IsVisible);
			Assert.EndsWith("All hands at their posts.", conversation.SpeakerBox.Text);
			Assert.Same(last, ShipDuelManager.Instance.LastResult[(int)ShipDuelParticipant.Player]);
			Assert.True(ShipDuelManager.IsWaitingForPlayer);

			// The status view has no accept button.
			window.ShowWindow(UIShipStatusManager.ShipStatusMode.ViewStatus);
			Assert.False(Accept(window).gameObject.activeSelf);
			ShipDuelManager.Instance.EndDuel();
		}
	}
}
