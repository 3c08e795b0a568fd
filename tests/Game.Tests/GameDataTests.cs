/*
 * Checks the loaded game data against the shipped bundles: lookups by ID and by type, settings
 * Instance holders, typed references, instantiation into root containers, parsed values, and the
 * rules and text that records give their callers (damage rolls, range, status effect stacking,
 * cyclopedia and bestiary, palettes, packages, stat blocks, legacy import, names, ship duel
 * scoring). Every test starts from TestScene.Boot, and some run frames first before reading what
 * managers have built. Records are named by GUIDs built with the ID helper, so a test only gives
 * the short tail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.GameData;
using Newtonsoft.Json.Linq;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameDataTests
	{
		/// <summary>
		/// Pads the tail with zeros to twelve digits and appends it to a fixed prefix: ID("90")
		/// gives 00000000-0000-4000-8000-000000000090. PadLeft never shortens, so a tail longer
		/// than twelve characters makes the Guid constructor throw a FormatException.
		/// </summary>
		static Guid ID(string tail) { return new Guid("00000000-0000-4000-8000-" + tail.PadLeft(12, '0')); }

		[Fact]
		public void BundlesLoadWithRecordsFoundByIDAndTypeAndReferencesResolved()
		{
			TestScene.Boot();
			CharacterStatsGameData player = ResourceManager.GetGameDataObject<CharacterStatsGameData>(ID("90"));
			Assert.Equal("Player", player.DebugName);
			// Race resolves to the same loaded instance as the record fetched by its ID, not to a
			// copy.
			Assert.Same(ResourceManager.GetGameDataObject(ID("30")), player.Race);
			// A typed lookup of an ID whose record is of another type gives null rather than a
			// cast error.
			Assert.Null(ResourceManager.GetGameDataObject<RaceGameData>(ID("90")));
			List<AttributeGameData> attributes = new List<AttributeGameData>();
			// Fills the given list with every loaded record of its element type; six attributes
			// are expected.
			ResourceManager.GetGameDataObjects(attributes);
			Assert.Equal(6, attributes.Count);

			// Settings records are reached through their Instance holders.
			Assert.Same(ResourceManager.GetGameDataObject(ID("1")), GlobalGameSettingsGameData.Instance);
			Assert.Same(ResourceManager.GetGameDataObject(ID("2")), GlobalReferencesGameData.Instance);
			Assert.NotNull(StatusEffectManagerGameData.Instance);
			Assert.NotNull(NPCAppearanceOptionsGameData.Instance);

			// A typed reference to a record that is not loaded resolves to the empty record, and its ID is cleared.
			CharacterStatsGameDataReference dangling = new CharacterStatsGameDataReference();
			// The lookup happens when Data is read, and a miss gives the shared Empty record
			// instead of null.
			dangling.ID = ID("5997");
			Assert.Same(CharacterStatsGameData.Empty, dangling.Data);
			Assert.Equal(Guid.Empty, dangling.ID);
		}

		[Fact]
		public void InstantiatedObjectsGoUnderTheContainerTheirCallerNames()
		{
			TestScene.Boot();
			GameObject prefab = new GameObject("Prefab");
			prefab.transform.position = new Vector3(1f, 2f, 3f);
			// With no container named, the copy goes under the LocalScene root and keeps the
			// prefab's position.
			GameObject copy = ResourceManager.InstantiateObject<GameObject>(prefab);
			Assert.Same(RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene), RootObjectContainer.GetParentRootObjectContainer(copy));
			Assert.Equal(prefab.transform.position, copy.transform.position);
			GameObject ui = ResourceManager.InstantiateObject<GameObject>(prefab, RootObjectContainer.ContainerType.UI);
			Assert.Equal(RootObjectContainer.ContainerType.UI, RootObjectContainer.GetParentRootObjectContainer(ui).Type);
			// CreateEmptyGameObject uses the same LocalScene default.
			Assert.Equal(RootObjectContainer.ContainerType.LocalScene, RootObjectContainer.GetParentRootObjectContainer(ResourceManager.CreateEmptyGameObject()).Type);
		}

		[Fact]
		public void EveryShippedKindParsesIntoItsTypeWithItsComponents()
		{
			TestScene.Boot();
			HashSet<string> kinds = new HashSet<string>();
			// Walks each bundle file of the exported design data and compares its raw JSON with
			// what ResourceManager loaded from it.
			foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "exported", "design", "gamedata"), "*.gamedatabundle"))
			{
				foreach (JObject record in (JArray)JObject.Parse(File.ReadAllText(file))["GameDataObjects"])
				{
					string kind = (string)record["$type"];
					// Only the first record of each $type is checked; HashSet.Add returns false
					// for a kind already seen.
					if (!kinds.Add(kind))
					{
						continue;
					}
					GameDataObject loaded = ResourceManager.GetGameDataObject(Guid.Parse((string)record["ID"]));
					// The message names the kind and ID, so a failure points at its record.
					Assert.True(loaded != null, kind + " " + record["ID"]);
					Assert.Equal(kind, loaded.GetType().FullName);
					foreach (JObject component in (JArray)record["Components"])
					{
						// Component type names are resolved in the assembly that defines the
						// loaded record's type.
						Type type = loaded.GetType().Assembly.GetType((string)component["$type"]);
						Assert.True(loaded.GetComponent(type) != null, kind + " lacks " + type);
					}
				}
			}
			// Without this, a folder with no bundles would pass the loop with nothing checked;
			// more than 20 distinct kinds must have been seen.
			Assert.True(kinds.Count > 20);

			// Typed values come through: numbers, enums, nested structures and ID lists.
			AttackBaseGameData sword = ResourceManager.GetGameDataObject<AttackBaseGameData>(ID("53"));
			Assert.Equal(2f, sword.AttackDistance);
			Assert.Equal(DamageType.Slash, sword.DamageData.DamageType);
			Assert.Equal(16f, sword.DamageData.Maximum);
			GenericAbilityGameData strength = ResourceManager.GetGameDataObject<GenericAbilityGameData>(ID("51"));
			// Single also asserts that the list holds exactly one effect.
			Assert.Same(ResourceManager.GetGameDataObject(ID("50")), strength.StatusEffects.Single());
			StatusEffectGameData might = strength.StatusEffects[0];
			Assert.Equal(StatusEffectType.Might, might.StatusEffectType);
			Assert.Equal(StatusEffectApplyBehavior.DontApplyIfAlreadyApplied, might.ApplicationBehavior);
		}

		[Fact]
		public void AttackAndStatusEffectRulesAnswerTheirCallers()
		{
			TestScene.Boot();
			AttackBaseGameData sword = ResourceManager.GetGameDataObject<AttackBaseGameData>(ID("53"));
			// Starting at the extremes lets the first roll set both bounds.
			float low = float.MaxValue, high = float.MinValue;
			for (int i = 0; i < 200; i++)
			{
				// Rolls with null arguments, so only the record's own damage data counts. Over 200
				// rolls the lowest must land in 10 to 11 and the highest in 15 to 16, next to the
				// Maximum of 16 read in the previous test.
				float roll = sword.DamageData.RollDamage(null, null);
				low = Mathf.Min(low, roll);
				high = Mathf.Max(high, roll);
				// With the extra argument 0.5 each roll stays within 13 to 16, the top of the full
				// span.
				Assert.InRange(sword.DamageData.RollDamage(null, null, 0.5f), 13f, 16f);
			}
			Assert.InRange(low, 10f, 11f);
			Assert.InRange(high, 15f, 16f);

			// Range runs on the ground plane: height does not count.
			GameObject attacker = new GameObject("Attacker");
			GameObject target = new GameObject("Target");
			// The attacker stays at the origin, so the target is 1.9 away on the ground but about
			// 5.35 in space; against AttackDistance 2 only the ground distance puts it in range,
			// and a point at 2.1 on x is out.
			target.transform.position = new Vector3(1.9f, 5f, 0f);
			Assert.True(sword.IsInRange(attacker, target, null));
			Assert.False(sword.IsInRange(attacker, new Vector3(2.1f, 0f, 0f), null));
			// A null attacker is simply out of range.
			Assert.False(sword.IsInRange(null, target, null));

			StatusEffectGameData might = ResourceManager.GetGameDataObject<StatusEffectGameData>(ID("50"));
			string reason = null;
			// With no target CanApply refuses and writes its reason through the ref parameter.
			Assert.False(might.CanApply(null, null, null, false, ref reason));
			Assert.NotNull(reason);
			// Spawns a character from the player character record to serve as the target.
			CharacterStats npc = Host.Start.SpawnCharacter("Target", Host.Start.PlayerCharacterID, false).GetComponent<CharacterStats>();
			// Reset so that the Null check below shows a successful CanApply wrote no reason.
			reason = null;
			Assert.True(might.CanApply(npc, null, null, false, ref reason));
			Assert.Null(reason);
			// The effect does not stack on itself.
			npc.StatusEffectManager.AddNewEffect(might, null);
			// Refused once the effect is on the target, in line with the DontApplyIfAlreadyApplied
			// behaviour read in the previous test.
			Assert.False(might.CanApply(npc, null, null, false, ref reason));
			Assert.NotNull(reason);
		}

		[Fact]
		public void CyclopediaBestiaryAndGlossaryLookups()
		{
			TestScene.Boot();
			GlossaryEntryGameData deflection = ResourceManager.GetGameDataObject<GlossaryEntryGameData>(ID("101"));
			Assert.Same(ResourceManager.GetGameDataObject(ID("100")), deflection.Category);
			// GetChildren gives the entries under deflection; only their IDs are compared.
			Assert.Equal(new[] { ID("5003") }, CyclopediaManager.Instance.GetChildren(deflection).Select(e => e.ID));
			Assert.Contains(deflection, Glossary.Entries);

			BestiaryManager bestiary = BestiaryManager.Instance;
			BestiaryEntryGameData humans = ResourceManager.GetGameDataObject<BestiaryEntryGameData>(ID("5001"));
			BestiaryEntryGameData guard = ResourceManager.GetGameDataObject<BestiaryEntryGameData>(ID("5002"));
			// guard is the only child of humans; it starts hidden, with its name not yet visible.
			Assert.Equal(new[] { guard }, bestiary.GetChildren(humans));
			Assert.False(bestiary.GetEntryVisible(guard));
			Assert.False(bestiary.CanSeeStat(guard, IndexableStat.Name));
			// Two kills reveal name and health but not abilities, and the count asked of the
			// parent humans also comes to 2, so kills of a child count toward its parent.
			bestiary.RecordKill(guard);
			bestiary.RecordKill(guard);
			Assert.True(bestiary.CanSeeStat(guard, IndexableStat.Name));
			Assert.True(bestiary.CanSeeStat(guard, IndexableStat.Health));
			Assert.False(bestiary.CanSeeStat(guard, IndexableStat.Abilities));
			Assert.Equal(2, bestiary.GetKillCount(humans));
		}

		[Fact]
		public void ColourPalettesPerSubrace()
		{
			TestScene.Boot();
			// The palettes are loaded before any lookup.
			ColorListManager.Load();
			ColorList hair = ColorListManager.GetColorList(CharacterColorType.Hair, Subrace.Meadow_Human);
			Assert.Equal(2, hair.GetNumColors());
			Assert.Equal(0.2f, hair[0].r, 3);
			// Skin and Skin2 of wood elves are one shared list, and the major and minor lists are
			// one object of three colours.
			Assert.Same(ColorListManager.GetColorList(CharacterColorType.Skin, Subrace.Wood_Elf), ColorListManager.GetColorList(CharacterColorType.Skin2, Subrace.Wood_Elf));
			Assert.Same(ColorListManager.GetMajorColorList(), ColorListManager.GetMinorColorList());
			Assert.Equal(3, ColorListManager.GetMajorColorList().GetNumColors());
			// A subrace with no palette gives null.
			Assert.Null(ColorListManager.GetColorList(CharacterColorType.Hair, Subrace.None));
		}

		[Fact]
		public void OnlyTheBaseGameIsOwnedAndTheVersionIsReported()
		{
			TestScene.Boot();
			// Packages are set up, then the active set refreshed, before ownership is read.
			ProductConfiguration.EnsurePackagesInitialized();
			GameUtilities.RefreshActivePackges();
			Assert.Equal(ProductPackage.BaseGame, ProductConfiguration.ActivePackage);
			Assert.True(ProductConfiguration.HasPackage(ProductPackage.BaseGame));
			Assert.False(ProductConfiguration.HasPackage(ProductPackage.LAX1));
			Assert.False(GameUtilities.HasAnyLAX());
			// A free package is offered but still has to be unlocked.
			Assert.True(ProductConfiguration.IsPackageFree(ProductPackage.LAXE));
			Assert.False(ProductConfiguration.HasPackage(ProductPackage.LAXE));
			Assert.NotNull(ProductConfiguration.GetAvailablePackageData(ProductPackage.LAXE));
			Assert.StartsWith("v1.0.1.0000", ProductConfiguration.GetVersion());
		}

		[Fact]
		public void StatBlocksListTheRecordsOwnBonusesAttackAndAbility()
		{
			TestScene.Boot();
			GameObject player = Host.Start.SpawnCharacter("Reader", Host.Start.PlayerCharacterID, true);
			// Names come from the attribute records rather than fixed text, so the expected blocks
			// follow the loaded strings.
			Func<AttributeType, string> name = a => CustomGameDataLookup.GetAttributeGameDataObject(a).GetDisplayName();
			// The race block has one line per attribute bonus, Might then Constitution, joined by
			// a newline with none after the last.
			Assert.Equal(name(AttributeType.Might) + " +1\n" + name(AttributeType.Constitution) + " +1", ResourceManager.GetGameDataObject<RaceGameData>(ID("30")).GetStatBlock(player));
			Assert.Equal(name(AttributeType.Resolve) + " +1", ResourceManager.GetGameDataObject<CultureGameData>(ID("32")).GetStatBlock(player));
			// A weapon lists its attack's damage; a consumable its ability (the level line).
			Assert.Contains("icon_damage_slash", ItemManager.Allocate(ResourceManager.GetGameDataObject<ItemGameData>(ID("60"))).GetStatBlock(player));
			Assert.Contains("1st Level", ItemManager.Allocate(ResourceManager.GetGameDataObject<ItemGameData>(ID("9001"))).GetStatBlock(player));
		}

		[Fact]
		public void LegacyTalentImportSetsItsShippedGlobal()
		{
			TestScene.Boot();
			string savePath = Path.Combine(Application.persistentDataPath, "LegacyImport", "finished.savegame");
			// The folder must exist before File.Delete and ZipFile.Open run; the delete removes a
			// file left by an earlier run, since Create mode fails on an existing file.
			Directory.CreateDirectory(Path.GetDirectoryName(savePath));
			File.Delete(savePath);
			using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(savePath, System.IO.Compression.ZipArchiveMode.Create))
			{
				using (StreamWriter writer = new StreamWriter(zip.CreateEntry("MobileObjects.save").Open()))
				{
					// The legacy save is a zip whose MobileObjects.save entry holds the talent's
					// name among other text.
					writer.Write("header Talent_Legacy_Marksman end");
				}
			}
			Assert.Equal(0, GlobalVariables.Instance.GetVariable("b_Legacy_Marksman"));
			// Import takes two steps: extraction reads values from the file, and only the copy
			// sets them in the current game's globals, turning 0 into 1.
			LegacySaveGameImporter.ExtractValuesFromLegacySaveGame(new SaveGameInfo { FileName = "finished.savegame", FullPath = savePath });
			LegacySaveGameImporter.CopyImportedValuesToCurrentGame();
			Assert.Equal(1, GlobalVariables.Instance.GetVariable("b_Legacy_Marksman"));
		}

		[Fact]
		public void ShippedNamesTitlesAndMoneyTagsShowText()
		{
			Host.Start.Report report = TestScene.Boot();
			// One frame runs after boot before the player's name and class title are read.
			TestScene.Frames(1);
			CharacterStats stats = report.Player.GetComponent<CharacterStats>();
			Assert.Equal("Watcher", stats.GetName(stats.Gender));
			Assert.Equal("Fighter", GuiStringTable.GetText(stats.GetClassTitleStringID(), stats.Gender));
			Assert.Equal("Leather Armor", ResourceManager.GetGameDataObject<ItemGameData>(ID("12008")).GetName(Gender.Male));
			// A dialogue choice that asks for money shows the amount in its tag.
			OEIFormats.FlowCharts.ConditionalCall call = new OEIFormats.FlowCharts.ConditionalCall();
			call.Data.FullName = "Boolean CanGiveMoney(Int32)";
			call.Data.Parameters.Add("20");
			OEIFormats.FlowCharts.ConditionalExpression expression = new OEIFormats.FlowCharts.ConditionalExpression();
			expression.Components.Add(call);
			// The tag for CanGiveMoney with parameter 20 is string table entry 3844 formatted with
			// that amount, which the next line shows reads 20 cp.
			Assert.Equal(GuiStringTable.Format(3844, 20), Conversation.GetConditionalExpressionTag(expression, new ConditionalExpressionTagFormat(true)));
			Assert.Equal("20 cp", GuiStringTable.Format(3844, 20));
		}

		[Fact]
		public void ShipDuelScoresStatesByTheOpponentsCaptain()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipGameData sloop = ResourceManager.GetGameDataObject<ShipGameData>(ID("10006"));
			ShipCaptainGameData pirate = ResourceManager.GetGameDataObject<ShipCaptainGameData>(ID("20012"));
			Assert.Same(sloop, pirate.ShipCaptainComponent.Ship);
			ShipDuelManager.Instance.StartDuel(new ShipConfiguration(sloop, GlobalShipSettingsGameData.Instance.PlayerCaptain), new ShipConfiguration(sloop, pirate));
			try
			{
				// Works on a clone, so the damage below leaves the running duel untouched.
				ShipDuelState probe = ShipDuelManager.Instance.CurrentState.Clone(true);
				// Evaluate rises when the player's hull is hit and falls when the opponent's is,
				// so it scores the state for the opponent's side; damage counts only after
				// FinalizeQueuedDamage.
				float even = probe.Evaluate();
				probe.Player.DoDamage(ShipDuelDamageType.Hull, 10);
				probe.Player.FinalizeQueuedDamage();
				Assert.True(probe.Evaluate() > even, probe.Evaluate() + " <= " + even);
				probe.Opponent.DoDamage(ShipDuelDamageType.Hull, 20);
				probe.Opponent.FinalizeQueuedDamage();
				Assert.True(probe.Evaluate() < even);
			}
			finally
			{
				// Ends the duel even when an assertion fails, so later tests do not start inside
				// it.
				ShipDuelManager.Instance.EndDuel();
			}
		}
	}
}
