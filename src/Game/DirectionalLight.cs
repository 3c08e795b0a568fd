using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Marks a directional light's role in the level; the renderer tints and shadows with the
	/// Main one (the sun).
	/// </summary>
	public class DirectionalLight : OnyxBehavior
	{
		public enum DirectionLightType
		{
			Main,
			Secondary,
		}

		public DirectionLightType LightType = DirectionLightType.Main;
	}
}
