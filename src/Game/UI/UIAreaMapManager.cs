using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The area map window: the level's background picture fitted into the window. The picture
	/// fills AreaMapWidthFillPercentage by AreaMapHeightFillPercentage of the map widget (in the
	/// widget's local units), keeping the level's aspect ratio.
	/// </summary>
	public class UIAreaMapManager : UISingletonHudWindow<UIAreaMapManager>
	{
		[Tooltip("The texture that shows the level's background picture.")]
		public UITexture MapTexture;

		[Tooltip("The largest size the picture may take in the window, in pixels.")]
		public Vector2 MaxMapSize = new Vector2(1024f, 768f);

		/// <summary>
		/// The picture's width in the map widget's local units.
		/// </summary>
		public float AreaMapWidthFillPercentage { get; private set; } = 1f;

		/// <summary>
		/// The picture's height in the map widget's local units.
		/// </summary>
		public float AreaMapHeightFillPercentage { get; private set; } = 1f;

		protected override void Show()
		{
			base.Show();
			FitMap();
		}

		/// <summary>
		/// Sizes the picture to the level's aspect ratio within MaxMapSize.
		/// </summary>
		public void FitMap()
		{
			LevelInfo levelInfo = LevelInfo.Instance;
			if (levelInfo == null || levelInfo.m_backgroundQuadWidth <= 0f || levelInfo.m_backgroundQuadHeight <= 0f)
			{
				AreaMapWidthFillPercentage = 1f;
				AreaMapHeightFillPercentage = 1f;
				return;
			}
			float aspect = levelInfo.m_backgroundQuadWidth / levelInfo.m_backgroundQuadHeight;
			float width = MaxMapSize.x;
			float height = width / aspect;
			if (height > MaxMapSize.y)
			{
				height = MaxMapSize.y;
				width = height * aspect;
			}
			if (MapTexture != null)
			{
				Vector3 scale = MapTexture.transform.localScale;
				AreaMapWidthFillPercentage = (scale.x != 0f) ? width / scale.x : 1f;
				AreaMapHeightFillPercentage = (scale.y != 0f) ? height / scale.y : 1f;
			}
			else
			{
				AreaMapWidthFillPercentage = 1f;
				AreaMapHeightFillPercentage = 1f;
			}
		}
	}
}
