using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// The scene's day and night lighting: a light colour and intensity for day, dusk, night and
	/// dawn (the weather's colour levels write them), blended by the world time of day. Dawn is the
	/// hour before the day starts and the hour after, dusk the same about the start of night. The
	/// renderer asks it to upload the result as global shader values and tints the sun with it.
	/// </summary>
	public class DayNightRender : OnyxBehavior
	{
		public Color lightColorDay = new Color(1f, 0.9372549f, 0.8f);
		public Color lightColorDusk = new Color(1f, 0.87058824f, 0.77254903f);
		public Color lightColorNight = new Color(0.29803923f, 0.5137255f, 0.6901961f);
		public Color lightColorDawn = new Color(1f, 0.87058824f, 0.77254903f);

		public float lightIntensityDay = 1f;
		public float lightIntensityDusk = 1f;
		public float lightIntensityNight = 1f;
		public float lightIntensityDawn = 1f;

		/// <summary>
		/// The colour lookup tables the post process blends between; with none the renderer's
		/// tables stay.
		/// </summary>
		public Texture3D colorLutDay = null;
		public Texture3D colorLutNight = null;

		private Color m_currentLightColor = Color.white;
		private float m_currentLightIntensity = 1f;
		private float m_nightBlend = 0f;

		/// <summary>
		/// The light colour of the time of day, times its intensity.
		/// </summary>
		public Color CurrentLightColor
		{
			get { return m_currentLightColor * m_currentLightIntensity; }
		}

		/// <summary>
		/// Works out the lighting of the time of day in hours.
		/// </summary>
		public void UpdateLighting(float hours, float dayStartHour, float nightStartHour)
		{
			Color color;
			float intensity;
			if (Mathf.Abs(hours - dayStartHour) < 1f)
			{
				// Night to dawn before the day starts, dawn to day after.
				float t = hours - dayStartHour;
				if (t < 0f)
				{
					color = Color.Lerp(lightColorNight, lightColorDawn, t + 1f);
					intensity = Mathf.Lerp(lightIntensityNight, lightIntensityDawn, t + 1f);
					m_nightBlend = 1f - (t + 1f) * 0.5f;
				}
				else
				{
					color = Color.Lerp(lightColorDawn, lightColorDay, t);
					intensity = Mathf.Lerp(lightIntensityDawn, lightIntensityDay, t);
					m_nightBlend = 0.5f - t * 0.5f;
				}
			}
			else if (Mathf.Abs(hours - nightStartHour) < 1f)
			{
				float t = hours - nightStartHour;
				if (t < 0f)
				{
					color = Color.Lerp(lightColorDay, lightColorDusk, t + 1f);
					intensity = Mathf.Lerp(lightIntensityDay, lightIntensityDusk, t + 1f);
					m_nightBlend = (t + 1f) * 0.5f;
				}
				else
				{
					color = Color.Lerp(lightColorDusk, lightColorNight, t);
					intensity = Mathf.Lerp(lightIntensityDusk, lightIntensityNight, t);
					m_nightBlend = 0.5f + t * 0.5f;
				}
			}
			else if (hours > dayStartHour && hours < nightStartHour)
			{
				color = lightColorDay;
				intensity = lightIntensityDay;
				m_nightBlend = 0f;
			}
			else
			{
				color = lightColorNight;
				intensity = lightIntensityNight;
				m_nightBlend = 1f;
			}
			m_currentLightColor = color;
			m_currentLightIntensity = intensity;
		}

		/// <summary>
		/// Updates the lighting from the world time (midday when there is none) and uploads the
		/// tint colour, the blend between the day and night tables, and the tables if it has them.
		/// </summary>
		public void SetGlobalShaderProperties()
		{
			WorldTime worldTime = WorldTime.Instance;
			if (worldTime != null && worldTime.CurrentTime != null)
			{
				UpdateLighting(worldTime.CurrentTime.GetTimeAsHours(), worldTime.DayStartHour, worldTime.NightStartHour);
			}
			else
			{
				UpdateLighting(12f, 6f, 20f);
			}

			Texture3D lutDay = colorLutDay;
			Texture3D lutNight = colorLutNight != null ? colorLutNight : colorLutDay;
			int lutSize = lutDay != null ? lutDay.width : 16;
			ResourceManager.SetGlobalShaderVector("Game_DayNight_Parameters", new Vector4((lutSize - 1) / (1.0f * lutSize), 1.0f / (2.0f * lutSize), m_nightBlend, 0.0f));
			ResourceManager.SetGlobalShaderColor("Game_DayNight_TintColor", CurrentLightColor);
			if (lutDay != null)
			{
				ResourceManager.SetGlobalShaderTexture("Game_DayNight_ColorLut0", lutDay);
				ResourceManager.SetGlobalShaderTexture("Game_DayNight_ColorLut1", lutNight);
			}
		}
	}
}
