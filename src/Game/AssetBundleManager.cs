using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the open asset bundles, each under the hash of the name it was opened with, and
	/// loads assets from a list of them. A hash of 0 means "not opened".
	/// </summary>
	public class AssetBundleManager
	{
		private string m_basePath = string.Empty;
		private Dictionary<int, AssetBundle> m_assetBundles = new Dictionary<int, AssetBundle>();

		public AssetBundleManager()
		{
		}

		/// <summary>
		/// Bundles opened by name alone are looked for in this folder, under the data folder.
		/// </summary>
		public void Init(string basePath)
		{
			m_basePath = Path.Combine(Application.dataPath, basePath);
		}

		public int OpenAssetBundle(string name)
		{
			return OpenAssetBundle(name, Path.Combine(m_basePath, name));
		}

		/// <summary>
		/// Returns the bundle's hash, or 0 when the file does not exist. Opening a name twice
		/// returns the bundle already open.
		/// </summary>
		public int OpenAssetBundle(string name, string path)
		{
			int hash = name.ToLowerInvariant().GetHashCode();
			if (m_assetBundles.ContainsKey(hash))
			{
				return hash;
			}
			if (!File.Exists(path))
			{
				return 0;
			}
			AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
			if (assetBundle == null)
			{
				return 0;
			}
			m_assetBundles.Add(hash, assetBundle);
			return hash;
		}

		/// <summary>
		/// The first bundle in the list that yields the asset wins; null when none does or the
		/// list is null.
		/// </summary>
		public Object LoadAsset(string assetPath, List<int> hashes)
		{
			if (hashes == null)
			{
				return null;
			}
			for (int i = 0; i < hashes.Count; ++i)
			{
				AssetBundle assetBundle;
				if (m_assetBundles.TryGetValue(hashes[i], out assetBundle))
				{
					Object asset = assetBundle.LoadAsset(assetPath);
					if (asset != null)
					{
						return asset;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Never null: the request comes from the first bundle that contains the asset, else from
		/// the first bundle in the list, else it is a finished request with no asset.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string assetPath, List<int> hashes)
		{
			AssetBundle first = null;
			if (hashes != null)
			{
				for (int i = 0; i < hashes.Count; ++i)
				{
					AssetBundle assetBundle;
					if (m_assetBundles.TryGetValue(hashes[i], out assetBundle))
					{
						if (assetBundle.Contains(assetPath))
						{
							return assetBundle.LoadAssetAsync(assetPath);
						}
						if (first == null)
						{
							first = assetBundle;
						}
					}
				}
			}
			return first != null ? first.LoadAssetAsync(assetPath) : new AssetBundleRequest();
		}

		public string[] GetAllAssetNames(int hash)
		{
			AssetBundle assetBundle;
			if (m_assetBundles.TryGetValue(hash, out assetBundle))
			{
				return assetBundle.GetAllAssetNames();
			}
			return new string[0];
		}

		public void CloseAllAssetBundles(bool unloadAllLoadedObjects)
		{
			foreach (AssetBundle assetBundle in m_assetBundles.Values)
			{
				assetBundle.Unload(unloadAllLoadedObjects);
			}
			m_assetBundles.Clear();
		}
	}
}
