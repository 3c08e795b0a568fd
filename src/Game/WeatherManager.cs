using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Runs the weather: a new weather condition gives goal settings for the wind, precipitation,
	/// clouds and air conditions, and the colour levels that follow from them; each blends to its
	/// goal over its transition time, and every frame the wind and colour levels are handed to the
	/// scene's weather effects.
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
		/// Starts the change to the weather condition's wind and precipitation.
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
			m_precipitation.Update(deltaTime);
			m_cloudiness.Update(deltaTime);
			m_airCondition.Update(deltaTime);
			m_wind.UpdateProperty(deltaTime);
			m_colorLevels.UpdateProperty(deltaTime);
		}
	}
}
