/*
 * Names the player's on/off options and gives each one's starting value. GameMode sizes its flag
 * array by COUNT, indexes it by each member's integer value and stores each flag under the
 * member's name, so renaming a member changes its saved key.
 */
namespace Game
{
	/// <summary>
	/// The names of the player's on/off options, and the value each starts with. Analytics start
	/// off: they are switched on only when the player agrees.
	/// </summary>
	public static class GameOption
	{
		public enum BoolOption
		{
			AMBIENT_LIFE_ENABLED,
			AMBIENT_OCCLUSION_ENABLED,
			ANALYTICS_ENABLED,
			AOE_HIGHLIGHTING,
			AUTO_LEVEL_COMPANIONS,
			BIG_HEADS,
			BUOYANT_OBJECTS_ENABLED,
			CAMERA_SEA_BOB,
			CLIP_CURSOR,
			COLORBLIND_MODE,
			COMBAT_TOOLTIPS_UI,
			DEVELOPER_COMMENTARY,
			DISABLE_PARTY_MOVEMENT_STOP_ON_ENGAGEMENT,
			DISPLAY_COMPANION_RELATIONSHIP_INFO,
			DISPLAY_INTERACTION_QUALIFIER,
			DISPLAY_PERSONALITY_REPUTATION_INDICATORS,
			DISPLAY_RELATIVE_DEFENSES,
			DISPLAY_UNQUALIFIED_INTERACTIONS,
			FDR_GLOW_ENABLED,
			FOOTSTEP_EFFECTS,
			FXAA,
			GIBS,
			HAIR_TRANSPARENCY,
			HIDE_CIRCLES,
			HIDE_OFFSCREEN_POINTERS,
			LIGATURES,
			LIGHTS,
			OCEAN_HIGH_QUALITY,
			QUEST_UPDATES_UI,
			SCREEN_EDGE_SCROLLING,
			SEA_SHANTIES,
			SHADOW_MAPS_HIGH_QUALITY,
			SHOW_DIFFICULTY_INDICATORS,
			SHOW_NEWS,
			SHOW_TUTORIALS,
			SOLID_HUD,
			VEGETATION,
			VSYNC,
			WEATHER_EFFECTS,
			/// <summary>
			/// COUNT is not an option: it stays last so that its value equals the number of
			/// options.
			/// </summary>
			COUNT,
		}

		public static bool GetDefault(BoolOption option)
		{
			// Nine options start off; every other member, including any newly added one, starts
			// on.
			switch (option)
			{
				case BoolOption.ANALYTICS_ENABLED:
				case BoolOption.BIG_HEADS:
				case BoolOption.COLORBLIND_MODE:
				case BoolOption.DEVELOPER_COMMENTARY:
				case BoolOption.DISABLE_PARTY_MOVEMENT_STOP_ON_ENGAGEMENT:
				case BoolOption.HIDE_CIRCLES:
				case BoolOption.HIDE_OFFSCREEN_POINTERS:
				case BoolOption.SOLID_HUD:
				case BoolOption.CLIP_CURSOR:
					return false;
				default:
					return true;
			}
		}
	}
}
