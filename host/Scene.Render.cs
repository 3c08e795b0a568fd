// The rendering, weather, appearance and audio part's scene objects: the main camera with the game
// renderer, the level's render layout and lights, the weather and the audio managers.
using System;
using System.IO;
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The audio settings record the audio managers hold (data/exported/design/gamedata/render).</summary>
		public static readonly Guid AudioManagerSettingsID = new Guid("00000000-0000-4000-8000-000000012001");

		static partial void BuildRender(Report report, TextWriter log)
		{
			// The audio engine's object comes first: it delivers the sound engine's callbacks.
			GameObject audio = new GameObject("WwiseGlobal");
			audio.AddComponent<AkInitializer>();
			audio.AddComponent<GlobalAudioManager>();
			GlobalMusicManager music = audio.AddComponent<GlobalMusicManager>();
			music.settingsData.ID = AudioManagerSettingsID;
			GameObject gameAudio = new GameObject("GameAudioManager");
			gameAudio.SetActive(false);
			GameAudioManager gameAudioManager = gameAudio.AddComponent<GameAudioManager>();
			gameAudioManager.settingsData.ID = AudioManagerSettingsID;
			gameAudio.SetActive(true);

			// The level's render layout, its sun and its tiles.
			LevelInfo levelInfo = CreateManager<LevelInfo>("LevelInfo");
			levelInfo.m_backgroundQuadOrigin = new Vector3(-50f, 0f, -50f);
			levelInfo.m_backgroundQuadAxisX = Vector3.right;
			levelInfo.m_backgroundQuadAxisY = Vector3.forward;
			levelInfo.m_backgroundQuadWidth = 100f;
			levelInfo.m_backgroundQuadHeight = 100f;
			levelInfo.m_HeightRange_Min = 0f;
			levelInfo.m_HeightRange_Max = 10f;
			CreateManager<StreamTileManager>("StreamTileManager");
			GameObject sun = new GameObject("Sun");
			sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
			Light sunLight = sun.AddComponent<Light>();
			sunLight.type = LightType.Directional;
			sun.AddComponent<DirectionalLight>().LightType = DirectionalLight.DirectionLightType.Main;

			// The weather: its colour levels, its effects and the wind zone it blows through.
			DayNightRender dayNight = CreateManager<DayNightRender>("DayNightRender");
			WeatherEffects effects = CreateManager<WeatherEffects>("WeatherEffects");
			effects.ColorLevels = dayNight;
			effects.DefaultColorLevels = new GameObject("DefaultColorLevels").AddComponent<DayNightRenderParameters>();
			WindZone wind = new GameObject("WindZone").AddComponent<WindZone>();
			wind.mode = WindZoneMode.Directional;
			CreateManager<WeatherManager>("WeatherManager");

			// The main camera, looking down on the level, with its zoom settings, its control and
			// the game renderer.
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 20f, -20f);
			camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
			// The game's view is a parallel projection (the renderer's high-plane rays assume it).
			camera.AddComponent<Camera>().orthographic = true;
			camera.AddComponent<SyncCameraOrthoSettings>();
			camera.AddComponent<CameraControl>();
			camera.AddComponent<GameRender>();
			log.WriteLine("render: main camera with GameRender, weather and audio managers");
		}

		static partial void AddComponentsRender(GameObject character, bool isPlayer)
		{
			character.AddComponent<AnimationController>();
			character.AddComponent<NPCAppearance>();
			character.AddComponent<AudioEmitter>();
			character.AddComponent<AnimationAudioPlayer>();
		}
	}
}
