using System.IO;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Scene naming helpers. A level's native assets (baked lighting and the like) live in a
	/// companion scene named after it with the native assets suffix, present only for some levels.
	/// </summary>
	public static class SceneUtility
	{
		public const string NativeAssetsSuffix = "_NativeAssets";

		public static string GetNativeAssetsSceneName(string levelSceneName, string variant)
		{
			return levelSceneName + NativeAssetsSuffix + variant;
		}

		/// <summary>
		/// The part of a sea map's native assets scene name that a ship placed at the spawn point
		/// adds: the ship prefab's name, since the navigation baked around a ship depends on it.
		/// </summary>
		public static string GetShipNativeAssetsAppend(GameObject spawnPoint, GameData.ShipGameData shipData)
		{
			if (shipData == null || string.IsNullOrEmpty(shipData.ShipPrefab))
			{
				return string.Empty;
			}
			return "_" + Path.GetFileNameWithoutExtension(shipData.ShipPrefab);
		}

		/// <summary>
		/// Whether the level at the path (folder and scene name, under the data folder) has a
		/// native assets scene.
		/// </summary>
		public static bool HasNativeAssetsScene(string levelScenePath)
		{
			return File.Exists(Path.Combine(Application.dataPath, levelScenePath + NativeAssetsSuffix + ".unity"));
		}
	}
}
