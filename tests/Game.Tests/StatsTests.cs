/*
 * Exercises character statistics, status effects, damage and attacks on the booted player
 * character and on characters spawned beside it. Most tests get the player through Player(), which
 * boots the test scene and waits three frames. They then read or change its CharacterStats,
 * StatusEffectManager, Health and Equipment components. Data<T> loads game data by a number that
 * becomes the last group of a GUID, and Mutable builds a bare character object for the save and
 * load test. Tests often advance a frame after adding an effect or spawning a character, so the
 * change takes hold before it is measured.
 */
using System;
using System.IO;
using Game.GameData;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StatsTests
	{
		static T Data<T>(int n) where T : GameDataObject
		{
			// n is written as twelve zero-padded digits, so 6002 yields a GUID ending in
			// -000000006002; the direct cast fails if the object loaded is of another type.
			return (T)ResourceManager.GetGameDataObject(new Guid("00000000-0000-4000-8000-" + n.ToString("D12")));
		}

		static CharacterStats Player()
		{
			Host.Start.Report report = TestScene.Boot();
			// The player's passive ability takes hold on the third frame.
			TestScene.Frames(3);
			return report.Player.GetComponent<CharacterStats>();
		}

		static StatusEffectManager Effects(CharacterStats stats)
		{
			return stats.GetComponent<StatusEffectManager>();
		}

		[Fact]
		public void DerivedStatsComeWithBreakdowns()
		{
			CharacterStats stats = Player();
			StatBreakdown might = new StatBreakdown();
			// Might is the base 12, plus the race bonus of 1, plus whatever status effects add;
			// the breakdown passed in is filled with those parts as the value is worked out.
			Assert.Equal(12 + 1 + (int)Effects(stats).CalculateValueForStat(StatusEffectType.Might), stats.CalculateAttribute(AttributeType.Might, might));
			Assert.Equal(12f, might.BaseValue);
			Assert.Equal(1, stats.GetAttributeRaceBonus(AttributeType.Might));
			StatBreakdown health = new StatBreakdown();
			float maxHealth = stats.GetMaxHealth(health);
			Assert.Equal(40f, health.BaseValue);
			// The breakdown must reproduce the figure GetMaxHealth returned, to three decimal
			// places.
			Assert.Equal(maxHealth, health.CalculateMinValue(), 3);
			StatBreakdown deflection = new StatBreakdown();
			int deflect = stats.CalculateDefense(DefenseType.Deflect, null, null, false, false, deflection);
			// Only a floor of 25 is checked, not an exact value; a non-empty breakdown shows the
			// call recorded its parts.
			Assert.True(deflect >= 25);
			Assert.False(deflection.IsEmpty);
			// The Health component's maximum must agree with the stats' own calculation.
			Assert.Equal(stats.GetComponent<Health>().MaxHealth, stats.GetMaxHealth(), 3);
		}

		[Fact]
		public void StackingEffectsAddAndClear()
		{
			CharacterStats stats = Player();
			StatusEffectManager manager = Effects(stats);
			int start = stats.CalculateAttribute(AttributeType.Might);
			// The expected values work out to each 6002 adding 3 Might and 6003 taking away 2: two
			// of the first and one of the second give 3 + 3 - 2 = +4.
			manager.AddNewEffect(Data<StatusEffectGameData>(6002), null);
			manager.AddNewEffect(Data<StatusEffectGameData>(6002), null);
			manager.AddNewEffect(Data<StatusEffectGameData>(6003), null);
			TestScene.Frames(1);
			Assert.Equal(start + 4, stats.CalculateAttribute(AttributeType.Might));
			// Clearing by game data removes both copies of 6002 at once and returns true, leaving
			// only the -2 of 6003.
			Assert.True(manager.ClearStatusEffectsByGameData(Data<StatusEffectGameData>(6002)));
			Assert.Equal(start - 2, stats.CalculateAttribute(AttributeType.Might));
			Assert.True(manager.ClearStatusEffectsByGameData(Data<StatusEffectGameData>(6003)));
			Assert.Equal(start, stats.CalculateAttribute(AttributeType.Might));
		}

		[Fact]
		public void NonStackingEffectsKeepBestBonusAndWorstPenalty()
		{
			CharacterStats stats = Player();
			StatusEffectManager manager = Effects(stats);
			float start = manager.CalculateValueForStat(StatusEffectType.Might);
			// All three effects are added with this ability as their source; the expected total
			// shows that stacking rules then apply among them.
			GenericAbility ability = stats.AddAbility(Data<GenericAbilityGameData>(6011), AbilitySource.Progression);
			manager.AddNewEffect(Data<StatusEffectGameData>(6002), ability);
			manager.AddNewEffect(Data<StatusEffectGameData>(6004), ability);
			manager.AddNewEffect(Data<StatusEffectGameData>(6003), ability);
			StatBreakdown breakdown = new StatBreakdown();
			// With 6002 at +3, 6004 at +1 and 6003 at -2, only the best bonus and the worst
			// penalty count: 3 - 2 gives +1 over the start. The dropped +1 must show in the
			// breakdown as suppressed.
			Assert.Equal(start + 1f, manager.CalculateValueForStat(StatusEffectType.Might, breakdown));
			Assert.True(breakdown.HasEffectWithState(StatBreakdown.BonusState.SuppressedByStackingRules));
		}

		[Fact]
		public void TimedEffectExpires()
		{
			CharacterStats stats = Player();
			StatusEffectManager manager = Effects(stats);
			int start = stats.CalculateAttribute(AttributeType.Might);
			// Added with no source ability; while it runs, the effect gives +1 Might.
			manager.AddNewEffect(Data<StatusEffectGameData>(6004), null);
			// After 60 frames the effect still holds; after 180 frames in all it has expired and
			// been removed.
			TestScene.Frames(60);
			Assert.Equal(start + 1, stats.CalculateAttribute(AttributeType.Might));
			TestScene.Frames(120);
			Assert.Equal(start, stats.CalculateAttribute(AttributeType.Might));
			Assert.False(manager.HasStatusEffect(Data<StatusEffectGameData>(6004)));
		}

		[Fact]
		public void IntervalEffectTicksOnHealth()
		{
			CharacterStats stats = Player();
			Health health = stats.GetComponent<Health>();
			float start = health.CurrentHealth;
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6005), null);
			// In 250 frames the effect must both lower current health and run out, so no
			// Health-type effect is left.
			TestScene.Frames(250);
			Assert.True(health.CurrentHealth < start);
			Assert.False(Effects(stats).HasStatusEffectByType(StatusEffectType.Health));
		}

		[Fact]
		public void ArmorReducesDamageTakenAndRaisesEvents()
		{
			CharacterStats stats = Player();
			Health health = stats.GetComponent<Health>();
			int damaged = 0;
			// Counts OnDamaged events; both DoDamage calls below must raise it.
			health.OnDamaged += (sender, args) => damaged++;
			DamageInfo plain = new DamageInfo(stats.gameObject, 10f, null);
			plain.DamageType = DamageType.Slash;
			// The same 10 slash damage is dealt before and after the armor effect, so the two
			// returned amounts compare directly; the frame in between lets the effect take hold.
			float plainTaken = health.DoDamage(plain);
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6007), null);
			TestScene.Frames(1);
			DamageInfo armored = new DamageInfo(stats.gameObject, 10f, null);
			armored.DamageType = DamageType.Slash;
			float armoredTaken = health.DoDamage(armored);
			Assert.True(armoredTaken < plainTaken);
			Assert.Equal(2, damaged);
		}

		[Fact]
		public void LethalDamageKnocksOutPartyMemberButKillsOthers()
		{
			CharacterStats stats = Player();
			GameObject other = Host.Start.SpawnCharacter("Other", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			Health playerHealth = stats.GetComponent<Health>();
			Health otherHealth = other.GetComponent<Health>();
			// The same 1000 damage must leave the booted player unconscious but not dead, while
			// the spawned character built from the same data dies.
			playerHealth.DoDamage(new DamageInfo(stats.gameObject, 1000f, null));
			otherHealth.DoDamage(new DamageInfo(other, 1000f, null));
			Assert.True(playerHealth.IsUnconsciousButNotDead);
			Assert.True(otherHealth.IsDead);
		}

		[Fact]
		public void DamagedEventAppliesEffect()
		{
			CharacterStats stats = Player();
			int start = stats.CalculateAttribute(AttributeType.Might);
			// Once the effect has had a frame to settle, a 5 crush hit triggers it; the next frame
			// lets what it applies count, for +3 Might.
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6006), null);
			TestScene.Frames(1);
			DamageInfo damage = new DamageInfo(stats.gameObject, 5f, null);
			damage.DamageType = DamageType.Crush;
			stats.GetComponent<Health>().DoDamage(damage);
			TestScene.Frames(1);
			Assert.Equal(start + 3, stats.CalculateAttribute(AttributeType.Might));
		}

		[Fact]
		public void DamageShieldAbsorbsUntilSpent()
		{
			CharacterStats stats = Player();
			Health health = stats.GetComponent<Health>();
			StatusEffectManager manager = Effects(stats);
			manager.AddNewEffect(Data<StatusEffectGameData>(6012), null);
			DamageInfo first = new DamageInfo(stats.gameObject, 5f, null);
			first.DamageType = DamageType.Pierce;
			// The first 5 pierce damage is wholly absorbed: DoDamage returns 0 and the damage info
			// is marked absorbed. The second gets through, and by then the shield effect is gone.
			Assert.Equal(0f, health.DoDamage(first));
			Assert.True(first.AttackAbsorbed);
			DamageInfo second = new DamageInfo(stats.gameObject, 5f, null);
			second.DamageType = DamageType.Pierce;
			Assert.True(health.DoDamage(second) > 0f);
			Assert.False(manager.HasStatusEffect(Data<StatusEffectGameData>(6012)));
		}

		[Fact]
		public void RetaliationStrikesBackAtAttacker()
		{
			CharacterStats stats = Player();
			GenericAbility ability = stats.AddAbility(Data<GenericAbilityGameData>(6011), AbilitySource.Progression);
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6013), ability);
			GameObject enemy = Host.Start.SpawnCharacter("Enemy", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
			Health enemyHealth = enemy.GetComponent<Health>();
			// Roll overrides of 1000 on both sides force hits, so the enemy's blow and the strike
			// back at it both connect.
			stats.AttackerToHitRollOverride = 1000;
			enemyStats.AttackerToHitRollOverride = 1000;
			DamageInfo hit = enemy.GetComponent<Equipment>().PrimaryAttack.HitTarget(stats.gameObject);
			Assert.True(hit.FinalAdjustedDamage > 0f);
			Assert.True(enemyHealth.CurrentHealth < enemyHealth.MaxHealth);
		}

		[Fact]
		public void ReflectTurnsAttackBack()
		{
			CharacterStats stats = Player();
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6015), null);
			GameObject enemy = Host.Start.SpawnCharacter("Enemy", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			Health enemyHealth = enemy.GetComponent<Health>();
			// The attack is built for the enemy from attack data 7010, not taken from its
			// equipment. It must come back as a reflected miss, leaving the player at full health
			// and the enemy hurt.
			DamageInfo hit = AttackManager.AllocateAttack(Data<AttackBaseGameData>(7010), enemy).HitTarget(stats.gameObject);
			Assert.True(hit.IsMiss && hit.IsReflected);
			Assert.Equal(stats.GetComponent<Health>().MaxHealth, stats.GetComponent<Health>().CurrentHealth);
			Assert.True(enemyHealth.CurrentHealth < enemyHealth.MaxHealth);
		}

		[Fact]
		public void HitProcAppliesEffectToEnemy()
		{
			CharacterStats stats = Player();
			GenericAbility ability = stats.AddAbility(Data<GenericAbilityGameData>(6011), AbilitySource.Progression);
			Effects(stats).AddNewEffect(Data<StatusEffectGameData>(6014), ability);
			GameObject enemy = Host.Start.SpawnCharacter("Enemy", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			StatusEffectManager enemyEffects = enemy.GetComponent<StatusEffectManager>();
			// A roll of -1000 forces a miss, which must not apply 6003; the roll of 1000 below
			// forces a hit, which must apply it.
			stats.AttackerToHitRollOverride = -1000;
			Assert.Equal(HitType.Miss, stats.GetComponent<Equipment>().PrimaryAttack.HitTarget(enemy).HitType);
			Assert.False(enemyEffects.HasStatusEffect(Data<StatusEffectGameData>(6003)));
			stats.AttackerToHitRollOverride = 1000;
			stats.GetComponent<Equipment>().PrimaryAttack.HitTarget(enemy);
			Assert.True(enemyEffects.HasStatusEffect(Data<StatusEffectGameData>(6003)));
		}

		[Fact]
		public void ExperienceAndLevelUp()
		{
			CharacterStats stats = Player();
			Assert.Equal(1, stats.Level);
			stats.AddExperience(100000);
			// GetLevelBasedOnExperience reports the level the experience allows, while Level is
			// set by LevelUpToLevel, which puts all three levels into Fighter here.
			Assert.True(stats.GetLevelBasedOnExperience() > 1);
			stats.LevelUpToLevel(3);
			Assert.Equal(3, stats.Level);
			Assert.Equal(3, stats.GetClassLevel(CharacterClass.Fighter));
			// A new character gets the abilities its progression table unlocks at its class level.
			GameObject recruit = Host.Start.SpawnCharacter("Recruit", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			Assert.True(recruit.GetComponent<CharacterStats>().HasAbility(Data<GenericAbilityGameData>(51)));
		}

		[Fact]
		public void StatsAndEffectsSaveAndLoad()
		{
			CharacterStats stats = Player();
			StatusEffectManager manager = Effects(stats);
			manager.AddNewEffect(Data<StatusEffectGameData>(6002), null);
			stats.LevelUpToLevel(2);
			MemoryStream statsData = new MemoryStream();
			// Stats and effects go to separate streams; each is rewound to 0 before loading,
			// because writing leaves the position at the end.
			stats.Save(new BinaryWriter(statsData));
			MemoryStream effectData = new MemoryStream();
			manager.Save(new BinaryWriter(effectData));

			GameObject copy = Host.Start.SpawnCharacter("Copy", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			CharacterStats copyStats = copy.GetComponent<CharacterStats>();
			statsData.Position = 0;
			// The copy loads with the version the saving object reports; PostLoad and a frame
			// follow the effect load before the copy's Might is compared.
			copyStats.Load(new BinaryReader(statsData), stats.GetSaveVersion());
			effectData.Position = 0;
			copy.GetComponent<StatusEffectManager>().Load(new BinaryReader(effectData), manager.GetSaveVersion());
			copy.GetComponent<StatusEffectManager>().PostLoad();
			TestScene.Frames(1);
			Assert.Equal(2, copyStats.Level);
			Assert.Equal(stats.CalculateAttribute(AttributeType.Might), copyStats.CalculateAttribute(AttributeType.Might));

			// A version 1 save of plain stats holds per-class point entries (class, points) and power
			// pools between the talents and the empower value (its version and value, the last 8 bytes).
			CharacterStats wolf = Host.Start.SpawnCharacter("Wolf", new Guid("00000000-0000-4000-8000-000000014501"), false).GetComponent<CharacterStats>();
			TestScene.Frames(1);
			wolf.LevelUpToLevel(2);
			MemoryStream wolfData = new MemoryStream();
			wolf.Save(new BinaryWriter(wolfData));
			byte[] saved = wolfData.ToArray();
			MemoryStream version1 = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(version1);
			// The saved bytes are copied up to their last 8, then the version 1 fields are
			// inserted: one class entry, Fighter with 3 points, then 0 for the power pools. The
			// last 8 bytes are appended unchanged.
			writer.Write(saved, 0, saved.Length - 8);
			writer.Write(1);
			writer.Write((int)CharacterClass.Fighter);
			writer.Write(3);
			writer.Write(0);
			writer.Write(saved, saved.Length - 8, 8);
			version1.Position = 0;
			wolf.Load(new BinaryReader(version1), 1);
			Assert.Equal(2, wolf.Level);
			// The position reaching the stream's length shows Load read every byte written.
			Assert.Equal(version1.Length, version1.Position);
		}

		[Fact]
		public void AttackRollsHitTypeAndDamagesTarget()
		{
			CharacterStats stats = Player();
			GameObject target = Host.Start.SpawnCharacter("Target", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(1);
			CharacterStats targetStats = target.GetComponent<CharacterStats>();
			Health health = target.GetComponent<Health>();
			int attacked = 0;
			health.OnAttacked += (sender, args) => attacked++;
			AttackBase attack = stats.GetComponent<Equipment>().PrimaryAttack;
			// margin is accuracy minus deflection, and each override is a target minus margin, so
			// override plus margin lands on 10, 40, 80 and 120 in turn. For example, accuracy 30
			// and deflection 25 give a margin of 5 and a first override of 5. Those four totals
			// must give a miss, a graze, a hit and a crit.
			int margin = stats.CalculateAccuracy(attack, target) - targetStats.CalculateDefense(DefenseType.Deflect, attack, stats.gameObject, false, false);
			stats.AttackerToHitRollOverride = 10 - margin;
			Assert.Equal(HitType.Miss, attack.HitTarget(target).HitType);
			// The miss must leave the target at full health.
			Assert.Equal(health.MaxHealth, health.CurrentHealth);
			stats.AttackerToHitRollOverride = 40 - margin;
			Assert.Equal(HitType.Graze, attack.HitTarget(target).HitType);
			stats.AttackerToHitRollOverride = 80 - margin;
			Assert.Equal(HitType.Hit, attack.HitTarget(target).HitType);
			stats.AttackerToHitRollOverride = 120 - margin;
			DamageInfo crit = attack.HitTarget(target);
			Assert.Equal(HitType.Crit, crit.HitType);
			Assert.True(health.CurrentHealth < health.MaxHealth);
			Assert.Equal(3, attacked);
		}

		[Fact]
		public void DefenderEffectsTurnIncomingHits()
		{
			CharacterStats stats = Player();
			StatusEffectManager manager = Effects(stats);
			manager.AddNewEffect(Data<StatusEffectGameData>(6009), null);
			DamageInfo hit = new DamageInfo(stats.gameObject, 10f, null);
			hit.HitType = HitType.Hit;
			// With 6009 active, the incoming hit must record EnemyHitToGrazeChance as the
			// defender's stat change. With 6008 added as well, an incoming crit must become a
			// resisted miss.
			stats.AdjustHitTypeOfIncomingAttack(hit);
			Assert.Equal(StatusEffectType.EnemyHitToGrazeChance, hit.DefenderStatModHitChange);
			manager.AddNewEffect(Data<StatusEffectGameData>(6008), null);
			DamageInfo resisted = new DamageInfo(stats.gameObject, 10f, null);
			resisted.HitType = HitType.Crit;
			stats.AdjustHitTypeOfIncomingAttack(resisted);
			Assert.True(resisted.IsMiss);
			Assert.True(resisted.IsResisted);
		}

		[Fact]
		public void MutableCharacterSettersSaveAndLoad()
		{
			TestScene.Boot();
			CharacterStatsMutable stats = Mutable("Created");
			stats.SetName("Edith");
			stats.SetGender(Gender.Female);
			stats.SetAttributeValue(AttributeType.Might, 16);
			Assert.Equal("Edith", stats.GetName(Gender.Female));
			Assert.Equal(16, stats.GetBaseAttribute(AttributeType.Might));
			MemoryStream data = new MemoryStream();
			stats.Save(new BinaryWriter(data));
			CharacterStatsMutable copy = Mutable("Copy");
			data.Position = 0;
			copy.Load(new BinaryReader(data), stats.GetSaveVersion());
			Assert.Equal(Gender.Female, copy.Gender);
			Assert.Equal(16, copy.BaseMight);
			Assert.Equal("Edith", copy.GetName(Gender.Female));
			data.Position = 0;
			// Reading the same bytes as version 9 must throw.
			Assert.ThrowsAny<Exception>(() => copy.Load(new BinaryReader(data), 9));
		}

		[Fact]
		public void ShippedCharactersRecoverInFiniteTime()
		{
			CharacterStats stats = Player();
			AttackBase attack = stats.GetComponent<Equipment>().PrimaryAttack;
			// The shipped attacks name no recovery of their own; one second of it is scaled by the character's record.
			float recovery = (float)stats.AdjustRecoveryTime(new AdjustedValue(1f), attack, attack.AttackData, true);
			Assert.True(recovery > 0f && !float.IsInfinity(recovery) && !float.IsNaN(recovery), "recovery " + recovery);
		}

		[Fact]
		public void LeatherArmorCountsAgainstEachDamageType()
		{
			CharacterStats stats = Player();
			EquippableGameData leather = Data<EquippableGameData>(12008);
			DamageType[] types = { DamageType.Slash, DamageType.Pierce, DamageType.Crush };
			float[] before = Array.ConvertAll(types, type => stats.CalculateArmorRating(type));
			stats.GetComponent<Equipment>().Equip(ItemManager.AllocateEquippable(leather, false));
			for (int i = 0; i < types.Length; i++)
			{
				// Equipping leather must add exactly 4 to the armor rating for slash, pierce and
				// crush alike, to three decimal places.
				Assert.Equal(before[i] + 4f, stats.CalculateArmorRating(types[i]), 3);
			}
		}

		[Fact]
		public void ShippedWolfSpawnsWithItsGender()
		{
			Player();
			// The engine host's exception count is taken before the spawn, so any exception during
			// the spawn or the two frames after fails the test.
			int exceptions = EngineHost.ExceptionCount;
			GameObject wolf = Host.Start.SpawnCharacter("Wolf", new Guid("00000000-0000-4000-8000-000000014501"), false);
			TestScene.Frames(2);
			Assert.Equal(exceptions, EngineHost.ExceptionCount);
			CharacterStats stats = wolf.GetComponent<CharacterStats>();
			Assert.Equal(Gender.Neuter, stats.Gender);
			Assert.Equal("Wolf", stats.GetName(Gender.Neuter));
			Assert.True(stats.HasAbility(Data<GenericAbilityGameData>(51)));
		}

		[Fact]
		public void PlayersPassiveMightBonusCountsOnceItTakesHold()
		{
			CharacterStats stats = Player();
			// The player's effect from data 50 must be applied, after which Might is 12 base + 1
			// race bonus + 2 = 15.
			StatusEffectInstance bonus = Effects(stats).FindFirstStatusEffect(effect => effect.GameData == Data<StatusEffectGameData>(50));
			Assert.True(bonus.IsApplied);
			Assert.Equal(12 + 1 + 2, stats.CalculateAttribute(AttributeType.Might));
		}

		static CharacterStatsMutable Mutable(string name)
		{
			GameObject go = new GameObject(name);
			// The object stays inactive while components are added. Unity holds back Awake until
			// activation, so CharacterStatsData is set before the components start, and the frame
			// after activation lets them finish.
			go.SetActive(false);
			CharacterStatsMutable stats = go.AddComponent<CharacterStatsMutable>();
			stats.CharacterStatsData = new CharacterStatsGameDataReference();
			// Points at the player character's data, so every object built here starts from the
			// same record.
			stats.CharacterStatsData.ID = Host.Start.PlayerCharacterID;
			go.AddComponent<Health>();
			go.AddComponent<StatusEffectManager>();
			go.SetActive(true);
			TestScene.Frames(1);
			return stats;
		}
	}
}
