using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Runs the weather: a new weather condition gives goal settings for the wind, precipitation,
	/// clouds and air conditions, and the colour levels that follow from them; each blends to its
	/// goal over its transition time, and every frame the wind and colour levels are handed to the
	/// scene's weather effects. The loaded map's forecast chooses the condition, by its
	/// probability, and holds it for a random time between its durations before choosing again.
	/// </summary>
	public class WeatherManager : SingletonBehavior<WeatherManager>
	{
		private WeatherEffects m_weatherEffects = null;

		private DynamicWind m_wind = new DynamicWind();
		private DynamicPostProcessColorLevels m_colorLevels = new DynamicPostProcessColorLevels();
		private PrecipitationSetting.PrecipitationTransition m_precipitation = new PrecipitationSetting.PrecipitationTransition();
		private CloudinessSetting.CloudinessTransition m_cloudiness = new CloudinessSetting.CloudinessTransition();
		private AirConditionSetting.AirConditionTransition m_airCondition = new AirConditionSetting.AirConditionTransition();

		private WeatherConditionGameData m_currentCondition = null;
		private WeatherForecastGameData m_forecast = null;
		private float m_conditionTimeRemaining = 0f;

		public WeatherEffects WeatherEffects
		{
			get { return m_weatherEffects; }
		}

		public DynamicWind Wind
		{
			get { return m_wind; }
		}

		public DynamicPostProcessColorLevels ColorLevels
		{
			get { return m_colorLevels; }
		}

		/// <summary>
		/// The current (blended) precipitation.
		/// </summary>
		public PrecipitationSetting Precipitation
		{
			get { return m_precipitation.CurrentSetting; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			GameState.OnLevelLoaded.Subscribe(OnLevelLoaded);
		}

		protected override void OnyxDestroy()
		{
			GameState.OnLevelLoaded.UnsubscribeSafe(OnLevelLoaded);
			base.OnyxDestroy();
		}

		private void OnLevelLoaded(string sceneName)
		{
			MapGameData map = GameState.Instance != null ? GameState.Instance.CurrentMap : null;
			m_forecast = map != null ? map.WeatherForecast : null;
			ChooseForecastCondition();
		}

		/// <summary>
		/// Sets a condition of the forecast, drawn by probability; a map without one keeps its weather.
		/// </summary>
		private void ChooseForecastCondition()
		{
			m_conditionTimeRemaining = 0f;
			RandomWeatherCondition chosen = m_forecast != null
				? OEIRandom.WeightedElement(m_forecast.WeatherConditions, c => c.RandomDuration != null ? c.RandomDuration.Probability : 0)
				: null;
			if (chosen != null)
			{
				m_conditionTimeRemaining = OEIRandom.RangeInclusive(chosen.RandomDuration.MinDuration, chosen.RandomDuration.MaxDuration);
				SetWeatherCondition(chosen.WeatherCondition);
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			SetWeatherEffects(Object.FindObjectOfType<WeatherEffects>());
		}

		/// <summary>
		/// Hands the weather properties the scene's effects.
		/// </summary>
		public void SetWeatherEffects(WeatherEffects weatherEffects)
		{
			m_weatherEffects = weatherEffects;
			if (m_weatherEffects != null)
			{
				m_weatherEffects.Initialize();
			}
			m_wind.InitializeEffects(m_weatherEffects);
			m_colorLevels.InitializeEffects(m_weatherEffects);
			UpdateColorLevelsGoal();
		}

		/// <summary>
		/// Starts the change to the weather condition's wind, precipitation and air condition.
		/// </summary>
		public void SetWeatherCondition(WeatherConditionGameData condition)
		{
			m_currentCondition = condition;
			if (condition == null)
			{
				return;
			}

			WindSetting wind = new WindSetting();
			wind.Initialize(condition.WindComponent);
			m_wind.SetGoal(wind);

			PrecipitationSetting precipitation = new PrecipitationSetting();
			precipitation.Initialize(condition.PrecipitationComponent);
			m_precipitation.StartTransition(precipitation);

			AirConditionSetting airCondition = new AirConditionSetting();
			airCondition.Initialize(condition.AirConditionsComponent);
			m_airCondition.StartTransition(airCondition);

			UpdateColorLevelsGoal();
		}

		/// <summary>
		/// The colour levels head for those of the goal clouds, precipitation and air condition.
		/// </summary>
		private void UpdateColorLevelsGoal()
		{
			if (m_weatherEffects == null)
			{
				return;
			}
			PostProcessColorLevelsSetting colorLevels = new PostProcessColorLevelsSetting();
			colorLevels.Initialize(
				m_cloudiness.GoalSetting ?? m_cloudiness.CurrentSetting,
				m_precipitation.GoalSetting ?? m_precipitation.CurrentSetting,
				m_airCondition.GoalSetting ?? m_airCondition.CurrentSetting);
			m_colorLevels.SetGoal(colorLevels);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			float deltaTime = Time.deltaTime;
			if (m_conditionTimeRemaining > 0f)
			{
				m_conditionTimeRemaining -= deltaTime;
				if (m_conditionTimeRemaining <= 0f)
				{
					ChooseForecastCondition();
				}
			}
			m_precipitation.Update(deltaTime);
			m_cloudiness.Update(deltaTime);
			m_airCondition.Update(deltaTime);
			m_wind.UpdateProperty(deltaTime);
			m_colorLevels.UpdateProperty(deltaTime);
		}
	}
}
