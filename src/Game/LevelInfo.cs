using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// The level's render layout: the background quad the level is painted on (its corner, its two
	/// axes and their lengths), the height range of the terrain, and whether the level is lit as an
	/// exterior or an interior. The level info of the active scene is Instance; the scene loader
	/// marks it once the scene has preactivated.
	/// </summary>
	public class LevelInfo : OnyxBehavior
	{
		public enum Lighting
		{
			Exterior,
			Interior,
		}

		private static LevelInfo s_instance = null;

		public Lighting m_lighting = Lighting.Exterior;

		public Vector3 m_backgroundQuadOrigin = Vector3.zero;
		public Vector3 m_backgroundQuadAxisX = Vector3.right;
		public Vector3 m_backgroundQuadAxisY = Vector3.up;
		public float m_backgroundQuadWidth = 1f;
		public float m_backgroundQuadHeight = 1f;

		public float m_HeightRange_Min = 0f;
		public float m_HeightRange_Max = 1f;

		/// <summary>
		/// The active scene's level info; before a scene marks one, any level info found.
		/// </summary>
		public static LevelInfo Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = Object.FindObjectOfType<LevelInfo>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Makes this the level info of the active scene.
		/// </summary>
		public void MarkAsInstance()
		{
			s_instance = this;
		}

		protected override void OnyxDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
			base.OnyxDestroy();
		}
	}
}
