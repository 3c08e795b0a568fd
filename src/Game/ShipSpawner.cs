/*
 * Spawns ships at points in the scene. Each ShipSpawnPoint picks ship data by SpawnType, loads the
 * prefab, and rotates and places it so that a matching ShipSpawnAnchor lands on the point. It can
 * also bind the ship to another transform and generate its appearance. During preactivation,
 * ShipSpawner builds the native assets scene name from per-point fragments and loads that scene
 * additively on sea maps. It then runs every point's spawn routine in list order, parents each
 * spawned ship under itself, and unloads the scene again when destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Onyx;

namespace Game
{
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class ShipSpawnAnchor : OnyxBehavior
	{
		/// <summary>
		/// Placed inside ship prefabs; a spawn point whose AnchorType matches uses this object's
		/// position as the ship's attach point.
		/// </summary>
		public ShipSpawnAnchorType AnchorType;
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	[Serializable]
	public class ShipSpawnPoint
	{
		public Transform SpawnPoint;
		public Transform SpawnParentOverride;
		public GameData.ShipSpawnType SpawnType;
		public GameData.ShipGameDataReference OverrideSpawn;

		[Tooltip("If the ship spawning at this point would block visuals, it can be tagged as blocking and will automatically hide any meshes tagged to hide when blocking.")]
		public bool IsBlocking;

		/// <summary>
		/// None puts the ship's own origin on the spawn point; any other value looks for a matching
		/// ShipSpawnAnchor in the spawned ship.
		/// </summary>
		public ShipSpawnAnchorType AnchorType = ShipSpawnAnchorType.None;
		public GameData.ShipMovementType SailingType;

		public GameObject SpawnedShip;
		
		/// <summary>
		/// Set only after a prefab loads, so failed attempts can be retried; Reset clears it to
		/// allow another spawn.
		/// </summary>
		bool m_spawned = false;
		
		///////////////////////////////////////////////////////////////////////////////////////
		public GameData.ShipGameData GetShipDataToSpawn()
		{
			// Returns only the ship data, which preactivation uses for the scene name, while
			// GetShipToSpawn builds the ShipConfiguration for the actual spawn.
			switch (SpawnType)
			{
				case GameData.ShipSpawnType.Player:
					return ShipManager.Instance.ActiveShipType;
					
				case GameData.ShipSpawnType.Encounter:
					return RandomEncounterManager.Instance.GetEncounterShip();
					
				// Override and Always both take OverrideSpawn's data and are handled the same way
				// here.
				case GameData.ShipSpawnType.Override:
				case GameData.ShipSpawnType.Always:
					return OverrideSpawn.Data;
					
				default:
					throw new ArgumentOutOfRangeException("SpawnType");
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////
		public ShipConfiguration GetShipToSpawn()
		{
			switch (SpawnType)
			{
				case GameData.ShipSpawnType.Player:
					return ShipManager.Instance.GetActivePlayerShip();
					
				case GameData.ShipSpawnType.Encounter:
					GameData.ShipGameData encounterShip = RandomEncounterManager.Instance.GetEncounterShip();
					// An encounter with no ship shows a ten-second on-screen warning for design
					// and returns null, which SpawnShipRoutine treats as nothing to spawn.
					if (!DataObject.IsNullOrEmpty(encounterShip))
					{
						return new ShipConfiguration(encounterShip);
					}

					UIDebug.LogOnScreenWarning(
						"Random encounter '" + RandomEncounterManager.Instance.ActiveEncounter.DebugName +
					    "' does not have a ship to spawn.",
						UIDebug.Department.Design,
						10.0f);

					return null;
					
				case GameData.ShipSpawnType.Override:
				case GameData.ShipSpawnType.Always:
					return new ShipConfiguration(OverrideSpawn.Data);
					
				default:
					throw new ArgumentOutOfRangeException("SpawnType");
			}
		}
		
		
		///////////////////////////////////////////////////////////////////////////////////////
		public void Reset()
		{
			m_spawned = false;
		}

		///////////////////////////////////////////////////////////////////////////////////////
		public GameObject SpawnShip(bool generateVisuals = true)
		{
	        IEnumerator spawnRoutine = SpawnShipRoutine(generateVisuals);
			// Drains the routine within the current call and discards whatever it yields, so the
			// ship and its visuals are finished when this returns.
			while (spawnRoutine.MoveNext()) {} // ensure this is synchronous
		    return SpawnedShip;
		}

		///////////////////////////////////////////////////////////////////////////////////////
		public IEnumerator SpawnShipRoutine(bool generateVisuals = true)
		{
			// Each point spawns once; later calls end at once until Reset.
			if (m_spawned)
			{
				yield break;
			}

		    ShipConfiguration ship = GetShipToSpawn();
			if (ship != null && !String.IsNullOrEmpty(ship.ShipData.ShipPrefab))
			{
				SpawnedShip = ResourceManager.LoadAsset(ship.ShipData.ShipPrefab, AssetBundleHint.Ships, true) as GameObject;
				if (SpawnedShip != null)
				{
					m_spawned = true;
					
					// Rotation is set before the anchor is measured, so the offset comes from the
					// rotated ship.
					SpawnedShip.transform.rotation = SpawnPoint.rotation;

					Vector3 offset = Vector3.zero;
					if (AnchorType != ShipSpawnAnchorType.None) {
						ShipSpawnAnchor[] anchors = SpawnedShip.GetComponentsInChildren<ShipSpawnAnchor>();
						for (int i = 0; i < anchors.Length; i++) {
							if (anchors[i].AnchorType == AnchorType) {
								// The first child anchor of the same type wins. Example: a ship at
								// the origin with its anchor at (0,0,5) gives offset (0,0,-5);
								// with the spawn point at (10,0,0), the ship goes to (10,0,-5) and
								// the anchor sits exactly on the point.
								offset = SpawnedShip.transform.position - anchors[i].transform.position;
								break;
							}
						}
					}
					
					SpawnedShip.transform.position = SpawnPoint.transform.position + offset;
					
					// With a parent override, a MatchTransform (reused if one is present) follows
					// that transform with the same anchor offset.
					if (SpawnParentOverride != null)
					{
						MatchTransform mt = SpawnedShip.GetComponent<MatchTransform>();
						if (mt == null)
						{
							mt = SpawnedShip.AddComponent<MatchTransform>();
						}
						mt.DesiredTransform = SpawnParentOverride;
						mt.SetOffset(offset);
					}
					
					// generate the ship's name texture
					ShipAppearance shipInfo = SpawnedShip.GetComponent<ShipAppearance>();
					if (shipInfo != null)
					{
                        // Appearance is set up only when visuals are requested, and the generation
                        // routine's yields are passed through so callers can spread the work over
                        // frames.
                        if ( generateVisuals )
                        {
                            shipInfo.InitData(ship, IsBlocking, SailingType);
                            IEnumerator shipRoutine = shipInfo.GenerateRoutine();
                            while (shipRoutine.MoveNext())
                            {
                                yield return shipRoutine.Current;
                            }
                        }
					}
				}
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class ShipSpawner : OnyxBehavior
	{
		public List<ShipSpawnPoint> ShipSpawns = new List<ShipSpawnPoint>();
		
        /// <summary>
        /// Empty until a sea map loads its native assets scene; OnyxDestroy unloads only when it is
        /// set.
        /// </summary>
        string m_nativeAssetsSceneName = string.Empty;
        
		///////////////////////////////////////////////////////////////////////////////////////
		protected override IEnumerator PreactivateRoutine()
		{
			// Each point with a SpawnPoint and non-empty ship data adds its fragment, in list
			// order, to form the native assets scene name.
			string navTag = "";
			for (int i = 0; i < ShipSpawns.Count; i++)
			{
				if (ShipSpawns[i].SpawnPoint == null)
				{
					 continue;
				} 
				
				GameData.ShipGameData shipData = ShipSpawns[i].GetShipDataToSpawn();
				if (!DataObject.IsNullOrEmpty(shipData))
				{
					navTag += SceneUtility.GetShipNativeAssetsAppend(ShipSpawns[i].SpawnPoint.gameObject, shipData);
				}
			}

			Scene sceneObj = gameObject.scene;
			GameData.MapGameData objectMap = WorldMap.GetMapDataBySceneName(sceneObj.name);
			
			// Only sea maps load the extra scene; the single yield gives the additive load a frame
			// before ships spawn.
			if (objectMap.IsSeaMap)
			{
                m_nativeAssetsSceneName = SceneUtility.GetNativeAssetsSceneName(sceneObj.name, navTag);
				SceneManager.LoadScene(m_nativeAssetsSceneName, LoadSceneMode.Additive);
				yield return null;
			}
            
            IEnumerator routine = SpawnShipsRoutine();
            while ( routine.MoveNext() )
            {
                yield return routine.Current;   
            }
		}

		///////////////////////////////////////////////////////////////////////////////////////
		protected override void OnyxDestroy()
		{
            if ( !string.IsNullOrEmpty(m_nativeAssetsSceneName) )
            {
                SceneManager.UnloadSceneAsync(m_nativeAssetsSceneName);
            }
			base.OnyxDestroy();
		}
		
		///////////////////////////////////////////////////////////////////////////////////////
		public IEnumerator SpawnShipsRoutine()
		{
			for (int i = 0; i < ShipSpawns.Count; i++)
			{
                IEnumerator spawnEnumerator = ShipSpawns[i].SpawnShipRoutine();
                while (spawnEnumerator.MoveNext())
                {
                    yield return spawnEnumerator.Current;
                }
				
				// Ships are parented to the spawner only after their routine finishes, and points
				// that spawned nothing are skipped.
				if (ShipSpawns[i].SpawnedShip)
                {
					ShipSpawns[i].SpawnedShip.transform.parent = gameObject.transform;
                }		
			}
		}
	}
}
