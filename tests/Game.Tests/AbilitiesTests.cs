/*
 * Tests for abilities and attacks, run against a booted scene. Small helpers fetch game data by ID
 * suffix, boot the player, spawn targets and count hits on a target's Health. Abilities are added
 * through a character's AbilityList and driven by Activate, Deactivate or TriggerFromUi. Attacks
 * come from AttackManager and run with Launch followed by HitFrame, and TestScene.Frames then lets
 * projectiles, pulses and cooldowns play out. Assertions read the readiness bits, uses left,
 * status effects, attribute values, positions, projectile lists and posted sound events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.AI;
using Game.GameData;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AbilitiesTests
	{
		/// <summary>
		/// Joins a fixed GUID prefix with the 12-character suffix and casts the result straight to
		/// T.
		/// </summary>
		static T Data<T>(string id) where T : GameDataObject
		{
			return (T)ResourceManager.GetGameDataObject(new Guid("00000000-0000-4000-8000-" + id));
		}

		/// <summary>
		/// Boots the scene and runs three frames before handing back the player.
		/// </summary>
		static GameObject Player()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(3);
			return report.Player;
		}

		static GameObject Target(Vector3 position)
		{
			GameObject target = Host.Start.SpawnCharacter("Target", Host.Start.PlayerCharacterID, false);
			target.transform.position = position;
			return target;
		}

		// Counts the hits that reach the character's health.
		static int[] Hits(GameObject character)
		{
			// A one-element array lets the lambda's count be seen by the caller, which a returned
			// int copy couldn't. The handler stays subscribed for the character's life.
			int[] hits = new int[1];
			character.GetComponent<Health>().OnAttacked += (source, args) => hits[0]++;
			return hits;
		}

		[Fact]
		public void PlayerCarriesPassiveFromDataThatTheManagerActivates()
		{
			GameObject player = Player();
			TestScene.Frames(5);
			AbilityList list = player.GetComponent<AbilityList>();
			// The player gets this passive from its data without any AddAbility. It must be a
			// plain GenericAbility, already active, with exactly one status effect it originated.
			GenericAbility strength = list.FindAbilityInstance(Data<GenericAbilityGameData>("000000000051"));
			Assert.NotNull(strength);
			Assert.Equal(typeof(GenericAbility), strength.GetType());
			Assert.True(strength.IsActive);
			Assert.Single(player.GetComponent<StatusEffectManager>().StatusEffects.Where(effect => effect.Origin == strength));
		}

		[Fact]
		public void ActiveAbilitySpendsItsUseAndTellsWhyNotReady()
		{
			GameObject player = Player();
			AbilityList list = player.GetComponent<AbilityList>();
			GenericAbilityGameData data = Data<GenericAbilityGameData>("000000007003");
			// AddAbility returns the instance that FindAbilityInstance later finds, ready with one
			// use.
			GenericAbility cry = list.AddAbility(data, AbilitySource.Native);
			Assert.Same(cry, list.FindAbilityInstance(data));
			Assert.True(cry.Ready);
			Assert.Equal(1, (int)cry.UsesLeft());

			CharacterStats stats = player.GetComponent<CharacterStats>();
			int might = stats.CalculateAttribute(AttributeType.Might);
			// Activation spends the only use at once. Five frames later Might has risen by 3.
			cry.Activate(player);
			Assert.True(cry.IsActive);
			Assert.Equal(0, (int)cry.UsesLeft());
			TestScene.Frames(5);
			Assert.Equal(might + 3, stats.CalculateAttribute(AttributeType.Might));
			cry.Deactivate(false);
			Assert.False(cry.IsActive);
			Assert.False(cry.Ready);
			// WhyNotReady is a bit set, and masking with NotReadyMask checks one reason, here that
			// the per-use limit is reached.
			Assert.NotEqual(0, cry.WhyNotReady & GenericAbility.NotReadyMask(NotReadyValue.AtMaxPer));

			// Removing the ability clears both the list entry and the instance's Owner.
			Assert.True(list.RemoveAbility(data));
			Assert.Null(list.FindAbilityInstance(data));
			Assert.Null(cry.Owner);
		}

		[Fact]
		public void ModalAbilityTogglesAndRecoversOverFrames()
		{
			GameObject player = Player();
			GenericAbility stance = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007004"), AbilitySource.Native);
			// Activating the modal ability starts a timed cooldown that ends within 70 frames.
			// Switching it off then starts a modal recovery that also ends within 70 frames.
			stance.Activate(player);
			Assert.True(stance.IsActive);
			Assert.True(stance.IsInTimedCooldown);
			TestScene.Frames(70);
			Assert.False(stance.IsInTimedCooldown);
			stance.Deactivate(false);
			Assert.False(stance.IsActive);
			Assert.False(stance.Ready);
			Assert.NotEqual(0, stance.WhyNotReady & GenericAbility.NotReadyMask(NotReadyValue.InModalRecovery));
			TestScene.Frames(70);
			Assert.True(stance.Ready);
		}

		[Fact]
		public void PerEncounterUseComesBackAfterTheRefreshTimeOutOfCombat()
		{
			GameObject player = Player();
			GenericAbility cry = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007003"), AbilitySource.Native);
			cry.Activate(player);
			cry.Deactivate(false);
			// The use is still gone after 150 frames and back after 350 in all, so the refresh
			// time falls in between.
			TestScene.Frames(150);
			Assert.False(cry.Ready);
			TestScene.Frames(200);
			Assert.True(cry.Ready);
			Assert.Equal(1, (int)cry.UsesLeft());
		}

		[Fact]
		public void PassiveTurnsOffWhenItsOwnerDies()
		{
			Player();
			GameObject target = Target(new Vector3(-10f, 0f, 0f));
			GenericAbility strength = target.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000000051"), AbilitySource.Native);
			TestScene.Frames(5);
			Assert.True(strength.IsActive);
			// Two frames after Kill, the passive is off with its Dead bit set and its status
			// effect removed.
			target.GetComponent<Health>().Kill(null, null, false);
			TestScene.Frames(2);
			Assert.False(strength.IsActive);
			Assert.NotEqual(0, strength.WhyNotReady & GenericAbility.NotReadyMask(NotReadyValue.Dead));
			Assert.Empty(target.GetComponent<StatusEffectManager>().StatusEffects.Where(effect => effect.Origin == strength));
		}

		[Fact]
		public void AnInactiveOwnerTurnsOffAndPausesItsAbilities()
		{
			Player();
			GameObject target = Target(new Vector3(-10f, 0f, 0f));
			TestScene.Frames(1);
			GenericAbility stance = target.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007004"), AbilitySource.Native);
			stance.Activate(target);
			TestScene.Frames(70);
			// Deactivating the owner switches the ability off at once, with no frame passing, and
			// leaves it in a timed cooldown. The cooldown stays put through 120 frames of
			// inactivity and runs out only after the owner is active again.
			target.SetActive(false);
			Assert.False(stance.IsActive);
			Assert.True(stance.IsInTimedCooldown);
			TestScene.Frames(120);
			Assert.True(stance.IsInTimedCooldown);
			target.SetActive(true);
			TestScene.Frames(70);
			Assert.False(stance.IsInTimedCooldown);
		}

		[Fact]
		public void ManagerAllocatesTheClassThatTheDataNames()
		{
			GameObject player = Player();
			// The ability class comes from the data, and the new instance is owned by the given
			// character. Null data gives null.
			GenericAbility ability = AbilityManager.AllocateAbility(Data<GenericAbilityGameData>("000000007021"), player);
			Assert.IsType<WeaponAttackAbility>(ability);
			Assert.Same(player, ability.Owner);
			// A special ability's class comes from its special type.
			Assert.IsType<Frenzy>(AbilityManager.AllocateAbility(Data<GenericAbilityGameData>("000000007022"), player));
			Assert.Null(AbilityManager.AllocateAbility(null, player));
		}

		[Fact]
		public void WeaponAttackHitsThroughHitFrame()
		{
			GameObject player = Player();
			GameObject target = Target(new Vector3(1f, 0f, 0f));
			TestScene.Frames(1);
			CharacterStats stats = player.GetComponent<CharacterStats>();
			GenericAbility strike = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007021"), AbilitySource.Native);
			AttackBase attack = strike.Attack;
			Assert.NotNull(attack);
			int[] hits = Hits(target);
			// The weapon's attack is defended by deflection: the lowest roll misses, the highest hits.
			stats.AttackerToHitRollOverride = 1;
			attack.Launch(target);
			attack.HitFrame();
			Assert.Equal(0, hits[0]);
			stats.AttackerToHitRollOverride = 100;
			attack.Launch(target);
			attack.HitFrame();
			Assert.Equal(1, hits[0]);
		}

		[Fact]
		public void RangedAttackProjectileFliesToTheTarget()
		{
			GameObject player = Player();
			GameObject target = Target(new Vector3(0f, 0f, 8f));
			int[] hits = Hits(target);
			TestScene.Frames(1);
			AttackBase attack = AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007010"), player);
			Assert.IsType<AttackRanged>(attack);
			attack.Launch(target);
			// HitFrame only releases the projectile. The hit lands after it crosses the 8 units,
			// within 60 frames, and the projectile then leaves ActiveProjectiles.
			attack.HitFrame();
			Assert.Single(Projectile.ActiveProjectiles);
			Assert.Equal(0, hits[0]);
			TestScene.Frames(60);
			Assert.Empty(Projectile.ActiveProjectiles);
			Assert.Equal(1, hits[0]);
		}

		[Fact]
		public void AreaAttackFindsAndHitsTheTargetsInItsRadius()
		{
			GameObject player = Player();
			GameObject near = Target(new Vector3(-20f, 0f, 0f));
			GameObject close = Target(new Vector3(-21f, 0f, 1f));
			GameObject far = Target(new Vector3(-30f, 0f, 0f));
			int[] closeHits = Hits(close);
			int[] farHits = Hits(far);
			TestScene.Frames(1);
			AttackAOE fireball = (AttackAOE)AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007011"), player);
			List<GameObject> targets = new List<GameObject>();
			// Searched around near's position, the list gets two entries. Far, 10 units off, is
			// not among them, while close is about 1.41 away.
			fireball.FindAoeTargets(targets, Vector3.forward, near.transform.position, false);
			Assert.Equal(2, targets.Count);
			Assert.DoesNotContain(far, targets);

			// Resolving at once at near's position hits close once and far not at all.
			fireball.ResolveImmediately(near.transform.position);
			Assert.Equal(1, closeHits[0]);
			Assert.Equal(0, farHits[0]);
		}

		[Fact]
		public void PulsedAreaAttackHitsOnEveryPulse()
		{
			GameObject player = Player();
			GameObject target = Target(new Vector3(0f, 0f, 6f));
			int[] hits = Hits(target);
			TestScene.Frames(1);
			AttackBase storm = AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007012"), player);
			Assert.IsType<AttackPulsedAOE>(storm);
			storm.Launch(target.transform.position);
			storm.HitFrame();
			// After 25 frames the projectile is pulsing but hasn't hit. By 95 frames it has hit at
			// least twice and is gone.
			TestScene.Frames(25);
			Assert.True(Projectile.ActiveProjectiles[0].IsPulsing);
			Assert.Equal(0, hits[0]);
			TestScene.Frames(70);
			Assert.True(hits[0] >= 2);
			Assert.Empty(Projectile.ActiveProjectiles);
		}

		[Fact]
		public void RandomAreaAttackHitsOneTargetAPulse()
		{
			GameObject player = Player();
			GameObject a = Target(new Vector3(0f, 0f, 6f));
			GameObject b = Target(new Vector3(1f, 0f, 6f));
			int[] aHits = Hits(a);
			int[] bHits = Hits(b);
			TestScene.Frames(1);
			AttackRandomAOE meteors = (AttackRandomAOE)AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007013"), player);
			Assert.IsType<AttackRanged>(meteors.RandomAttack);
			meteors.Launch(a.transform.position);
			meteors.HitFrame();
			TestScene.Frames(60);
			// The two targets stand one unit apart, and within 60 frames exactly one hit lands on
			// one of them.
			Assert.Equal(1, aHits[0] + bHits[0]);
			TestScene.Frames(30);
			Assert.Empty(Projectile.ActiveProjectiles);
		}

		[Fact]
		public void TeleportsMoveTheCaster()
		{
			GameObject player = Player();
			AttackBase blink = AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007014"), player);
			Assert.IsType<TeleportAttack>(blink);
			Vector3 destination = new Vector3(-5f, 0f, 3f);
			// The teleport moves the caster on HitFrame, with no frames needed, to within 1 unit
			// of the goal.
			blink.Launch(destination);
			blink.HitFrame();
			Assert.True(Vector3.Distance(player.transform.position, destination) < 1f);

			GameObject inPath = Target(new Vector3(-5f, 0f, 6f));
			TestScene.Frames(1);
			AttackBase step = AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007015"), player);
			Assert.IsType<BeamTeleportAttack>(step);
			int[] hits = Hits(inPath);
			// From near (-5,0,3) to (-5,0,9) the beam passes inPath at z=6. It hits that target
			// once and leaves the caster beyond z=8.
			step.Launch(new Vector3(-5f, 0f, 9f));
			step.HitFrame();
			Assert.True(player.transform.position.z > 8f);
			Assert.Equal(1, hits[0]);
		}

		[Fact]
		public void SavedAbilityAndAttackComeBackWithTheirState()
		{
			GameObject player = Player();
			GenericAbilityGameData data = Data<GenericAbilityGameData>("000000007003");
			GenericAbility cry = player.GetComponent<AbilityList>().AddAbility(data, AbilitySource.Native);
			cry.Activate(player);
			AttackBase step = AttackManager.AllocateAttack(Data<AttackBaseGameData>("000000007015"), player);
			step.Empowered = true;
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
			// Both objects go into one stream in turn and are read back in the same order. The
			// final check that the whole stream was read shows each Load consumes exactly what its
			// Save wrote.
			cry.Save(writer);
			step.Save(writer);
			stream.Position = 0;
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

			GenericAbility restored = new GenericAbility();
			restored.Load(reader, cry.GetSaveVersion());
			Assert.Same(data, restored.GenericAbilityData);
			// Owner is set only after loading. The loaded ability is still active with no uses
			// left.
			restored.Owner = player;
			Assert.True(restored.IsActive);
			Assert.Equal(0, (int)restored.UsesLeft());
			BeamTeleportAttack restoredStep = new BeamTeleportAttack();
			restoredStep.Load(reader, step.GetSaveVersion());
			Assert.Same(step.AttackData, restoredStep.AttackData);
			Assert.True(restoredStep.Empowered);
			Assert.Equal(stream.Length, stream.Position);
		}

		[Fact]
		public void AbilityTextComesFromTheStringTable()
		{
			GameObject player = Player();
			GenericAbilityGameData data = Data<GenericAbilityGameData>("000000007003");
			// Name and description come from the string table, for both the data and the instance.
			Assert.Equal("Battle Cry", AbilityTextUtils.GetName(data));
			Assert.StartsWith("A shout", AbilityTextUtils.GetDescription(data));
			GenericAbility cry = player.GetComponent<AbilityList>().AddAbility(data, AbilitySource.Native);
			Assert.Equal("Battle Cry", cry.GetName(Gender.Male));
			Assert.Contains("A shout that raises", cry.GetTooltipContent(player, false));
			// An ability with an attack lists the attack's damage and its type.
			GenericAbility bolt = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007020"), AbilitySource.Native);
			// For an ability with an attack, the tooltip carries the damage icon name as well as
			// the description.
			string tooltip = bolt.GetTooltipContent(player, false);
			Assert.Contains("icon_damage_burn", tooltip);
			Assert.Contains("A bolt of fire", tooltip);
		}

		[Fact]
		public void BarCastGoesThroughTheCastStateWithItsSoundsAndASpentAbilityIsRefused()
		{
			GameObject player = Player();
			AIController ai = player.GetComponent<AIController>();
			GenericAbility shout = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000012007"), AbilitySource.Native);
			// Only sound events posted after this count are checked, filtered to the shout's
			// events, in the order they were posted.
			int posted = AkSoundEngine.PostedEvents.Count;
			// Triggering from the bar puts the controller into Cast with this ability at once,
			// before any frame. Five frames later the use is spent, the cast is over, and a second
			// trigger doesn't start a new cast.
			shout.TriggerFromUi(false);
			Assert.Equal(AIBehaviorType.Cast, ai.GetCurrentBehaviorType());
			Assert.Same(shout, ai.GetCurrentAbility());
			TestScene.Frames(5);
			Assert.Equal(new[] { "Play_Shout_Begin", "Play_Shout_Casting_Loop", "Play_Shout_Activate", "Play_Shout_Target" },
				AkSoundEngine.PostedEvents.Skip(posted).Select(e => e.EventName).Where(name => name.StartsWith("Play_Shout")).ToArray());
			Assert.Equal(0, (int)shout.UsesLeft());
			Assert.NotEqual(AIBehaviorType.Cast, ai.GetCurrentBehaviorType());
			shout.TriggerFromUi(false);
			Assert.NotEqual(AIBehaviorType.Cast, ai.GetCurrentBehaviorType());

			// A spent per-encounter ability gives no bonus from the bar.
			CharacterStats stats = player.GetComponent<CharacterStats>();
			GenericAbility cry = player.GetComponent<AbilityList>().AddAbility(Data<GenericAbilityGameData>("000000007003"), AbilitySource.Native);
			// The battle cry is spent by an activation and deactivation. The bar trigger then
			// neither activates it nor changes Might.
			cry.Activate(player);
			cry.Deactivate(false);
			TestScene.Frames(2);
			int might = stats.CalculateAttribute(AttributeType.Might);
			cry.TriggerFromUi(false);
			TestScene.Frames(5);
			Assert.False(cry.IsActive);
			Assert.Equal(might, stats.CalculateAttribute(AttributeType.Might));
		}
	}
}
