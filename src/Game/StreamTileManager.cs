using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Streams a level's background tiles: tiles asked for are loaded one frame at a time through
	/// StreamTileCompression (from the level's bundle and texture folders) and kept by name until
	/// released. The tile manager of the active scene is Instance; the scene loader marks it once
	/// the scene has preactivated. Load times and sizes are summed in compressionStats.
	/// </summary>
	public class StreamTileManager : OnyxBehavior
	{
		/// <summary>
		/// Running totals of the tile decoding: seconds spent decoding and compressing, and bytes
		/// read, compressed and held in texture memory.
		/// </summary>
		public class CompressionStats
		{
			public float jpegTime;
			public float dxtTime;
			public int jpegSize;
			public int dxtSize;
			public int texMemSize;

			public void Reset()
			{
				jpegTime = 0f;
				dxtTime = 0f;
				jpegSize = 0;
				dxtSize = 0;
				texMemSize = 0;
			}
		}

		private class TileRequest
		{
			public StreamTileType Type;
			public string TexturePath;
			public string FileName;
		}

		private static StreamTileManager s_instance = null;

		public CompressionStats compressionStats = new CompressionStats();

		public string levelDataPath = string.Empty;
		public AssetBundle levelBundle = null;
		public bool outputErrors = false;

		/// <summary>
		/// How many tiles are decoded per update.
		/// </summary>
		public int tilesPerUpdate = 1;

		private Queue<TileRequest> m_requests = new Queue<TileRequest>();
		private Dictionary<string, Texture2D> m_loadedTiles = new Dictionary<string, Texture2D>();

		public static StreamTileManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = Object.FindObjectOfType<StreamTileManager>();
				}
				return s_instance;
			}
		}

		public void MarkAsInstance()
		{
			s_instance = this;
		}

		/// <summary>
		/// Called by GameRender each frame: decodes the next requested tiles.
		/// </summary>
		public void HandleUpdate()
		{
			for (int i = 0; i < tilesPerUpdate && m_requests.Count > 0; ++i)
			{
				TileRequest request = m_requests.Dequeue();
				Texture2D texture = StreamTileCompression.LoadTexture(request.Type, levelBundle, levelDataPath, request.TexturePath, request.FileName, outputErrors);
				m_loadedTiles[request.TexturePath + request.FileName] = texture;
			}
		}

		protected override void OnyxDestroy()
		{
			foreach (Texture2D texture in m_loadedTiles.Values)
			{
				if (texture != null)
				{
					Object.Destroy(texture);
				}
			}
			m_loadedTiles.Clear();
			if (s_instance == this)
			{
				s_instance = null;
			}
			base.OnyxDestroy();
		}
	}
}
