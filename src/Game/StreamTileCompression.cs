/*
 * Rebuilds tile textures from JPEG byte assets stored in an asset bundle, then DXT-compresses them
 * on the CPU. LoadTexture builds a path from the level folder, "Textures/", the texture path and
 * the file name, and picks a decoder by tile type. Background, albedo and specular tiles go to
 * LoadTexture_RGBA. Height and normal tiles go to LoadTexture_XY. Any other type is logged and
 * returns null. Each decoder fetches its channel images through LoadJpeg, packs their red channels
 * into one ARGB32 texture, destroys the temporary textures, compresses the result and adds timings
 * and sizes to StreamTileManager.Instance.compressionStats.
 */
using UnityEngine;

namespace Game
{
	//! Loads stream tiles, and faciliates loading of separate components
	public static class StreamTileCompression
	{
		/// <summary>
		/// Suffixes that pick each channel image. RGB and A feed the colour tiles; X and Y feed
		/// height and normal tiles.
		/// </summary>
		private static readonly string postFixRGB = "_RGB.bytes";
		private static readonly string postFixA = "_A.bytes";
		private static readonly string postFixX = "_X.bytes";
		private static readonly string postFixY = "_Y.bytes";

		public static Texture2D LoadTexture(
			StreamTileType streamTileType,
			AssetBundle bundle,
			string levelDataPath,
			string texturePath, string fileName,
			bool outputErrors)
		{
			// For example, level "Levels/A/", texture path "t/" and file "tile" give
			// "Levels/A/Textures/t/tile" before a channel suffix is appended.
			string levelTexturePath = levelDataPath + "Textures/";
			string filePath = levelTexturePath + texturePath + fileName;

			switch (streamTileType)
			{
			case StreamTileType.Background:
			case StreamTileType.Albedo:
			case StreamTileType.Specular:
				return LoadTexture_RGBA(streamTileType, bundle, filePath, fileName, outputErrors);

			case StreamTileType.Height:
			case StreamTileType.Normal:
				return LoadTexture_XY(streamTileType, bundle, filePath, fileName, outputErrors);
			default:
				Debug.Log("StreamTileCompression::LoadTexture() - stream tile type " + streamTileType.ToString() + " not implemented");
				break;
			}

			return null;
		}

		public static Texture2D LoadTexture_RGBA(
			StreamTileType streamTileType,
			AssetBundle bundle,
			string filePath,
			string fileName,
			bool outputErrors)
		{
			// rgb + a
			float jpegStartTime = Time.realtimeSinceStartup;
			int numBytesRGB = 0;
			int numBytesA = 0;
			// The RGB image is required. Without it nothing is built, and null goes back to the
			// caller.
			Texture2D texRGB = LoadJpeg(bundle, filePath + StreamTileCompression.postFixRGB, fileName + StreamTileCompression.postFixRGB, false, out numBytesRGB);
			if (null == texRGB)
			{
				if (outputErrors)
				{
					Debug.LogError("StreamTileCompression::LoadTexture_RGBA() - failed to load RGB jpeg");
				}
				return null;
			}
			Color32[] texRGBPixels = texRGB.GetPixels32();
			// This buffer is sized from the RGB image. Both copy loops index it as row * width +
			// column, so an alpha image must have at least as many pixels.
			Color32[] texRGBAPixels = new Color32[texRGB.width * texRGB.height];

			TextureFormat fmt = TextureFormat.ARGB32;
			Texture2D streamTileTexture = new Texture2D(texRGB.width, texRGB.height, fmt, false, false);

			// fill the RGB channels of the texture
			for (int i = 0; i < streamTileTexture.height; ++i)
			{
				for (int j = 0; j < streamTileTexture.width; ++j)
				{
					int index = i * streamTileTexture.width + j;
					texRGBAPixels[index] = texRGBPixels[index];
				}
			}
			// The pixels are already copied into the array, so the decoded JPEG texture is
			// destroyed immediately instead of waiting for unloading.
			GameObject.DestroyImmediate(texRGB);
			streamTileTexture.name = "DecompressedStreamTileRGBA";

			// load the optional alpha channel
			Texture2D texA = LoadJpeg(bundle, filePath + StreamTileCompression.postFixA, fileName + StreamTileCompression.postFixA, false, out numBytesA);

			// The alpha image is optional. When it is missing, each pixel keeps the alpha that
			// came from the RGB image's pixels.
			bool bHasFullRes = (texA != null);
			if (bHasFullRes)
			{
				Color32[] texAPixels = null;
				texAPixels = texA.GetPixels32();
				// add alpha channel
				for (int i = 0; i < streamTileTexture.height; ++i)
				{
					for (int j = 0; j < streamTileTexture.width; ++j)
					{
						int index = i * streamTileTexture.width + j;
						Color32 a = texAPixels[index];
						// Only the alpha image's red channel is read, and it becomes this pixel's
						// alpha.
						texRGBAPixels[index].a = a.r;
					}
				}
				GameObject.DestroyImmediate(texA);
			}

			// set pixel data for uncompressed texture
			streamTileTexture.SetPixels32(texRGBAPixels);
			// Apply uploads the merged pixels. The JPEG timer therefore covers decoding, merging
			// and upload together.
			streamTileTexture.Apply();
			StreamTileManager.Instance.compressionStats.jpegTime += (Time.realtimeSinceStartup - jpegStartTime);

			// dxt compress the texture
			float dxtStartTime = Time.realtimeSinceStartup;
			// Converts the texture in place to a DXT format. The false argument requests the
			// faster, lower-quality mode.
			streamTileTexture.Compress(false);
			StreamTileManager.Instance.compressionStats.dxtTime += (Time.realtimeSinceStartup - dxtStartTime);

			StreamTileManager.Instance.compressionStats.jpegSize += (numBytesRGB + numBytesA);
			// dxtSize counts one byte per pixel and texMemSize counts four. A 256x256 tile adds
			// 65536 and 262144 respectively.
			StreamTileManager.Instance.compressionStats.dxtSize += streamTileTexture.width * streamTileTexture.height;
			StreamTileManager.Instance.compressionStats.texMemSize += streamTileTexture.width * streamTileTexture.height * 4;

			return streamTileTexture;
		}

		public static Texture2D LoadTexture_XY(
			StreamTileType streamTileType,
			AssetBundle bundle,
			string filePath, string fileName,
			bool outputErrors)
		{
			Texture2D texX = null;
			Texture2D texY = null;

			// x
			float jpegStartTime = Time.realtimeSinceStartup;
			int numBytesX = 0;
			int numBytesY = 0;
			texX = LoadJpeg(bundle, filePath + StreamTileCompression.postFixX, fileName + StreamTileCompression.postFixX, false, out numBytesX);
			if (null == texX)
			{
				if (outputErrors)
				{
					Debug.LogError("StreamTileCompression::LoadTexture_XY() - failed to load X jpeg for " + streamTileType.ToString());
				}
				return null;
			}

			// y
			texY = LoadJpeg(bundle, filePath + StreamTileCompression.postFixY, fileName + StreamTileCompression.postFixY, false, out numBytesY);
			if (null == texY)
			{
				if (outputErrors)
				{
					Debug.LogError("StreamTileCompression::LoadTexture_XY() - failed to load Y jpeg for " + streamTileType.ToString());
				}
				// X is freed before giving up, so a missing Y image leaves no decoded texture
				// behind.
				GameObject.DestroyImmediate(texX);
				return null;
			}

			Color32[] texXPixels = texX.GetPixels32();
			Color32[] texYPixels = texY.GetPixels32();
			Color32[] texXYPixels = new Color32[texX.width * texX.height];
			TextureFormat fmt = TextureFormat.ARGB32;
			bool linearSpace = true;
			// The last constructor argument is true, so XY values are stored as linear data with
			// no sRGB conversion, unlike the colour path.
			Texture2D streamTileTexture = new Texture2D(texX.width, texX.height, fmt, false, linearSpace);

			// copy XY channels into alpha/green
			for (int i = 0; i < streamTileTexture.height; ++i)
			{
				for (int j = 0; j < streamTileTexture.width; ++j)
				{
					int index = i * streamTileTexture.width + j;
					// X goes to alpha, Y goes to green, and red and blue are zeroed. An X red of
					// 200 with a Y red of 90 gives (r 0, g 90, b 0, a 200).
					texXYPixels[index].a = texXPixels[index].r;
					texXYPixels[index].g = texYPixels[index].r;
					texXYPixels[index].r = 0;
					texXYPixels[index].b = 0;
				}
			}
			GameObject.DestroyImmediate(texX);
			GameObject.DestroyImmediate(texY);
			streamTileTexture.name = "DecompressedStreamTileXY";

			// set pixel data for uncompressed texture
			streamTileTexture.SetPixels32(texXYPixels);
			streamTileTexture.Apply();
			StreamTileManager.Instance.compressionStats.jpegTime += (Time.realtimeSinceStartup - jpegStartTime);

			// dxt compress the texture
			float dxtStartTime = Time.realtimeSinceStartup;
			streamTileTexture.Compress(false);
			StreamTileManager.Instance.compressionStats.dxtTime += (Time.realtimeSinceStartup - dxtStartTime);

			StreamTileManager.Instance.compressionStats.jpegSize += (numBytesX + numBytesY);
			StreamTileManager.Instance.compressionStats.dxtSize += streamTileTexture.width * streamTileTexture.height;
			StreamTileManager.Instance.compressionStats.texMemSize += streamTileTexture.width * streamTileTexture.height * 4;

			return streamTileTexture;
		}

		static Texture2D LoadJpeg(AssetBundle bundle, string filePath, string fileName, bool markNonReadable, out int numBytes)
		{
			TextAsset jpegAsset = null;
			// Without a bundle the asset stays null, and the method reports failure with zero
			// bytes.
			if (null != bundle)
			{
				jpegAsset = bundle.LoadAsset(fileName, typeof(TextAsset)) as TextAsset;
			}
			if (null != jpegAsset)
			{
				// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
				// image.
				Texture2D retTex = new Texture2D(2, 2);
				retTex.name = "DecompressedStreamTile";
				retTex.LoadImage(jpegAsset.bytes, markNonReadable);
				// numBytes is the compressed file size, which callers add to jpegSize.
				numBytes = jpegAsset.bytes.Length;
				return retTex;
			}
			numBytes = 0;
			return null;
		} // end of LoadJpeg()
	} //-- end of class
} //-- end of namespace
