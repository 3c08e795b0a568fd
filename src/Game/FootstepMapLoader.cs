using System;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The level's footstep map: a texture laid over the ground from its origin across its size
	/// (x and z), whose colours stand for ground materials. A point off the map, or a colour that
	/// names no material, gives the default material.
	/// </summary>
	public class FootstepMapLoader : SingletonBehavior<FootstepMapLoader>
	{
		[Serializable]
		public class MaterialColor
		{
			public Color Color = Color.black;
			public GroundMaterialType Material = GroundMaterialType.Default;
		}

		public Texture2D FootstepMap = null;
		public Vector3 MapOrigin = Vector3.zero;
		public Vector2 MapSize = new Vector2(1f, 1f);
		public MaterialColor[] Materials = new MaterialColor[0];
		public GroundMaterialType DefaultMaterial = GroundMaterialType.Default;

		/// <summary>
		/// How far (in summed colour channels) a map colour may be from a material's colour.
		/// </summary>
		public float ColorTolerance = 0.1f;

		public GroundMaterialType GetMaterialAtPoint(Vector3 point)
		{
			if (FootstepMap == null || MapSize.x <= 0f || MapSize.y <= 0f)
			{
				return DefaultMaterial;
			}
			float u = (point.x - MapOrigin.x) / MapSize.x;
			float v = (point.z - MapOrigin.z) / MapSize.y;
			if (u < 0f || u >= 1f || v < 0f || v >= 1f)
			{
				return DefaultMaterial;
			}
			Color pixel = FootstepMap.GetPixel((int)(u * FootstepMap.width), (int)(v * FootstepMap.height));

			GroundMaterialType material = DefaultMaterial;
			float closest = ColorTolerance;
			for (int i = 0; i < Materials.Length; ++i)
			{
				Color c = Materials[i].Color;
				float difference = Mathf.Abs(c.r - pixel.r) + Mathf.Abs(c.g - pixel.g) + Mathf.Abs(c.b - pixel.b);
				if (difference <= closest)
				{
					closest = difference;
					material = Materials[i].Material;
				}
			}
			return material;
		}
	}
}
