/*
 * Tests the renderer, wind, weather blending, buoyancy, character appearance and audio by booting
 * a scene, stepping frames and then reading back shader globals, component state and posted sound
 * events. Every test starts with TestScene.Boot, and TestScene.Frames advances the game loop so
 * that per-frame updates run before the asserts. Tests that change process-wide state (options,
 * GameState.InCombat, sound engine states) put it back in finally blocks or reset it up front, so
 * later tests start from known values. Record fetches game data by id, and PostedSince lets an
 * assert see only the sound events posted by the step under test.
 */
using System;
using System.Linq;
using Game.GameData;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RenderTests
	{
		/// <summary>
		/// Casts whatever ResourceManager returns for the id to T, so a record of another type
		/// throws InvalidCastException here rather than failing later in the test.
		/// </summary>
		static T Record<T>(string id) where T : GameDataObject
		{
			return (T)ResourceManager.GetGameDataObject(new Guid(id));
		}

		/// <summary>
		/// Skip(count) drops the events that were already in the list when the caller read its
		/// Count. If 7 events existed and one footstep is then posted, only that one name comes
		/// back, in posting order.
		/// </summary>
		static string[] PostedSince(int count)
		{
			return AkSoundEngine.PostedEvents.Skip(count).Select(e => e.EventName).ToArray();
		}

		[Fact]
		public void GameRenderFrameSetsGlobalsAndSizesTargetsToScreen()
		{
			TestScene.Boot();
			// Two frames are stepped so the per-frame shader uploads have run at least once before
			// any global is read.
			TestScene.Frames(2);

			Vector4 pixel = Shader.GetGlobalVector("Game_ScreenPixelSize");
			// The expected values show the booted screen is 1920x1080, which the ColorMap width
			// check further down confirms; precision 6 means six decimal places.
			Assert.Equal(1f / 1920f, pixel.x, 6);
			Assert.Equal(1f / 1080f, pixel.y, 6);
			// The camera looks 45 degrees down, so the view direction's reciprocal height is -sqrt(2).
			Vector4 dir = Shader.GetGlobalVector("Game_CameraDirection");
			Assert.Equal(-Mathf.Sqrt(2f), dir.w, 3);
			// The weather's wind zone reaches the shaders (radius squared, strength, turbulence).
			Vector4[] wind = Shader.GetGlobalVectorArray("Game_WindZone_Params1");
			WindZone zone = WeatherManager.Instance.Wind.MainWindZone;
			// Slot 0 of the wind parameters carries the main zone, and its y is the zone's
			// windMain, compared to four decimals.
			Assert.Equal(zone.windMain, wind[0].y, 4);
			Assert.Equal(1f, wind[1].x);
			Assert.Equal(1920, RenderTargets.Current.ColorMap.width);

			// Switching to 800x600 and stepping one frame checks that the targets are rebuilt at
			// the new size and the pixel size follows: 1/800 = 0.00125.
			Screen.SetResolution(800, 600, true);
			TestScene.Frames(1);
			Assert.Equal(800, RenderTargets.Current.ColorMap.width);
			Assert.Equal(600, RenderTargets.Current.FDRMap.height);
			Assert.Equal(1f / 800f, Shader.GetGlobalVector("Game_ScreenPixelSize").x, 6);
		}

		[Fact]
		public void WindUploadSortsPointZonesFirstByRadiusAndKeepsFour()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			DynamicWind wind = WeatherManager.Instance.Wind;
			// Five spherical zones are placed at x = 0..4. Deactivating PointWind4 (radius 30)
			// leaves radii 20, 10, 5 and 1. Squared, these give the 400, 100, 25, 1 expected in
			// params1.x. The largest remaining zone, PointWind1, sits at (1, 0, 0), which is why
			// direction[0] holds that position with w 1.
			float[] radii = { 5f, 20f, 1f, 10f, 30f };
			for (int i = 0; i < radii.Length; i++)
			{
				WindZone zone = new GameObject("PointWind" + i).AddComponent<WindZone>();
				zone.mode = WindZoneMode.Spherical;
				zone.radius = radii[i];
				zone.transform.position = new Vector3(i, 0f, 0f);
				wind.AddWindZone(zone);
			}
			// An inactive zone is left out.
			GameObject.Find("PointWind4").SetActive(false);
			// One more frame is needed so the upload sees the new zones and the deactivation.
			TestScene.Frames(1);

			Vector4[] direction = Shader.GetGlobalVectorArray("Game_WindZone_Direction");
			Vector4[] params1 = Shader.GetGlobalVectorArray("Game_WindZone_Params1");
			// Point zones (the higher mode) come first, largest first; only four fit, so the
			// directional weather wind is left out.
			Assert.Equal(new Vector4(1f, 0f, 0f, 1f), direction[0]);
			// Every uploaded slot has w 1, so all four slots are taken by point zones.
			Assert.All(direction, d => Assert.Equal(1f, d.w));
			Assert.Equal(new[] { 400f, 100f, 25f, 1f }, params1.Select(p => p.x).ToArray());
		}

		[Fact]
		public void LightsOptionTurnsSceneLightsOffAndBackOn()
		{
			TestScene.Boot();
			// The lamp is created before the frame so it already exists when the option is
			// applied.
			Light lamp = new GameObject("Lamp").AddComponent<Light>();
			TestScene.Frames(1);
			try
			{
				// The option is written, saved and loaded before the lamp is checked, so lights
				// are switched through the load path rather than by SetOption alone.
				GameState.Option.SetOption(GameOption.BoolOption.LIGHTS, false);
				GameState.Option.Save();
				GameState.Option.Load();
				Assert.False(lamp.enabled);
				// The sun stays on.
				Assert.True(GameObject.Find("Sun").GetComponent<Light>().enabled);
			}
			finally
			{
				// The same set, save and load sequence restores LIGHTS to true, so later tests see
				// lights on; the assert after the finally checks that the lamp comes back.
				GameState.Option.SetOption(GameOption.BoolOption.LIGHTS, true);
				GameState.Option.Save();
				GameState.Option.Load();
			}
			Assert.True(lamp.enabled);
		}

		[Fact]
		public void IndependentColorTweenKeepsItsColorOffTheLight()
		{
			TestScene.Boot();
			Light sun = GameObject.Find("Sun").GetComponent<Light>();
			Color before = sun.color;
			// Begin is called with a zero duration. The returned tweener must be the independent
			// type, holding red in its own color field while the sun's colour stays unchanged.
			UITweener tween = TweenColorIndependent.Begin(sun.gameObject, 0f, Color.red);
			Assert.IsType<TweenColorIndependent>(tween);
			Assert.Equal(Color.red, ((TweenColorIndependent)tween).color);
			Assert.Equal(before, sun.color);
		}

		[Fact]
		public void InteriorLevelTakesIdentityColorGradeAndExteriorTintsTheSun()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			DayNightRender dayNight = GameRender.Instance.GetDayNightRender();
			Light sun = GameObject.Find("Sun").GetComponent<Light>();
			// In the default exterior lighting, both the sun and the tint global take the
			// day-night render's current light colour.
			Assert.Equal(dayNight.CurrentLightColor, sun.color);
			Assert.Equal(dayNight.CurrentLightColor, Shader.GetGlobalColor("Game_DayNight_TintColor"));

			LevelInfo.Instance.m_lighting = LevelInfo.Lighting.Interior;
			// After switching LevelInfo to interior lighting, one frame is enough for the interior
			// values to be uploaded.
			TestScene.Frames(1);
			Assert.Equal(Color.white, Shader.GetGlobalColor("Game_DayNight_TintColor"));
			Assert.Equal(new Vector4(0.9375f, 0.03125f, 0f, 0f), Shader.GetGlobalVector("Game_DayNight_Parameters"));
			Assert.Same(GameRender.Instance.IdentityColorGradeLut, Shader.GetGlobalTexture("Game_DayNight_ColorLut0"));
		}

		[Fact]
		public void TransparentPrePassKeepsOnlyPartlyFadedRenderersByRenderType()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			GameRender render = GameRender.Instance;
			MeshRenderer renderer = new GameObject("Fading").AddComponent<MeshRenderer>();
			string[] types = { "Fade", "Transparent", "HairFade", "Ghost", "Opaque" };
			// The material array has one slot more than the type list, so its last slot stays null
			// and covers a renderer with an empty material slot.
			Material[] materials = new Material[types.Length + 1];
			for (int i = 0; i < types.Length; i++)
			{
				materials[i] = new Material(Shader.Find("Game/Standard"));
				materials[i].SetOverrideTag("RenderType", types[i]);
			}
			renderer.sharedMaterials = materials;

			render.RefreshRenderer(renderer, 0.4f, null);
			GameRender.DrawRendererParams entry = render.TransparentRenderers[renderer];
			// The Fade, Transparent, HairFade and Ghost slots get pre-pass indices 0 to 3 and
			// their own materials. The Opaque slot and the null slot get index 0 and no material.
			// The alpha 0.4 is written to each kept material's _Alpha.
			Assert.Equal(new[] { 0, 1, 2, 3, 0, 0 }, entry.passes);
			Assert.Null(entry.materials[4]);
			Assert.Null(entry.materials[5]);
			Assert.Equal(0.4f, entry.materials[2].GetFloat("_Alpha"));

			// Later calls refresh the alpha of the same pre-pass materials.
			render.RefreshRenderer(renderer, 0.7f, null);
			// The same material instance is kept, and the old entry variable also reads 0.7, so
			// the alpha is updated on the existing materials rather than on new ones.
			Assert.Same(entry.materials[0], render.TransparentRenderers[renderer].materials[0]);
			Assert.Equal(0.7f, entry.materials[0].GetFloat("_Alpha"));

			// Fully opaque (or fully hidden) renderers leave the pre-pass.
			render.RefreshRenderer(renderer, 1f, null);
			// At alpha 1 and at alpha 0 the renderer is removed from TransparentRenderers; only
			// values strictly between them keep an entry.
			Assert.False(render.TransparentRenderers.ContainsKey(renderer));
			render.RefreshRenderer(renderer, 0f, null);
			Assert.False(render.TransparentRenderers.ContainsKey(renderer));
		}

		[Fact]
		public void WeatherWindAndColorLevelsBlendOverTransitionTime()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			WeatherManager weather = WeatherManager.Instance;
			WindZone zone = weather.Wind.MainWindZone;
			// The condition is applied directly and starts wind and colour-level transitions from
			// the current values.
			weather.SetWeatherCondition(Record<WeatherConditionGameData>("00000000-0000-4000-8000-000000012003"));
			// Strength 0.5 of the extreme 1.0 over the 10 s wind time: 5 s; half way is 2.5 s.
			Assert.Equal(5f, weather.Wind.Transition.TransitionTime, 3);
			// The 150 frames are taken as the 2.5 s half-way point, so each test frame is expected
			// to advance 1/60 s. Half of the 0.5 target strength gives 0.25.
			TestScene.Frames(150);
			Assert.Equal(0.25f, zone.windMain, 2);
			Assert.Equal(0.1f, zone.windTurbulence, 2);
			// Direction 225 is 90 degrees of heading.
			Assert.Equal(90f, zone.transform.rotation.eulerAngles.y, 1);
			// After 310 frames in all (about 5.17 s), the 5 s transition has finished, so windMain
			// sits exactly on its target and the transition flag is cleared.
			TestScene.Frames(160);
			Assert.Equal(0.5f, zone.windMain, 4);
			Assert.False(weather.Wind.IsTransitioning);

			// The colour levels started from nothing towards the defaults (intensity 1) over 10 s
			// and the day-night render holds what they reached.
			DayNightRender dayNight = weather.WeatherEffects.ColorLevels;
			float t = Time.time;
			Assert.True(weather.ColorLevels.IsTransitioning);
			// Time.time counts every frame since boot, so after about 5.2 s the intensity reads
			// about 0.52, checked to one decimal.
			Assert.Equal(t / 10f, dayNight.lightIntensityDay, 1);
		}

		[Fact]
		public void EnteringAMapWithAForecastBlendsInItsAirCondition()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			MapGameData harbor = Record<MapGameData>("00000000-0000-4000-8000-000000010001");
			GameState.ChangeLevel(harbor);
			// The wait is capped at 200 frames, so a load that never finishes fails on the
			// scene-name assert instead of hanging the run.
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
			Assert.Equal("Harbor", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			// The harbor's forecast has only fog, moderate (0.5) with the fog's 10 s: 5 s from clear.
			AirConditionSetting.AirConditionTransition fog = (AirConditionSetting.AirConditionTransition)typeof(WeatherManager)
				.GetField("m_airCondition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(WeatherManager.Instance);
			Assert.Equal(AirConditionType.Fog, fog.CurrentSetting.Type);
			Assert.Equal(5f, fog.TransitionTime, 3);
			Assert.True(fog.IsTransitioning);
			// Right after the load the fog is still near clear. After 150 frames it is half of
			// 0.5, and after another 160 frames (past 5 s) it is settled at 0.5.
			Assert.InRange(fog.CurrentSetting.Strength, 0f, 0.1f);
			TestScene.Frames(150);
			Assert.Equal(0.25f, fog.CurrentSetting.Strength, 1);
			TestScene.Frames(160);
			Assert.False(fog.IsTransitioning);
			Assert.Equal(0.5f, fog.CurrentSetting.Strength, 4);
		}

		[Fact]
		public void BuoyantStructureSumsPartForcesIntoRigidbody()
		{
			TestScene.Boot();
			new GameObject("Ocean").AddComponent<Ceto.Ocean>();
			GameObject raft = new GameObject("Raft");
			// The raft is kept inactive while its parts are parented and the structure is added.
			// Unity runs Awake and OnEnable only on activation, so the structure starts up with
			// both parts already in place.
			raft.SetActive(false);
			Ceto.Buoyancy left = new GameObject("Left").AddComponent<Ceto.Buoyancy>();
			Ceto.Buoyancy right = new GameObject("Right").AddComponent<Ceto.Buoyancy>();
			left.transform.SetParent(raft.transform, false);
			right.transform.SetParent(raft.transform, false);
			left.transform.localPosition = new Vector3(-1f, 0f, 0f);
			// The right part is lifted clear of the water: only the left one pushes.
			right.transform.localPosition = new Vector3(1f, 2f, 0f);
			Ceto.BuoyantStructure structure = raft.AddComponent<Ceto.BuoyantStructure>();
			raft.SetActive(true);
			TestScene.Frames(2);

			Rigidbody body = raft.GetComponent<Rigidbody>();
			// The raft never adds a Rigidbody itself, so the body found here comes from the
			// structure, with a mass equal to the sum of its parts.
			Assert.Equal(left.Mass + right.Mass, body.mass, 3);
			Assert.True(body.velocity.y > 0f);
			Assert.Equal(Vector3.zero, right.TotalForces);
			// A push on the left of the root turns the raft about -z.
			Assert.True(body.angularVelocity.z < 0f);
			// The structure's maxAngularVelocity setting is copied onto the body.
			Assert.Equal(structure.maxAngularVelocity, body.maxAngularVelocity);
		}

		[Fact]
		public void BuoyantStructureDrivesTheRigidbodyItsObjectAlreadyCarries()
		{
			TestScene.Boot();
			new GameObject("Ocean").AddComponent<Ceto.Ocean>();
			GameObject boat = new GameObject("Boat");
			boat.SetActive(false);
			// Unlike the raft, this object has its Rigidbody before the structure is added, so the
			// structure must use that body rather than add another.
			Rigidbody body = boat.AddComponent<Rigidbody>();
			new GameObject("Hull").AddComponent<Ceto.Buoyancy>().transform.SetParent(boat.transform, false);
			boat.AddComponent<Ceto.BuoyantStructure>();
			boat.SetActive(true);
			TestScene.Frames(2);

			// The parts' lift reaches the object's own Rigidbody.
			Assert.True(body.velocity.y > 0f);
		}

		[Fact]
		public void BuoyantObjectsOptionHidesStructuresUnlessForcedOn()
		{
			TestScene.Boot();
			new GameObject("Ocean").AddComponent<Ceto.Ocean>();
			// The option is off before either object is created, so both structures see it at
			// startup; the finally turns it back on for later tests.
			GameState.Option.SetOption(GameOption.BoolOption.BUOYANT_OBJECTS_ENABLED, false);
			try
			{
				GameObject crate = new GameObject("Crate");
				crate.AddComponent<Ceto.BuoyantStructure>();
				GameObject buoy = new GameObject("Buoy");
				buoy.transform.position = new Vector3(0f, 3f, 0f);
				buoy.SetActive(false);
				// ForceOn is set while the buoy is inactive, before the structure's startup runs
				// on activation, so the buoy stays visible despite the option.
				buoy.AddComponent<Ceto.BuoyantStructure>().ForceOn = true;
				buoy.SetActive(true);
				TestScene.Frames(1);
				Assert.False(crate.activeSelf);
				Assert.True(buoy.activeSelf);

				// Enabled again, it is put on the water with its motion cleared.
				crate.transform.position = new Vector3(0f, 5f, 0f);
				crate.GetComponent<Rigidbody>().velocity = Vector3.one;
				// SetEnabled takes effect at once, without stepping a frame: the crate is placed
				// from y = 5 down to 0 and its velocity of (1, 1, 1) is cleared.
				crate.GetComponent<Ceto.BuoyantStructure>().SetEnabled(true);
				Assert.True(crate.activeSelf);
				Assert.Equal(0f, crate.transform.position.y);
				Assert.Equal(Vector3.zero, crate.GetComponent<Rigidbody>().velocity);
			}
			finally
			{
				GameState.Option.SetOption(GameOption.BoolOption.BUOYANT_OBJECTS_ENABLED, true);
			}
		}

		[Fact]
		public void AppearanceAppliesPaletteColorAndPaperdollCopiesIt()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject player = report.Player;
			NPCAppearance appearance = player.GetComponent<NPCAppearance>();
			MeshRenderer body = new GameObject("Body").AddComponent<MeshRenderer>();
			body.sharedMaterial = new Material(Shader.Find("Game/Character"));
			body.transform.SetParent(player.transform, false);

			// Entry 1 of the hair colour list for Meadow_Human is used, and SetColor stores it on
			// the appearance.
			Color hair = ColorListManager.GetColorList(CharacterColorType.Hair, Subrace.Meadow_Human)[1];
			appearance.SetColor(CharacterColorType.Hair, hair);
			TestScene.Frames(1);
			// The check comes after a frame and a forced regeneration, because the colour reaches
			// the renderer's material only when the appearance is regenerated.
			appearance.ForceRegenerate();
			Assert.Equal(hair, body.material.GetColor("_HairColor"));

			// The paperdoll is a copy of a character that regenerates from its source.
			GameObject doll = new GameObject("Paperdoll");
			// The doll is built inactive so all its components initialise together on
			// SetActive(true). Its stats point at the player character's data.
			doll.SetActive(false);
			CharacterStatsMutable dollStats = doll.AddComponent<CharacterStatsMutable>();
			dollStats.CharacterStatsData = new CharacterStatsGameDataReference();
			dollStats.CharacterStatsData.ID = Host.Start.PlayerCharacterID;
			doll.AddComponent<Equipment>();
			doll.AddComponent<AnimationBoneMapper>();
			doll.AddComponent<AnimationController>();
			doll.AddComponent<NPCAppearance>();
			PaperdollCharacter paperdoll = doll.AddComponent<PaperdollCharacter>();
			doll.SetActive(true);
			MeshRenderer dollBody = new GameObject("DollBody").AddComponent<MeshRenderer>();
			dollBody.sharedMaterial = new Material(Shader.Find("Game/Character"));
			dollBody.transform.SetParent(doll.transform, false);
			// Register links the doll to the player as its source, and ReloadTints copies the
			// source's colours, so the doll's body gets the same hair colour.
			paperdoll.Register(player);
			paperdoll.ReloadTints();
			Assert.Equal(hair, dollBody.material.GetColor("_HairColor"));

			// A slot shown or hidden on the source regenerates the paperdoll over the next frame.
			appearance.NotifySlotVisibilityChanged(EquipmentSlot.Head);
			// A slot change on the source marks the paperdoll as regenerating immediately; two
			// frames later that has finished.
			Assert.True(paperdoll.IsRegenerating());
			TestScene.Frames(2);
			Assert.False(paperdoll.IsRegenerating());
		}

		[Fact]
		public void FootstepsAndFoleyPostTheirMaterialsEvents()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject player = report.Player;
			AnimationAudioPlayer audio = player.GetComponent<AnimationAudioPlayer>();
			audio.SetAnimationAudioData(Record<AnimationAudioEventListGameData>("00000000-0000-4000-8000-000000012002"));
			AnimationController anim = player.GetComponent<AnimationController>();

			// The event count is read again before each step, so every PostedSince call sees only
			// that step's events.
			int posted = AkSoundEngine.PostedEvents.Count;
			anim.Footstep();
			Assert.Equal(new[] { "Play_Footstep_Default" }, PostedSince(posted));

			// A footstep map that is grass-green under the player.
			FootstepMapLoader map = new GameObject("FootstepMap").AddComponent<FootstepMapLoader>();
			// A 2x2 all-green texture spans x and z from -5 to 5. Green maps to Grass, so a
			// footstep inside that square plays the grass event.
			map.FootstepMap = new Texture2D(2, 2);
			map.FootstepMap.SetPixels(new[] { Color.green, Color.green, Color.green, Color.green });
			map.MapOrigin = new Vector3(-5f, 0f, -5f);
			map.MapSize = new Vector2(10f, 10f);
			map.Materials = new[] { new FootstepMapLoader.MaterialColor { Color = Color.green, Material = GroundMaterialType.Grass } };
			posted = AkSoundEngine.PostedEvents.Count;
			anim.Footstep();
			Assert.Equal(new[] { "Play_Footstep_Grass" }, PostedSince(posted));
			float movement;
			// The footstep also sets the Movement_Type RTPC on the player's AkGameObj, here to the
			// Run footstep type.
			Assert.True(player.GetComponent<AkGameObj>().TryGetRTPCValue("Movement_Type", out movement));
			Assert.Equal((float)AnimationAudioPlayer.FootstepType.Run, movement);

			// Off the map the default ground plays again.
			player.transform.position = new Vector3(50f, 0f, 50f);
			posted = AkSoundEngine.PostedEvents.Count;
			anim.Footstep();
			Assert.Equal(new[] { "Play_Footstep_Default" }, PostedSince(posted));

			// Jostling plays the foley of the chest armour's material, and nothing without armour.
			posted = AkSoundEngine.PostedEvents.Count;
			// With no chest armour, Jostle posts nothing. The posted count is kept for the second
			// Jostle, which works only because the first one added no events.
			anim.Jostle();
			Assert.Empty(PostedSince(posted));
			Equipment equipment = player.GetComponent<Equipment>();
			// An equippable record is allocated and equipped, and its leather material picks the
			// foley event.
			equipment.Equip(ItemManager.AllocateEquippable(Record<EquippableGameData>("00000000-0000-4000-8000-000000012008"), false));
			anim.Jostle();
			Assert.Equal(new[] { "Play_Foley_Leather" }, PostedSince(posted));
		}

		[Fact]
		public void AbilityAudioLoadsBankAndPostsCastAndActivateEvents()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject player = report.Player;
			TestScene.Frames(1);
			// The shared ability bank was loaded at start.
			Assert.True(GlobalAudioManager.Instance.IsBankLoaded("Abilities_Shared"));
			// Adding the ability loads its own sound bank at that point, next to the shared bank
			// loaded at start.
			GenericAbility shout = player.GetComponent<AbilityList>().AddAbility(Record<GenericAbilityGameData>("00000000-0000-4000-8000-000000012007"), AbilitySource.Native);
			Assert.True(GlobalAudioManager.Instance.IsBankLoaded("Abilities_Shout"));

			int posted = AkSoundEngine.PostedEvents.Count;
			shout.PlayVocalization();
			// The vocalization posts the begin event and a casting loop, which the activation
			// later stops.
			Assert.Equal(new[] { "Play_Shout_Begin", "Play_Shout_Casting_Loop" }, PostedSince(posted));
			posted = AkSoundEngine.PostedEvents.Count;
			shout.Activate(player);
			Assert.Equal(new[] { "Play_Shout_Activate", "Play_Shout_Target" }, PostedSince(posted));
			// The casting loop was stopped by the activation.
			Assert.False(GlobalAudioManager.Instance.IsEventPlaying("Play_Shout_Casting_Loop", player));
		}

		[Fact]
		public void MusicSwitchesBetweenAmbientAndCombat()
		{
			TestScene.Boot();
			GameAudioManager audio = GameAudioManager.Instance;
			// The first map names no music; the harbor's audio data names its tracks, read as it loads.
			TestScene.Frames(3);
			Assert.Null(audio.AmbientTrack);
			// The level switch is done by hand in this order (begin, set active scene, finalize)
			// without loading the scene, and it is enough for the harbor's music data to be read.
			GameState.Instance.HandleBeginLevelSwitch(Record<MapGameData>("00000000-0000-4000-8000-000000010001"));
			GameState.Instance.SetActiveScene("Harbor");
			GameState.Instance.FinalizeLevelLoad();
			// Combat is cleared before the frame, so Music_State is picked from the ambient side.
			GameState.InCombat = false;
			TestScene.Frames(1);
			Assert.Equal("Music_Ambient_Port", AkSoundEngine.GetState("Music_State"));
			// With no area state the ambient track plays its exploration state.
			Assert.Equal("Exploration", AkSoundEngine.GetState("Music_Ambient_Port"));
			try
			{
				GameState.InCombat = true;
				TestScene.Frames(1);
				Assert.Equal("Music_Combat_Port", AkSoundEngine.GetState("Music_State"));
			}
			finally
			{
				// Combat is reset even if an assert fails, and the next frame must bring the
				// ambient state back.
				GameState.InCombat = false;
			}
			TestScene.Frames(1);
			Assert.Equal("Music_Ambient_Port", AkSoundEngine.GetState("Music_State"));
			// The global music event was posted once on the game audio manager at start.
			Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "Play_Global_Music" && e.GameObject == audio.gameObject);
		}

		[Fact]
		public void CombatMusicTakesTheAreasStateWhileTheMusicKeepsTheBeat()
		{
			TestScene.Boot();
			// The sound engine stand-in keeps its states from earlier tests.
			AkSoundEngine.SetState("Music_Combat_Port", "None");
			TestScene.Frames(3);
			GameState.Instance.HandleBeginLevelSwitch(Record<MapGameData>("00000000-0000-4000-8000-000000010001"));
			GameState.Instance.SetActiveScene("Harbor");
			GameState.Instance.FinalizeLevelLoad();
			// The global music keeps its beat (a bar every 2 s), which comes back to the dynamic music.
			TestScene.Frames(150);
			Assert.Equal("Music_Ambient_Port", AkSoundEngine.GetState("Music_State"));
			try
			{
				// The harbor's combat state is Boss.
				GameState.InCombat = true;
				TestScene.Frames(1);
				Assert.Equal("Music_Combat_Port", AkSoundEngine.GetState("Music_State"));
				Assert.Equal("Boss", AkSoundEngine.GetState("Music_Combat_Port"));
			}
			finally
			{
				GameState.InCombat = false;
			}
		}
	}
}
