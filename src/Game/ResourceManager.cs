/*
 * Loads game content at startup and on demand: JSON data bundles for game data, AI behaviors, AI
 * decision trees, global scripts, quests and chatter, and Unity asset bundles grouped by
 * AssetBundleHint. Init runs once and loads game data before the AI bundles, whose components
 * resolve references through s_gameDataManager, then opens the asset bundles and records each
 * hint's bundle hashes. Each loader reads the package locations in order and the override
 * directory last, so later files add to or replace earlier data. Loaded assets are cached weakly
 * by lower-cased file name, and the instantiate, destroy and add-component helpers keep
 * InstanceID, Persistence and OnyxBehavior state in step.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Onyx;
using Game.AI;
using Game.GameData;

using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;
using OEIFormats.Tools;

namespace Game
{
    public static class ResourceManager
    {
        /// <summary>
        /// Read only by Init, which hands it to s_assetBundleManager.Init before any bundle is
        /// opened; later changes are not read again by this class.
        /// </summary>
        public static string BasePath = "assetbundles";
        /// <summary>
        /// Raised by ReloadGameDataBundle with the reloaded file's path, after the bundle's objects
        /// have been merged and relinked; it is not raised when the file is missing or when loading
        /// throws.
        /// </summary>
        public static OnyxEvent<string> OnGameDataReloaded = new OnyxEvent<string>();

        /// <summary>
        /// Maps a lower-cased file name without extension to a WeakReference to the loaded source
        /// asset, so a cache entry alone does not keep the managed object alive. Entries whose
        /// target is gone or destroyed are dropped lazily by LoadAsset, LoadAssetFromAsyncRequest
        /// and RemoveNullEntriesFromAssetCache. The constructor argument is only the initial
        /// capacity.
        /// </summary>
        private static Dictionary<string, WeakReference> s_loadedAssets = new Dictionary<string, WeakReference>(15000);
        /// <summary>
        /// In-flight async loads keyed the same way as s_loadedAssets, so a second LoadAssetAsync
        /// for the same name gets the existing request instead of starting another; entries leave
        /// through LoadAssetFromAsyncRequest or StopAssetAsyncRequest.
        /// </summary>
        private static Dictionary<string, AssetBundleRequest> s_asyncAssetRequests = new Dictionary<string, AssetBundleRequest>(100);
        /// <summary>
        /// Scratch list for the cache-clearing methods: keys are gathered here while the dictionary
        /// is enumerated and removed afterwards, because changing a Dictionary during foreach
        /// throws. Each method clears it before returning, so it is empty between calls.
        /// </summary>
        private static List<string> s_clearAssetList = new List<string>();
        /// <summary>
        /// For each hint registered in Init, the hashes of the bundles LoadAssetBundles opened,
        /// package bundles first and override bundles after. A hint whose bundles all failed maps
        /// to an empty list; a hint never registered has no entry, so TryGetValue yields null.
        /// </summary>
        private static Dictionary<AssetBundleHint, List<int>> s_bundleHashLookup = DictionaryHelper.CreateWithEnumKey<AssetBundleHint, List<int>>();

        /// <summary>
        /// Set only after every step of Init has finished; Init checks it to run once and Shutdown
        /// checks it before closing bundles.
        /// </summary>
        private static bool s_isInitialized = false;
        /// <summary>
        /// Set at the start of LoadGameDataBundles, before any file is read, so a call made while
        /// loading is under way returns at once instead of loading a second time.
        /// </summary>
        private static bool s_isGameDataInitialized = false;

        /// <summary>
        /// These managers exist from class load and are filled during Init (game data, AI, global
        /// scripts) or by the public Load and Reload methods; the properties below hand out these
        /// same instances.
        /// </summary>
        private static AssetBundleManager s_assetBundleManager = new AssetBundleManager();
        private static GameDataManager s_gameDataManager = new GameDataManager();
        private static AIManager s_aiManager = new AIManager();
        private static ConversationDataManager s_conversationDataManager = new ConversationDataManager();
        private static QuestDataManager s_questDataManager = new QuestDataManager();
        private static ChatterDataManager s_chatterDataManager = new ChatterDataManager();
        private static GlobalScriptDataManager s_globalScriptDataManager = new GlobalScriptDataManager();

        /// <summary>
        /// Prefab caches keyed by the exact, case-sensitive filename passed in, holding strong
        /// references unlike s_loadedAssets; nothing in this class removes their entries.
        /// </summary>
        private static Dictionary<string, GameObject> m_trapPrefabCache = new Dictionary<string, GameObject>();
        private static Dictionary<string, GameObject> m_projectilePrefabCache = new Dictionary<string, GameObject>();
        private static Dictionary<string, GameObject> m_effectsPrefabCache = new Dictionary<string, GameObject>();

        /// <summary>
        /// Filled on the first read of PersistentDataPath and returned from then on.
        /// </summary>
        private static string sPersistentDataPath = string.Empty;

        /// <summary>
        /// Reused as the GetComponents buffer in SignalComponentAddRemove and emptied after each
        /// use.
        /// </summary>
        private static List<OnyxBehavior> s_onyxBehaviorList = new List<OnyxBehavior>(50);

        /// <summary>
        /// Runs before the first use of any static member. Init is skipped in edit mode, so there
        /// nothing loads here, and the game data getters fall back to
        /// GameDataLookupEditor.GameDataLookup instead.
        /// </summary>
        static ResourceManager()
        {
            if (!s_isInitialized && GameState.ApplicationIsPlaying)
            {
                Init();
            }
        }

        /// <summary>
        /// Makes sure game data is loaded before handing out the manager; after the first load
        /// LoadGameDataBundles stops at its flag check, so later calls only pay for that check.
        /// </summary>
        private static GameDataManager GetInitializedGameDataManager()
        {
            LoadGameDataBundles();
            return s_gameDataManager;
        }

        public static string PersistentDataPath
        {
            get
            {
                // Application.persistentDataPath is read once and kept for every later read.
                if (string.IsNullOrEmpty(sPersistentDataPath))
                {
                    sPersistentDataPath = Application.persistentDataPath;
                }
                return sPersistentDataPath;
            }
        }

        public static AIManager AIManager { get { return s_aiManager; } }
        public static QuestDataManager QuestDataManager { get { return s_questDataManager; } }
        public static ConversationDataManager ConversationDataManager { get { return s_conversationDataManager; } }
        public static GlobalScriptDataManager GlobalScriptDataManager { get { return s_globalScriptDataManager; } }
        public static ChatterDataManager ChatterDataManager { get { return s_chatterDataManager; } }

        /// <summary>
        /// Drops cache entries whose live asset has exactly this runtime type (a subclass instance
        /// does not match), plus entries holding a null WeakReference. Entries whose target was
        /// already collected or destroyed are left for RemoveNullEntriesFromAssetCache. Only the
        /// cache entry goes; the asset itself is not unloaded or destroyed.
        /// </summary>
        public static void ClearAssetReferences(Type type)
        {
            foreach (KeyValuePair<string, WeakReference> pair in s_loadedAssets)
            {
                if (pair.Value != null)
                {
                    UnityEngine.Object loadedAsset = pair.Value.Target as UnityEngine.Object;
                    if (loadedAsset != null)
                    {
                        if (loadedAsset.GetType() == type)
                        {
                            s_clearAssetList.Add(pair.Key);
                        }
                    }
                }
                else
                {
                    s_clearAssetList.Add(pair.Key);
                }
            }

            foreach (string assetName in s_clearAssetList)
            {
                s_loadedAssets.Remove(assetName);
            }

            s_clearAssetList.Clear();
        }

        // Find the matching name and remove
        public static void ClearAssetReference(string loadedAsset)
        {
            // Only an exact, case-sensitive key match removes anything; since keys are lower-cased
            // file names without extension, passing "Fireball" misses an entry stored as
            // "fireball". Returning straight after Remove ends the enumeration before the changed
            // dictionary is touched again.
            foreach (KeyValuePair<string, WeakReference> pair in s_loadedAssets)
            {
                if (pair.Key == loadedAsset)
                {
                    s_loadedAssets.Remove(loadedAsset);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes every key whose live target is this same Unity object, since several names can
        /// point at one asset, and also any entry holding a null WeakReference. The comparison uses
        /// Unity's overloaded == on UnityEngine.Object.
        /// </summary>
        public static void ClearAssetReference(UnityEngine.Object loadedAsset)
        {
            foreach (KeyValuePair<string, WeakReference> pair in s_loadedAssets)
            {
                if (pair.Value != null)
                {
                    UnityEngine.Object weakRefAsset = pair.Value.Target as UnityEngine.Object;
                    if (weakRefAsset != null)
                    {
                        if (weakRefAsset == loadedAsset)
                        {
                            s_clearAssetList.Add(pair.Key);
                        }
                    }
                }
                else
                {
                    s_clearAssetList.Add(pair.Key);
                }
            }

            foreach (string assetName in s_clearAssetList)
            {
                s_loadedAssets.Remove(assetName);
            }

            s_clearAssetList.Clear();
        }

        /// <summary>
        /// Aggressively calls a bunch of Unity functions that clean out memory and make the next GC run faster/more effective.
        /// WARNING: This is an expensive operation, and should only be called to clear memory in contexts where a hitch is necessary.
        /// </summary>
        public static void ClearAssetReferences(bool unloadUnusedAssets)
        {
            // Emptying the whole table means every later LoadAsset goes back to the bundles.
            // Pending requests in s_asyncAssetRequests and the prefab caches are not touched.
            // Caching.CleanCache deletes Unity's cache of downloaded bundles.
            s_loadedAssets.Clear();
            Caching.CleanCache();

            if (unloadUnusedAssets)
            {
                // When requested, Unity frees assets no longer referenced before GC.Collect runs
                // on the managed heap.
                Resources.UnloadUnusedAssets();
            }

            System.GC.Collect();
        }

        public static void Init()
        {
            if (s_isInitialized)
            {
                return;
            }

            // Game data loads first because the AI loaders call
            // UpdateReferences(s_gameDataManager) on every component; decision trees load before
            // behaviors, and the behavior loader ends by registering AI state types and event
            // hooks. Global scripts follow, and the asset bundle manager is initialized with
            // BasePath before any bundle below is opened.
            LoadGameDataBundles();
            LoadAIDecisionTreeBundles();
            LoadAIBehaviorBundles();
            LoadGlobalScriptBundle();
            s_assetBundleManager.Init(BasePath);

            // if we can open these bundles, put them in this list
            LoadAssetBundles(AssetBundleHint.Unknown, "invalid");
            // Each call rebuilds that hint's hash list; for Items, for example, it tries every
            // PackageDataPrefixes entry followed by "items.unity3d", then every override file
            // ending in "_items.unity3d".
            LoadAssetBundles(AssetBundleHint.Animation, "animation.unity3d");
            LoadAssetBundles(AssetBundleHint.Audio, "audio.unity3d");
            LoadAssetBundles(AssetBundleHint.Cameras, "cameras.unity3d");
            LoadAssetBundles(AssetBundleHint.CharacterHD, "character_hd.unity3d");
            LoadAssetBundles(AssetBundleHint.Characters, "characters.unity3d");
            LoadAssetBundles(AssetBundleHint.GlobalPrefabs, "globalprefabs.unity3d");
            LoadAssetBundles(AssetBundleHint.GUI, "gui.unity3d");
            LoadAssetBundles(AssetBundleHint.Items, "items.unity3d");
            LoadAssetBundles(AssetBundleHint.Lists, "lists.unity3d");
            LoadAssetBundles(AssetBundleHint.Materials, "materials.unity3d");
            LoadAssetBundles(AssetBundleHint.Movies, "movies.unity3d");
            LoadAssetBundles(AssetBundleHint.ProgressionTables, "progression_tables.unity3d");
            LoadAssetBundles(AssetBundleHint.Projectiles, "projectiles.unity3d");
            LoadAssetBundles(AssetBundleHint.Shaders, "shaders.unity3d");
            LoadAssetBundles(AssetBundleHint.Ships, "ships.unity3d");
            LoadAssetBundles(AssetBundleHint.VFX, "vfx.unity3d");
            LoadAssetBundles(AssetBundleHint.WeaponHD, "weapon_hd.unity3d");
            LoadAssetBundles(AssetBundleHint.CharacterHeadAndSkinHD, "character_headandskin_hd.unity3d");

            // Set last, so if a step above throws the flag stays false and a later Init call runs
            // the whole sequence again.
            s_isInitialized = true;
        }

        // a bundle will be passed in a hint what asset bundle to look in
        // for example, projectiles will be spawned with a hint of Projectiles
        // all projectiles will then be grouped in a bundle
        private static void LoadAssetBundles(AssetBundleHint hintType, string name)
        {
            // The list is stored in s_bundleHashLookup before it is filled, and the assignment
            // replaces any earlier list for this hint. A returned hash of 0 is treated as a failed
            // open and left out.
            List<int> hashes = new List<int>();

            s_bundleHashLookup[hintType] = hashes;

            for (int i = 0; i < ProductConfiguration.PackageDataPrefixes.Length; ++i)
            {
                // Package bundle names are prefix plus name, one attempt per entry of
                // ProductConfiguration.PackageDataPrefixes, in array order.
                int hash = s_assetBundleManager.OpenAssetBundle(ProductConfiguration.PackageDataPrefixes[i] + name);
                if (hash != 0)
                {
                    hashes.Add(hash);
                }
            }

            // The override directory is optional; when it does not exist the hint keeps only its
            // package bundles.
            string overrideFileName = GetOverrideDirectory();
            if (Directory.Exists(overrideFileName))
            {
                // Find all the overrides
                string[] files = Directory.GetFiles(overrideFileName, "*_" + name);
                // Override bundles match "*_" + name in the top level of the override directory
                // only, so for "items.unity3d" a file "extra_items.unity3d" is opened while a
                // plain "items.unity3d" there does not match.
                foreach (string file in files)
                {
                    // Override bundles are opened under their file name with the full path given
                    // separately, unlike package bundles, which are opened by name alone.
                    int hash = s_assetBundleManager.OpenAssetBundle(Path.GetFileName(file), file);
                    if (hash != 0)
                    {
                        hashes.Add(hash);
                    }
                }
            }
        }

        // Asset Management Functions
        public static Shader LoadShader(string name)
        {
            // Loads from the Shaders bundles through the weak cache without instantiating, so
            // repeated calls for one name return the same shader while it is alive; the result is
            // null when the asset is missing or is not a Shader.
            return LoadAsset(name, AssetBundleHint.Shaders, false, RootObjectContainer.ContainerType.LocalScene) as Shader;
        }

        public static Shader LoadUnityShader(string name)
        {
            // Shader.Find looks a shader up by name among those Unity already has, without going
            // through the asset bundles or the cache.
            return Shader.Find(name);
        }

        public static void SetGlobalShaderTexture(int nameID, Texture texture)
        {
            // The SetGlobalShader wrappers forward straight to Shader.SetGlobal; the int overloads
            // take property IDs from Shader.PropertyToID, which skips the string lookup on each
            // set.
            Shader.SetGlobalTexture(nameID, texture);
        }

        public static void SetGlobalShaderTexture(string name, Texture texture)
        {
            Shader.SetGlobalTexture(name, texture);
        }

        public static void SetGlobalShaderFloat(int nameID, float value)
        {
            Shader.SetGlobalFloat(nameID, value);
        }

        public static void SetGlobalShaderFloat(string name, float value)
        {
            Shader.SetGlobalFloat(name, value);
        }

        public static void SetGlobalShaderInt(int nameID, int value)
        {
            Shader.SetGlobalInt(nameID, value);
        }

        public static void SetGlobalShaderInt(string name, int value)
        {
            Shader.SetGlobalInt(name, value);
        }

        public static void SetGlobalShaderVector(int nameID, Vector2 value)
        {
            // Vector2 converts implicitly to Vector4 with zero z and w, so (1, 2) is set as (1, 2,
            // 0, 0).
            Shader.SetGlobalVector(nameID, value);
        }

        public static void SetGlobalShaderVector(string name, Vector2 value)
        {
            Shader.SetGlobalVector(name, value);
        }

        public static void SetGlobalShaderVector(int nameID, Vector3 value)
        {
            // Vector3 converts implicitly to Vector4 with zero w, so (1, 2, 3) is set as (1, 2, 3,
            // 0).
            Shader.SetGlobalVector(nameID, value);
        }

        public static void SetGlobalShaderVector(string name, Vector3 value)
        {
            Shader.SetGlobalVector(name, value);
        }

        public static void SetGlobalShaderVector(int nameID, Vector4 value)
        {
            Shader.SetGlobalVector(nameID, value);
        }

        public static void SetGlobalShaderVector(string name, Vector4 value)
        {
            Shader.SetGlobalVector(name, value);
        }

        public static void SetGlobalShaderMatrix(string name, Matrix4x4 mat)
        {
            Shader.SetGlobalMatrix(name, mat);
        }

        public static void SetGlobalShaderColor(string name, Color color)
        {
            Shader.SetGlobalColor(name, color);
        }

        public static void SetGlobalShaderVectorArray(string name, Vector4[] array)
        {
            Shader.SetGlobalVectorArray(name, array);
        }

        /// <summary>
        /// Recomputed on every call and used by every data and bundle loader. With a dataPath of
        /// "/Game/Game_Data" the result is "/Game/Game_Data/override"; in the editor a dataPath of
        /// "/Proj/Assets" gives "/Proj/override".
        /// </summary>
        public static string GetOverrideDirectory()
        {
            // Figure out where the x64b folder is.
            string basePath = Application.dataPath;

            // When in the Unity Editor, the Application.dataPath will be pointing to the Assets folder, so we need to step back to just before x64b.
            if (Application.isEditor)
            {
                basePath = Directory.GetParent(basePath).FullName;
            }

            return FileUtility.CombinePath(basePath, "override");
        }

        // gamedata bundles
        public static void LoadGameDataBundles()
        {
            // In edit mode the error is logged but the method does not return, so loading still
            // goes ahead from Application.dataPath.
            if (!GameState.ApplicationIsPlaying)
            {
                Debug.LogError("Something tried to load Game Data via ResourceManager in Edit Mode. Use EditorGameDataLookup instead.");
            }

            if (s_isGameDataInitialized)
            {
                return;
            }

            s_isGameDataInitialized = true;

            // Check all the game data in the data directories
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                // Package data folders are read in ProductConfiguration.PackageDataFolders order
                // and each bundle is passed to OverrideGameDataObjects in turn, so later folders
                // and then the override directory are applied after earlier ones.
                string gameDataDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/gamedata");
                if (Directory.Exists(gameDataDir))
                {
                    // SearchOption.AllDirectories includes subfolders; the order of files within
                    // one folder is whatever Directory.GetFiles returns, which is not guaranteed
                    // to be sorted.
                    string[] files = Directory.GetFiles(gameDataDir, "*.gamedatabundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        // A file that fails to parse throws out of this method; since the flag is
                        // already set, a later call does not retry the load.
                        GameDataBundle gameDataBundle = GameDataBundle.LoadJson(file);
                        s_gameDataManager.OverrideGameDataObjects(gameDataBundle.DataObjects);
                    }
                }
            }

            // Finally - check for overrides
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override gamedatabundle files from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    // Override files are searched in subfolders too, unlike override asset
                    // bundles, which are matched in the top level only.
                    string[] files = Directory.GetFiles(overridePath, "*.gamedatabundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override gamedatabundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        GameDataBundle gameDataBundle = GameDataBundle.LoadJson(files[i]);
                        s_gameDataManager.OverrideGameDataObjects(gameDataBundle.DataObjects);
                    }
                }

                // References are resolved once, after every folder and override file has been
                // merged, so links between objects from different bundles can be found.
                s_gameDataManager.UpdateAllReferences();
            }
        }

        private static void LoadAIBehaviorBundles()
        {
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                string aibehaviorDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/ai/aibehaviors");
                if (Directory.Exists(aibehaviorDir))
                {
                    string[] files = Directory.GetFiles(aibehaviorDir, "*.aibehaviorbundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        AIBehaviorBundle aiBehaviorBundle = AIBehaviorBundle.LoadJson(file);
                        // InitAIBehaviorData runs before the data reaches s_aiManager, so the
                        // copied fields and script node are already set when the manager receives
                        // it.
                        InitAIBehaviorData(aiBehaviorBundle);
                        // The first package folder adds its behaviors; later folders and the
                        // override directory go through OverrideAIBehaviorData, so a behavior
                        // shipped in folder 0 and redefined in folder 1 passes first through
                        // AddAIBehaviorData and then through OverrideAIBehaviorData.
                        if (j == 0)
                        {
                            s_aiManager.AddAIBehaviorData(aiBehaviorBundle.DataObjects);
                        }
                        else
                        {
                            s_aiManager.OverrideAIBehaviorData(aiBehaviorBundle.DataObjects);
                        }
                    }
                }
            }

            // Next check if there are any overrides
            // All the data should have already been loaded for the bundles, so safe to add or override them
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override aibehaviorbundle files from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    string[] files = Directory.GetFiles(overridePath, "*.aibehaviorbundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override aibehaviorbundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        AIBehaviorBundle aiBehaviorBundle = AIBehaviorBundle.LoadJson(files[i]);
                        InitAIBehaviorData(aiBehaviorBundle);
                        s_aiManager.OverrideAIBehaviorData(aiBehaviorBundle.DataObjects);
                    }
                }

                // RegisterAIStateTypes is reached only through here, so the state mapping and the
                // event subscriptions it makes run when Init runs.
                RegisterAIStateTypes();
            }
        }

        private static void LoadAIDecisionTreeBundles()
        {
            // Hooked up before any tree below is added or overridden, with += each time this
            // method runs.
            AIManager.OnDecisionTreeModified += PartyDecisionTreeManager.Instance.OnDecisionTreeModified;
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                string aidecisionDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/ai/aidecisiontrees");
                if (Directory.Exists(aidecisionDir))
                {
                    string[] files = Directory.GetFiles(aidecisionDir, "*.aidecisiontreebundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        AIDecisionTreeBundle aiDecisionTreeBundle = AIDecisionTreeBundle.LoadJson(file);
                        InitAIDecisionTreeData(aiDecisionTreeBundle);
                        // Same add-then-override rule as the behavior loader: folder 0 adds, later
                        // folders and every override file go through OverrideAIDecisionTreeData.
                        if (j == 0)
                        {
                            s_aiManager.AddAIDecisionTreeData(aiDecisionTreeBundle.DataObjects);
                        }
                        else
                        {
                            s_aiManager.OverrideAIDecisionTreeData(aiDecisionTreeBundle.DataObjects);
                        }
                    }
                }
            }

            // Check if there are any overrides
            // All the data should have already been loaded for the bundles, so safe to add or override them
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override aidecisiontreebundle files from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    string[] files = Directory.GetFiles(overridePath, "*.aidecisiontreebundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override aidecisiontreebundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        AIDecisionTreeBundle aiDecisionTreeBundle = AIDecisionTreeBundle.LoadJson(files[i]);
                        InitAIDecisionTreeData(aiDecisionTreeBundle);
                        s_aiManager.OverrideAIDecisionTreeData(aiDecisionTreeBundle.DataObjects);
                    }
                }
            }
        }

        public static void LoadQuestBundles()
        {
            // Init does not call this. Every file, override files included, goes through
            // AddQuestData rather than an override call; ReloadQuestBundle is the path that uses
            // OverrideQuestObjects. No reference-update pass follows.
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                string questDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/quests");
                if (Directory.Exists(questDir))
                {
                    string[] files = Directory.GetFiles(questDir, "*.questbundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        QuestBundle questBundle = QuestBundle.LoadJson(file);
                        QuestDataManager.AddQuestData(questBundle.DataObjects);
                    }
                }
            }

            // Finally - check for overrides
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override questbundles from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    string[] files = Directory.GetFiles(overridePath, "*.questbundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override questbundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        QuestBundle questBundle = QuestBundle.LoadJson(files[i]);
                        QuestDataManager.AddQuestData(questBundle.DataObjects);
                    }
                }
            }
        }

        public static void LoadChatterBundles()
        {
            // The chatter variant manifest for Localization.DefaultLanguage is loaded before any
            // chatter bundle is added. Init does not call this method.
            ChatterDataManager.LoadChatterVariantManifest(Localization.DefaultLanguage);

            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                string chatterDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/chatter");
                if (Directory.Exists(chatterDir))
                {
                    string[] files = Directory.GetFiles(chatterDir, "*.chatterbundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        ChatterBundle chatterBundle = ChatterBundle.LoadJson(file);
                        ChatterDataManager.AddChatterData(chatterBundle.DataObjects);
                    }
                }
            }

            // Finally - check for overrides
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override chatterbundles from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    string[] files = Directory.GetFiles(overridePath, "*.chatterbundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override chatterbundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        ChatterBundle chatterBundle = ChatterBundle.LoadJson(files[i]);
                        ChatterDataManager.AddChatterData(chatterBundle.DataObjects);
                    }
                }
            }
        }

        public static void LoadGlobalScriptBundle()
        {
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                // This path is joined with "/" directly instead of through
                // FileUtility.CombinePath. Each bundle feeds three lists, scripts, expressions and
                // preferences, in that order, and override files are added the same way rather
                // than overridden.
                string globalScriptDir = Application.dataPath + "/" + ProductConfiguration.PackageDataFolders[j] + "/design/globalscripts";
                if (Directory.Exists(globalScriptDir))
                {
                    string[] files = Directory.GetFiles(globalScriptDir, "*.globalscriptbundle", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        GlobalScriptBundle globalScriptBundle = GlobalScriptBundle.LoadJson(file);
                        GlobalScriptDataManager.AddGlobalScriptData(globalScriptBundle.GlobalScripts);
                        GlobalScriptDataManager.AddGlobalExpressionData(globalScriptBundle.GlobalExpressions);
                        GlobalScriptDataManager.AddGlobalPreferenceData(globalScriptBundle.GlobalPreferences);
                    }
                }
            }

            // Finally - check for overrides
            {
                string overridePath = GetOverrideDirectory();
                Debug.Log("Attempting to load override globalscriptbundles from '" + overridePath + "'.");
                if (Directory.Exists(overridePath))
                {
                    string[] files = Directory.GetFiles(overridePath, "*.globalscriptbundle", SearchOption.AllDirectories);
                    Debug.Log("Found " + files.Length + " override globalscriptbundle files.");
                    for (int i = 0; i < files.Length; ++i)
                    {
                        GlobalScriptBundle globalScriptBundle = GlobalScriptBundle.LoadJson(files[i]);
                        GlobalScriptDataManager.AddGlobalScriptData(globalScriptBundle.GlobalScripts);
                        GlobalScriptDataManager.AddGlobalExpressionData(globalScriptBundle.GlobalExpressions);
                        GlobalScriptDataManager.AddGlobalPreferenceData(globalScriptBundle.GlobalPreferences);
                    }
                }
            }
        }

        public static bool IsPackageEnabled(int packageIndex)
        {
            return true;
        }

        private static void RegisterAIStateTypes()
        {
            // Each call pairs an AI component type with the state type s_aiManager uses for it; a
            // component type not listed here gets no state registered by this class.
            s_aiManager.RegisterAIStateType(typeof(AIIdleComponent), typeof(IdleState));
            s_aiManager.RegisterAIStateType(typeof(AIPlayAnimationComponent), typeof(PlayAnimationState));
            s_aiManager.RegisterAIStateType(typeof(AIMoveComponent), typeof(MoveState));
            s_aiManager.RegisterAIStateType(typeof(AIPopBehaviorComponent), typeof(PopBehaviorState));
            s_aiManager.RegisterAIStateType(typeof(AIPushBehaviorComponent), typeof(PushBehaviorState));
            s_aiManager.RegisterAIStateType(typeof(AIQueuedActionComponent), typeof(QueuedActionState));
            s_aiManager.RegisterAIStateType(typeof(AIScriptComponent), typeof(ScriptState));
            s_aiManager.RegisterAIStateType(typeof(AIUseWaypointComponent), typeof(UseWaypointState));
            s_aiManager.RegisterAIStateType(typeof(AIWaitComponent), typeof(WaitState));
            s_aiManager.RegisterAIStateType(typeof(AIAttackIntroComponent), typeof(AttackIntroState));
            s_aiManager.RegisterAIStateType(typeof(AIAttackFollowThroughComponent), typeof(AttackFollowThroughState));
            s_aiManager.RegisterAIStateType(typeof(AICastIntroComponent), typeof(CastIntroState));
            s_aiManager.RegisterAIStateType(typeof(AIReloadWeaponComponent), typeof(ReloadWeaponState));
            s_aiManager.RegisterAIStateType(typeof(AIHitReactComponent), typeof(HitReactState));
            s_aiManager.RegisterAIStateType(typeof(AIDeadComponent), typeof(DeadState));
            s_aiManager.RegisterAIStateType(typeof(AIUnconsciousComponent), typeof(UnconsciousState));
            s_aiManager.RegisterAIStateType(typeof(AIStandUpComponent), typeof(StandUpState));
            s_aiManager.RegisterAIStateType(typeof(AIFollowScheduleComponent), typeof(FollowScheduleState));
            s_aiManager.RegisterAIStateType(typeof(AISelectActionComponent), typeof(SelectActionState));
            s_aiManager.RegisterAIStateType(typeof(AIInactiveComponent), typeof(InactiveState));
            s_aiManager.RegisterAIStateType(typeof(AIFollowComponent), typeof(FollowState));
            s_aiManager.RegisterAIStateType(typeof(AIPetIdleComponent), typeof(PetIdleState));
            s_aiManager.RegisterAIStateType(typeof(AIPetFidgetComponent), typeof(PetFidgetState));
            s_aiManager.RegisterAIStateType(typeof(AIPetFollowComponent), typeof(PetFollowState));
            s_aiManager.RegisterAIStateType(typeof(AIPetInvestigateComponent), typeof(PetInvestigateState));
            s_aiManager.RegisterAIStateType(typeof(AIInUseComponent), typeof(InUseState));
            s_aiManager.RegisterAIStateType(typeof(AIConsumePotionComponent), typeof(ConsumePotionState));
            s_aiManager.RegisterAIStateType(typeof(AIParalyzedComponent), typeof(ParalyzedState));
            s_aiManager.RegisterAIStateType(typeof(AIPlayReactionComponent), typeof(PlayReactionState));
            s_aiManager.RegisterAIStateType(typeof(AIWaitDurationComponent), typeof(WaitDurationState));
            s_aiManager.RegisterAIStateType(typeof(AICombatWaitComponent), typeof(CombatWaitState));
            s_aiManager.RegisterAIStateType(typeof(AIKnockedDownComponent), typeof(KnockedDownState));
            s_aiManager.RegisterAIStateType(typeof(AIStunnedComponent), typeof(StunnedState));
            s_aiManager.RegisterAIStateType(typeof(AIPushedBackComponent), typeof(PushedBackState));
            s_aiManager.RegisterAIStateType(typeof(AIWaitForClearPathComponent), typeof(WaitForClearPathState));
            s_aiManager.RegisterAIStateType(typeof(AIFleeComponent), typeof(FleeState));
            s_aiManager.RegisterAIStateType(typeof(AIFleeToGuardComponent), typeof(FleeToGuardState));
            s_aiManager.RegisterAIStateType(typeof(AICowerComponent), typeof(CowerState));
            s_aiManager.RegisterAIStateType(typeof(AIEmergeComponent), typeof(EmergeState));
            s_aiManager.RegisterAIStateType(typeof(AIEmergeLurkComponent), typeof(EmergeLurkState));
            s_aiManager.RegisterAIStateType(typeof(AIMoveToWaypointComponent), typeof(MoveToWaypointState));
            s_aiManager.RegisterAIStateType(typeof(AIGrabbedComponent), typeof(GrabbedState));
            s_aiManager.RegisterAIStateType(typeof(AIGrappleIntroComponent), typeof(GrappleIntroState));
            s_aiManager.RegisterAIStateType(typeof(AIGrappleComponent), typeof(GrappleState));
            s_aiManager.RegisterAIStateType(typeof(AIGrappleReleaseComponent), typeof(GrappleReleaseState));
            s_aiManager.RegisterAIStateType(typeof(AIGrappleMissComponent), typeof(GrappleMissState));
            s_aiManager.RegisterAIStateType(typeof(AIFallingComponent), typeof(FallingState));
            s_aiManager.RegisterAIStateType(typeof(AIGroundImpactComponent), typeof(GroundImpactState));
            s_aiManager.RegisterAIStateType(typeof(AIDialogueComponent), typeof(DialogueState));
            s_aiManager.RegisterAIStateType(typeof(AICombatMoveComponent), typeof(CombatMoveState));
            s_aiManager.RegisterAIStateType(typeof(AISwitchWeaponSetComponent), typeof(SwitchWeaponSetState));
            s_aiManager.RegisterAIStateType(typeof(AIJumpComponent), typeof(JumpState));
            s_aiManager.RegisterAIStateType(typeof(AITerrifiedComponent), typeof(TerrifiedState));
            s_aiManager.RegisterAIStateType(typeof(AILaunchedComponent), typeof(LaunchedState));
            s_aiManager.RegisterAIStateType(typeof(AIPursueComponent), typeof(PursueState));

            // Make sure the empty components reference the GameDataManager for setting the targetable states, etc.
            AIActionComponent.Empty.UpdateReferences(s_gameDataManager);
            AITargetingComponent.Empty.UpdateReferences(s_gameDataManager);

            // These static event subscriptions route AI callbacks for state enter and exit,
            // behavior enter and removal, and decision tree lookup back into this class; they are
            // added with +=, so each run adds another handler.
            AIBehavior.OnEnterState += OnStateEnter;
            AIBehavior.OnExitState += OnStateExit;
            AIBehavior.OnBehaviorEnter += OnBehaviorEnter;
            AIBehaviorStack.OnBehaviorRemoved += OnBehaviorRemoved;
            AIDecisionTreeReference.OnGetDecisionTreeData += OnGetDecisionTreeData;
            // AIManager.Instance becomes the same object this class exposes through its AIManager
            // property, and the expression and script callbacks are routed to ScriptManager before
            // AIActionSelection.Init runs.
            AIManager.Instance = s_aiManager;
            AIManager.OnEvaluateExpression += ScriptManager.EvaluateExpression;
            AIManager.OnExecuteScripts += ScriptManager.ExecuteScripts;
            AIManager.OnBehaviorCreated += AIBehaviorManager.CreateAIParams;

            AIActionSelection.Init();
        }

        private static void InitAIBehaviorData(AIBehaviorBundle aiBehaviorBundle)
        {
            // Only entries that are AIBehaviorData are processed; anything else in the bundle is
            // passed on unchanged. For each, the component's settings are copied onto the data
            // object, with Priority cast to int.
            for (int i = 0; i < aiBehaviorBundle.DataObjects.Count; ++i)
            {
                AIBehaviorData aiBehaviorData = aiBehaviorBundle.DataObjects[i] as AIBehaviorData;
                if (aiBehaviorData != null)
                {
                    AIBehaviorDataComponent aiBehaviorDataComponent = aiBehaviorData.Component as AIBehaviorDataComponent;
                    if (aiBehaviorDataComponent != null)
                    {
                        aiBehaviorDataComponent.UpdateReferences(s_gameDataManager);
                        aiBehaviorData.DebugName = aiBehaviorDataComponent.DebugName;
                        aiBehaviorData.Priority = (int)aiBehaviorDataComponent.Priority;
                        aiBehaviorData.CanBeCancelledByUser = aiBehaviorDataComponent.CanBeCancelledByUser;
                        aiBehaviorData.AllowsQueueing = aiBehaviorDataComponent.AllowsQueueing;
                        aiBehaviorData.CanBeQueuedIfLowerPriority = aiBehaviorDataComponent.CanBeQueuedIfLowerPriority;
                        aiBehaviorData.StopMovementOnEnter = aiBehaviorDataComponent.StopMovementOnEnter;
                    }

                    // The behavior script is found by node ID
                    // (int)BehaviorScriptType.BehaviorScript; when no such ScriptNode exists,
                    // BehaviorScriptNode keeps whatever value it already had.
                    ScriptNode scriptNode = aiBehaviorData.GetNodeByID((int)BehaviorScriptType.BehaviorScript) as ScriptNode;
                    if (scriptNode != null)
                    {
                        aiBehaviorData.BehaviorScriptNode = scriptNode;
                    }
                }
            }

            // Make sure the empty component references the GameDataManager for setting the targetable states, etc.
            AIBehaviorDataComponent.Empty.UpdateReferences(s_gameDataManager);
        }

        private static void InitAIDecisionTreeData(AIDecisionTreeBundle aiDecisionTreeBundle)
        {
            for (int i = 0; i < aiDecisionTreeBundle.DataObjects.Count; ++i)
            {
                AIDecisionTreeData aiDecisionTreeData = aiDecisionTreeBundle.DataObjects[i] as AIDecisionTreeData;
                if (aiDecisionTreeData != null)
                {
                    AIDecisionTreeDataComponent aiDecisionTreeDataComponent = aiDecisionTreeData.Component as AIDecisionTreeDataComponent;
                    if (aiDecisionTreeDataComponent != null)
                    {
                        aiDecisionTreeDataComponent.UpdateReferences(s_gameDataManager);
                        aiDecisionTreeData.DebugName = aiDecisionTreeDataComponent.DebugName;
                    }

                    // Each node is an action node, a targeting node or something else. Action
                    // nodes update references and, when their component is an AIActionComponent,
                    // run CheckInvalidGuids, and continue skips the targeting test; targeting
                    // nodes only update references; other node types are left alone. Action and
                    // targeting nodes must have a non-null Component.
                    for (int j = 0; j < aiDecisionTreeData.Nodes.Count; ++j)
                    {
                        AIActionData actionData = aiDecisionTreeData.Nodes[j] as AIActionData;
                        if (actionData != null)
                        {
                            actionData.Component.UpdateReferences(s_gameDataManager);

                            if (actionData.Component is AIActionComponent)
                            {
                                (actionData.Component as AIActionComponent).CheckInvalidGuids();
                            }

                            continue;
                        }

                        AITargetingData targetingData = aiDecisionTreeData.Nodes[j] as AITargetingData;
                        if (targetingData != null)
                        {
                            targetingData.Component.UpdateReferences(s_gameDataManager);
                        }
                    }
                }
            }
        }

        private static void OnStateEnter(AIState aiState)
        {
            // Lets the owner's Mover refresh its cached moving flag whenever any AI state starts;
            // owners without a Mover are skipped.
            Mover mover = aiState.Owner.GetComponent<Mover>();
            if (mover != null)
                mover.UpdateCachedIsMoving();
        }

        private static void OnStateExit(AIState aiState)
        {
            // free the state
            // HACK: Since OnExitState can actually get called in the loading process by clearing the behavior stack on an unconscious party, and this causes null ref errors, don't free states with ids <= 0
            if (aiState != null && aiState.GetID() > 0)
            {
                s_aiManager.FreeAIState(aiState);
            }
        }

        private static void OnBehaviorEnter(AIBehavior aiBehavior)
        {
            // Only behaviors whose data has StopMovementOnEnter set, a value copied from the
            // component in InitAIBehaviorData, stop and disable the owner's Mover; this handler
            // never re-enables it.
            if (aiBehavior != null && aiBehavior.AIBehaviorData.StopMovementOnEnter)
            {
                // stop any movement
                Mover mover = aiBehavior.Owner.GetComponent<Mover>();
                if (mover != null)
                {
                    mover.Stop();
                    mover.enabled = false;
                }
            }
        }

        private static void OnBehaviorRemoved(AIBehavior aiBehavior)
        {
            if (aiBehavior != null)
            {
                // Actions owned by the behavior's params are released before the behavior itself
                // goes back to s_aiManager: PreparingToActParams and FleeCombatParams always free
                // theirs.
                PreparingToActParams preparingToActParams = aiBehavior.AIParams as PreparingToActParams;
                if (preparingToActParams != null)
                {
                    preparingToActParams.FreeActions();
                }

                FleeCombatParams fleeCombatParams = aiBehavior.AIParams as FleeCombatParams;
                if (fleeCombatParams != null)
                {
                    fleeCombatParams.FreeActions();
                }

                // ActionParams actions are freed only for a QueuedAction behavior that was removed
                // before it executed; an executed queued behavior leaves them alone.
                if (aiBehavior.AIBehaviorData != null && (aiBehavior.AIBehaviorData.Component as AIBehaviorDataComponent).BehaviorType == AIBehaviorType.QueuedAction && !aiBehavior.HasBeenExecuted)
                {
                    AI.ActionParams actionParams = aiBehavior.AIParams as AI.ActionParams;
                    if (actionParams != null)
                    {
                        actionParams.FreeActions();
                    }
                }

                // The behavior is handed back to s_aiManager last, after its params have been
                // dealt with.
                s_aiManager.FreeAIBehavior(aiBehavior);
            }
        }

        /// <summary>
        /// Used by AIDecisionTreeReference to resolve a tree by GUID through s_aiManager.
        /// </summary>
        private static AIDecisionTreeData OnGetDecisionTreeData(Guid id)
        {
            return s_aiManager.GetAIDecisionTreeData(id);
        }

        public static void Shutdown()
        {
            if (!s_isInitialized)
            {
                return;
            }

            // Does nothing unless Init completed; otherwise closes every bundle the manager has
            // open, passing true.
            s_assetBundleManager.CloseAllAssetBundles(true);
        }

        public static void UpdateGameDataReferences(GameDataObject gameDataObject)
        {
            if (s_gameDataManager == null || gameDataObject == null)
            {
                return;
            }

            // AssignComponentLinks runs before UpdateReferences, the same order
            // ReloadGameDataBundle uses; a null object or manager returns without doing anything.
            gameDataObject.AssignComponentLinks();
            gameDataObject.UpdateReferences(s_gameDataManager);
        }

        // GameData Object Functions
        public static IEnumerable<GameDataObject> GetGameDataObjects()
        {
            // In play mode the first call to any of these getters loads all game data bundles.
            // This overload has no edit-mode path and throws NotImplementedException, while the
            // overloads below fall back to GameDataLookupEditor.GameDataLookup.
            if (GameState.ApplicationIsPlaying)
            {
                return GetInitializedGameDataManager().GetGameDataObjects();
            }
            else
            {
                throw new NotImplementedException("This method of loading Game Data is unavailable in Edit Mode.");
            }
        }

        public static void GetGameDataObjects(List<GameDataObject> buffer, Type gameDataType)
        {
            if (GameState.ApplicationIsPlaying)
            {
                GetInitializedGameDataManager().GetGameDataObjects(buffer, gameDataType);
            }
            else
            {
                GameDataLookupEditor.GameDataLookup.GetGameDataObjects(buffer, gameDataType, true);
            }
        }

        public static void GetGameDataObjects<T>(List<T> buffer) where T : GameDataObject
        {
            if (GameState.ApplicationIsPlaying)
            {
                GetInitializedGameDataManager().GetGameDataObjects(buffer);
            }
            else
            {
                GameDataLookupEditor.GameDataLookup.GetGameDataObjects(buffer, true);
            }
        }

        public static void GetGameDataObjects<T>(List<T> buffer, Predicate<GameDataObject> predicate) where T : GameDataObject
        {
            if (GameState.ApplicationIsPlaying)
            {
                GetInitializedGameDataManager().GetGameDataObjects(buffer, predicate);
            }
            else
            {
                GameDataLookupEditor.GameDataLookup.GetGameDataObjects(buffer, predicate, true);
            }
        }

        public static void GetGameDataObjects(List<GameDataObject> buffer, Predicate<GameDataObject> predicate, Type gameDataType)
        {
            if (GameState.ApplicationIsPlaying)
            {
                GetInitializedGameDataManager().GetGameDataObjects(buffer, predicate, gameDataType);
            }
            else
            {
                GameDataLookupEditor.GameDataLookup.GetGameDataObjects(buffer, predicate, gameDataType, true);
            }
        }

        public static T GetFirstGameDataObject<T>() where T : GameDataObject
        {
            if (GameState.ApplicationIsPlaying)
            {
                return GetInitializedGameDataManager().GetFirstObjectOfTypeFound<T>();
            }
            else
            {
                // Edit mode takes the first entry of type T and loads its object, returning null
                // if there is no entry or the loaded object is not a T.
                GameDataEntry entry = GameDataLookupEditor.GameDataLookup.GetFirstEntryByType(typeof(T));
                return entry == null ? null : GameDataLookupEditor.GameDataLookup.GetGameDataObject(entry, true) as T;
            }
        }

        public static GameDataObject GetGameDataObject(Guid id)
        {
            if (GameState.ApplicationIsPlaying)
            {
                return GetInitializedGameDataManager().GetGameDataObject(id);
            }
            else
                return GameDataLookupEditor.GameDataLookup.GetGameDataObject(id);
        }

        public static T GetGameDataObject<T>(Guid id) where T : GameDataObject
        {
            if (GameState.ApplicationIsPlaying)
            {
                return GetInitializedGameDataManager().GetGameDataObject<T>(id);
            }
            else
                return GameDataLookupEditor.GameDataLookup.GetGameDataObject(id) as T;
        }

        public static T GetFirstGameDataObject<T>(Predicate<GameDataObject> predicate) where T : GameDataObject
        {
            if (GameState.ApplicationIsPlaying)
            {
                // In play mode this goes to the predicate overload of GetGameDataObject<T>, and
                // the edit-mode lookup asks for the first match.
                return GetInitializedGameDataManager().GetGameDataObject<T>(predicate);
            }
            else
                return GameDataLookupEditor.GameDataLookup.GetFirstGameDataObject<T>(predicate, true);
        }

        public static GameDataObject GetGameDataObject(Predicate<GameDataObject> predicate, Type gameDataType)
        {
            if (GameState.ApplicationIsPlaying)
            {
                return GetInitializedGameDataManager().GetGameDataObject(predicate, gameDataType);
            }
            else
                return GameDataLookupEditor.GameDataLookup.GetFirstGameDataObject(predicate, gameDataType, true);
        }

        public static void ReloadGameDataBundle(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    // A missing file does nothing. Any exception while loading or relinking is
                    // caught and dropped, so the call returns normally and OnGameDataReloaded is
                    // not raised.
                    GameDataBundle gameDataBundle = GameDataBundle.LoadJson(filename);
                    s_gameDataManager.OverrideGameDataObjects(gameDataBundle.DataObjects);
                    for (int j = 0; j < gameDataBundle.DataObjects.Count; ++j)
                    {
                        // Each ID in the bundle is looked up again in the manager after the merge,
                        // and the object returned is the one relinked; objects outside this bundle
                        // that point at it are not relinked.
                        GameDataObject gameDataObj = s_gameDataManager.GetGameDataObject(gameDataBundle.DataObjects[j].ID);
                        if (gameDataObj != null)
                        {
                            gameDataObj.AssignComponentLinks();
                            gameDataObj.UpdateReferences(s_gameDataManager);
                        }
                    }

                    // Listeners hear of the reload only after every object in the bundle has been
                    // relinked.
                    OnGameDataReloaded.Trigger(filename);
                }
                catch { }
            }
        }

        public static void ReloadConversationBundle(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    // The reload itself is done by the conversation manager; a missing file does
                    // nothing and any exception is dropped.
                    s_conversationDataManager.ReloadConversationBundle(filename);
                }
                catch { }
            }
        }

        public static void ReloadQuestBundle(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    QuestBundle questBundle = QuestBundle.LoadJson(filename);
                    // Unlike LoadQuestBundles, which adds, a reload goes through
                    // OverrideQuestObjects; exceptions are dropped.
                    QuestDataManager.OverrideQuestObjects(questBundle.DataObjects);
                }
                catch { }
            }
        }

        public static void ReloadGlobalScriptBundle(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    GlobalScriptBundle globalScriptBundle = GlobalScriptBundle.LoadJson(filename);
                    // Global scripts reload through the same three Add methods used at load time.
                    GlobalScriptDataManager.AddGlobalScriptData(globalScriptBundle.GlobalScripts);
                    GlobalScriptDataManager.AddGlobalExpressionData(globalScriptBundle.GlobalExpressions);
                    GlobalScriptDataManager.AddGlobalPreferenceData(globalScriptBundle.GlobalPreferences);
                }
                catch { }
            }
        }

        // Asset Loading may not necessarily return anything
        private static UnityEngine.Object LoadAsset(string assetPath, AssetBundleHint bundleHint)
        {
            // Looks up the hint's bundle hashes; a hint with no entry passes null hashes to the
            // manager. Nothing is cached here; the public LoadAsset does that.
            List<int> hashes = null;
            s_bundleHashLookup.TryGetValue(bundleHint, out hashes);

            return s_assetBundleManager.LoadAsset(assetPath, hashes);
        }

        /// <returns>An AssetBundleRequest that you should yield on in the caller.
        /// This variable will never be null nor will yielding return null, because AssetBundle.LoadAssetAsync actually requires the return value,
        /// but does not return null (thank god, because this would be a PAIN in the ASS to do manually).</returns>
        public static AssetBundleRequest LoadAssetAsync(string assetPath, AssetBundleHint bundleHint)
        {
            assetPath = GameUtilities.RemoveClone(assetPath);

            // The path first goes through GameUtilities.RemoveClone, as in LoadAsset, and the key
            // is the lower-cased file name without extension: "Art/VFX/Fire_Burst.prefab" gives
            // "fire_burst".
            string assetName = Path.GetFileNameWithoutExtension(assetPath).ToLowerInvariant();

            AssetBundleRequest assetBundleRequest = null;
            // A stored null request is removed so the Add below does not throw on the key; a
            // stored non-null request is returned as is, even if it has finished or was made with
            // another hint, until LoadAssetFromAsyncRequest or StopAssetAsyncRequest removes it.
            if (s_asyncAssetRequests.TryGetValue(assetName, out assetBundleRequest) && assetBundleRequest == null)
            {
                s_asyncAssetRequests.Remove(assetName);
            }

            if (assetBundleRequest == null)
            {
                List<int> hashes = null;
                s_bundleHashLookup.TryGetValue(bundleHint, out hashes);

                assetBundleRequest = s_assetBundleManager.LoadAssetAsync(assetPath, hashes);
                // Recorded under the key so a later call for the same name shares this request.
                s_asyncAssetRequests.Add(assetName, assetBundleRequest);
            }

            return assetBundleRequest;
        }

        public static string[] GetAllAssetNames(AssetBundleHint bundle)
        {
            List<int> hashes = null;
            s_bundleHashLookup.TryGetValue(bundle, out hashes);

            List<string> allAssetNames = new List<string>();
            // Concatenates the asset names of every bundle of the hint in the order they were
            // opened. The hint must have been registered in Init, since the hash list is used
            // directly.
            for (int i = 0; i < hashes.Count; ++i) 
            {
                allAssetNames.AddRange(s_assetBundleManager.GetAllAssetNames(hashes[i]));
            }

            return allAssetNames.ToArray();
        }

        public static UnityEngine.Object LoadAsset(string assetPath, AssetBundleHint bundleHint, bool instantiate, RootObjectContainer.ContainerType ContainerTypeToParentUnder = RootObjectContainer.ContainerType.LocalScene)
        {
            if (assetPath == null)
            {
                throw new ArgumentNullException("assetPath");
            }

            if (assetPath.Contains("texture (alphaclip)") && (instantiate == !instantiate))
            {
                return null;
            }

            assetPath = GameUtilities.RemoveClone(assetPath);

            // The key is the file name only, so "Items/Traps/Spike_Trap.prefab" and
            // "Other/spike_trap.asset" both become "spike_trap" and share one cache slot.
            string assetName = Path.GetFileNameWithoutExtension(assetPath).ToLowerInvariant();

            UnityEngine.Object asset = null;

            WeakReference storedRef = null;
            // A hit whose WeakReference is null, or whose target was collected or is reported
            // destroyed by Unity's overloaded ==, is removed and the asset is loaded again below.
            if (s_loadedAssets.TryGetValue(assetName, out storedRef))
            {
                if (storedRef == null)
                {
                    s_loadedAssets.Remove(assetName);
                }
                else
                {
                    UnityEngine.Object loadedAsset = storedRef.Target as UnityEngine.Object;

                    if (loadedAsset == null)
                    {
                        s_loadedAssets.Remove(assetName);
                    }
                    else
                    {
                        if (instantiate)
                        {
                            // With instantiate set each call makes a fresh copy of the cached
                            // source; without it every caller gets the same shared source object.
                            asset = InstantiateObject<UnityEngine.Object>(loadedAsset, ContainerTypeToParentUnder);
                        }
                        else
                        {
                            asset = loadedAsset;
                        }

                        return asset;
                    }
                }
            }

            // Load the asset and cache it
            asset = LoadAsset(assetPath, bundleHint);
            if (asset != null)
            {
                // Give it a new GUID, because it's being cached from source
                if (asset is GameObject)
                {
                    GameObject gameObject = asset as GameObject;

                    // The source from the bundle is marked IsFromPrefab and has its GUID
                    // validated, for a GameObject or a Component's object alike; copies made later
                    // are marked IsFromPrefab = false in InstantiateObject.
                    InstanceID instanceId = gameObject.GetComponent<InstanceID>();
                    if (instanceId != null)
                    {
                        instanceId.IsFromPrefab = true;
                        instanceId.ValidateGUID();
                    }
                }
                else if (asset is Component)
                {
                    Component comp = asset as Component;

                    InstanceID instanceId = comp.GetComponent<InstanceID>();
                    if (instanceId != null)
                    {
                        instanceId.IsFromPrefab = true;
                        instanceId.ValidateGUID();
                    }
                }

                // Cache the loaded asset
                WeakReference newRef = new WeakReference(asset);

                // Add cannot meet an existing key here: a live entry returned earlier, and a dead
                // one was removed above.
                s_loadedAssets.Add(assetName, newRef);
            }
            else if (asset == null)
            {
                // A failed load caches nothing, so the next call tries the bundles again.
                return null;
            }

            // Make copy of loaded asset and return
            if (instantiate)
            {
                asset = InstantiateObject<UnityEngine.Object>(asset, ContainerTypeToParentUnder);
            }

            return asset;
        }

        public static void StopAssetAsyncRequest(string assetName)
        {
            // Uses the same lower-cased key as LoadAssetAsync but without RemoveClone. Only the
            // tracking entry is removed, so the next LoadAssetAsync for the name starts a new
            // request.
            string fullAssetName = Path.GetFileNameWithoutExtension(assetName).ToLowerInvariant();

            s_asyncAssetRequests.Remove(fullAssetName);
        }

        public static UnityEngine.Object LoadAssetFromAsyncRequest(string assetName, AssetBundleRequest request, bool instantiate)
        {
            // Returns null while the request is still running, so callers wait on the request
            // before calling this.
            if (request.isDone)
            {
                string fullAssetName = Path.GetFileNameWithoutExtension(assetName).ToLowerInvariant();

                UnityEngine.Object asset = request.asset;

                WeakReference storedRef = null;
                // A live cached asset under the name wins over request.asset, so both load paths
                // share one source object. A dead entry is removed, and on that path the request's
                // asset is returned without being cached by this call.
                if (s_loadedAssets.TryGetValue(fullAssetName, out storedRef))
                {
                    if ((storedRef == null) || (storedRef.Target == null))
                    {
                        s_loadedAssets.Remove(fullAssetName);
                    }
                    else
                    {
                        asset = storedRef.Target as UnityEngine.Object;
                    }
                }
                else
                {
                    // A first completion is cached weakly, even when request.asset is null, which
                    // later lookups then treat as a dead entry.
                    WeakReference newRef = new WeakReference(asset);
                    s_loadedAssets.Add(fullAssetName, newRef);
                }

                // Dropping the request here lets a later LoadAssetAsync for the name start fresh.
                s_asyncAssetRequests.Remove(fullAssetName);

                if (asset == null)
                {
                    UnityEngine.Debug.LogError("LoadAssetFromAsyncRequest(): Despite having completed, the async AssetBundleRequest for asset " + assetName + " returned NULL.");
                    return null;
                }

                if (instantiate)
                    asset = InstantiateObject<UnityEngine.Object>(asset, RootObjectContainer.ContainerType.LocalScene);

                return asset;
            }

            return null;
        }

        public static bool IsAssetLoaded(string assetName)
        {
            return true;
        }

        public static void RemoveNullEntriesFromAssetCache()
        {
            // Sweeps out entries with a null WeakReference or with a collected or destroyed target
            // and keeps live ones; keys are gathered first because the dictionary cannot change
            // during enumeration.
            List<string> assetKeysToRemove = new List<string>();
            foreach (KeyValuePair<string, WeakReference> pair in s_loadedAssets)
            {
                if (pair.Value != null)
                {
                    UnityEngine.Object loadedAsset = pair.Value.Target as UnityEngine.Object;

                    if (loadedAsset == null)
                    {
                        assetKeysToRemove.Add(pair.Key);
                        continue;
                    }

                    continue;
                }

                assetKeysToRemove.Add(pair.Key);
            }

            foreach (string k in assetKeysToRemove)
            {
                s_loadedAssets.Remove(k);
            }
        }

        // NOTE: The below functions will need to be adjusted for the simulation implementation and must never be used outside of this resource manager

        public static GameObject CreateEmptyGameObject(string name)
        {
            GameObject gameObject = CreateEmptyGameObject();
            // The name is set after the object has been created and parented.
            gameObject.name = name;

            return gameObject;
        }

        public static GameObject CreateEmptyGameObject()
        {
            GameObject gameObject = new GameObject();

            // Note: All instantiated objects are being parented to the master container
            if (Application.isPlaying)
            {
                // Only in play mode is the object parented to the LocalScene root container; in
                // edit mode, or when no container exists, it has no parent.
                RootObjectContainer RootObjectContainer = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene);
                if (RootObjectContainer)
                {
                    // Note: This has the effect of marking the game object as persistent
                    RootObjectContainer.ParentGameObjectToRootContainer(gameObject);
                }
            }

            return gameObject;
        }

        public static T InstantiateObject<T>(UnityEngine.Object asset, RootObjectContainer.ContainerType ContainerTypeToParentUnder = RootObjectContainer.ContainerType.LocalScene) where T : UnityEngine.Object
        {
            // The copy starts at the source's own transform pose: a prefab whose root sits at (0,
            // 1, 0) with no rotation is instantiated at (0, 1, 0). Assets with no transform, such
            // as materials, get Vector3.zero and Quaternion.identity, which the next overload does
            // not use for them.
            Transform transform = null;
            if (asset is GameObject)
            {
                transform = (asset as GameObject).transform;
            }
            else if (asset is Component)
            {
                transform = (asset as Component).transform;
            }

            if (transform != null)
            {
                return InstantiateObject<T>(asset, transform.position, transform.rotation, ContainerTypeToParentUnder);
            }

            return InstantiateObject<T>(asset, Vector3.zero, Quaternion.identity, ContainerTypeToParentUnder);
        }

        public static T InstantiateObject<T>(UnityEngine.Object asset, Vector3 position, Quaternion rotation, RootObjectContainer.ContainerType ContainerTypeToParentUnder = RootObjectContainer.ContainerType.LocalScene) where T : UnityEngine.Object
        {
            T original = null;
            if (original == null)
            {
                original = asset as T;
            }

            T instance = null;

            // In play mode GameObjects and Components are first created under the Temporary root
            // container and then moved under ContainerTypeToParentUnder below; other assets are
            // cloned with no pose or parent.
            if ((asset is GameObject) || (asset is Component))
            {
                if (Application.isPlaying)
                {
                    RootObjectContainer RootObjectContainer = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.Temporary);
                    instance = UnityEngine.Object.Instantiate(original, position, rotation, RootObjectContainer.gameObject.transform);
                }
                else
                {
                    instance = UnityEngine.Object.Instantiate(original, position, rotation);
                }
            }
            else
            {
                instance = UnityEngine.Object.Instantiate(original);
            }

            // Give it a new GUID, because it's getting instantiated
            GameObject instanceGameObject = null;
            if (instance is GameObject)
            {
                instanceGameObject = instance as GameObject;
            }
            else if (instance is Component)
            {
                instanceGameObject = (instance as Component).gameObject;
            }

            // Only a GameObject, or a Component's GameObject, gets the InstanceID, Persistence and
            // parenting steps.
            if (instanceGameObject != null)
            {
                InstanceID instanceId = instanceGameObject.GetComponent<InstanceID>();
                if (instanceId != null)
                {
                    // IsFromPrefab = false plus ValidateGUID marks the copy as a new instance, the
                    // reverse of the marking LoadAsset gives the source; the warning fires when
                    // the copy's own active flag is off.
                    instanceId.IsFromPrefab = false;
                    instanceId.ValidateGUID();

                    if (!instanceGameObject.activeSelf)
                    {
                        UIDebug.LogOnScreenWarning("GameResources.Instantiate(): Instantiated " + instanceGameObject.name + " from " + asset.name + ", which is marked Disabled. This will cause duplicate GUID issues!", UIDebug.Department.Programming, 10.0f);
                    }
                }

                // Mark the persistence as not native because it's NOT the native object
                Persistence persistence = instanceGameObject.GetComponent<Persistence>();
                if (persistence)
                {
                    persistence.IsNativeSceneObject = false;
                }

                // Note: All instantiated objects are being parented to the master container
                if (Application.isPlaying)
                {
                    RootObjectContainer RootObjectContainer = null;

                    RootObjectContainer = RootObjectContainer.GetRootObjectContainer(ContainerTypeToParentUnder);
                    // If the requested container does not exist, the instance stays under the
                    // Temporary container it was created in.
                    if (RootObjectContainer)
                    {
                        // Note: This has the effect of marking the game object as persistent
                        RootObjectContainer.ParentGameObjectToRootContainer(instanceGameObject);
                    }
                }
            }

            return instance;
        }

        public static void DestroyGameObject(GameObject obj)
        {
            if (obj)
            {
                // MarkForDestroy runs before Destroy so Persistence is told while the object still
                // exists; Unity removes the object after the current update loop.
                Persistence persistence = obj.GetComponent<Persistence>();
                if (persistence != null)
                {
                    persistence.MarkForDestroy();
                }

                UnityEngine.Object.Destroy(obj);
            }
        }

        public static void DestroyGameObject(GameObject obj, float time)
        {
            if (obj)
            {
                Persistence persistence = obj.GetComponent<Persistence>();
                if (persistence != null)
                {
                    persistence.MarkForDestroy();
                }

                // The object is marked for destroy at once, even though Unity removes it only
                // after the given number of seconds.
                UnityEngine.Object.Destroy(obj, time);
            }
        }

        /// <summary>
        /// Immediately destroys an object, marking it for deletion in LPM if necessary.
        /// WARNING: Only here because adv save/load needs it to be efficient. Do not use it elsewhere.
        /// </summary>
        public static void DestroyGameObjectImmediate(GameObject obj, bool allowDestroyingAssets)
        {
            // obj must not be null or destroyed, since GetComponent is called on it directly.
            Persistence persistence = obj.GetComponent<Persistence>();
            if (persistence != null)
            {
                persistence.MarkForDestroy();
            }

            // allowDestroyingAssets is passed to DestroyImmediate, which permits destroying an
            // asset itself when true.
            UnityEngine.Object.DestroyImmediate(obj, allowDestroyingAssets);
        }

        public static void DestroyGameObjectImmediate(GameObject obj)
        {
            if (obj)
            {
                Persistence persistence = obj.GetComponent<Persistence>();
                if (persistence != null)
                {
                    persistence.MarkForDestroy();
                }

                // Unlike the overload above, a null or destroyed obj is ignored, and assets are
                // not allowed to be destroyed.
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

        public static void DestroyComponent(UnityEngine.Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.", component);
            }
            if (component)
            {
                // NOTE: Need to store this game object reference
                // When the component is destroyed the game object returns null
                GameObject gameObject = component.gameObject;

                // The GameObject reference taken above is what lets the re-cache step below reach
                // the owner's OnyxBehaviors after the component is gone.
                UnityEngine.Object.Destroy(component);

                // Signal that the game object had a component added or removed
                // This will allow for the OnyxBehavior to update its cached components
                SignalComponentAddRemove(gameObject);
            }
        }

        public static void DestroyComponentImmediate(UnityEngine.Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.", component);
            }
            if (component)
            {
                // NOTE: Need to store this game object reference
                // When the component is destroyed the game object returns null
                GameObject gameObject = component.gameObject;

                // DestroyImmediate removes the component at once, so the re-cache below runs after
                // it is gone.
                UnityEngine.Object.DestroyImmediate(component);

                // Signal that the game object had a component added or removed
                // This will allow for the OnyxBehavior to update its cached components
                SignalComponentAddRemove(gameObject);
            }
        }

        public static void DestroyComponent<T>(GameObject gameObject) where T : UnityEngine.Component
        {
            // Only the first T found is destroyed; gameObject must not be null.
            T component = gameObject.GetComponent<T>();
            if (component != null)
            {
                DestroyComponent(component);
            }
        }

        // These handle destroying both assets and non-assets. They exist to allow the calling code to not have to handle these two cases seperately when it doesn't matter for the functionality of the code.
        public static void DestroyGenericObject(UnityEngine.Object obj)
        {
            // GameObject is tested before Component so each goes through its own helper with
            // Persistence marking or OnyxBehavior re-caching; anything else, such as a Material,
            // is destroyed directly if it still exists. A null obj fails all three tests and
            // nothing happens.
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else if (obj)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }

        public static void DestroyGenericObjectImmediate(UnityEngine.Object obj)
        {
            if (obj is GameObject)
            {
                // The GameObject branch uses the overload that ignores a null object and does not
                // allow destroying assets.
                DestroyGameObjectImmediate((GameObject)obj);
            }
            else if (obj is Component)
            {
                DestroyComponentImmediate((Component)obj);
            }
            else if (obj)
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

        public static void DestroyTexture(UnityEngine.Texture texture)
        {
            // These typed helpers forward to Unity's Destroy or DestroyImmediate without the
            // Persistence or OnyxBehavior steps; the Immediate forms default allowDestroyingAssets
            // to false.
            UnityEngine.Object.Destroy(texture);
        }

        public static void DestroyTextureImmediate(UnityEngine.Texture texture, bool allowDestroyingAssets = false)
        {
            UnityEngine.Object.DestroyImmediate(texture, allowDestroyingAssets);
        }

        public static void DestroyMesh(UnityEngine.Mesh mesh)
        {
            UnityEngine.Object.Destroy(mesh);
        }

        public static void DestroyMeshImmediate(UnityEngine.Mesh mesh, bool allowDestroyingAssets = false)
        {
            UnityEngine.Object.DestroyImmediate(mesh, allowDestroyingAssets);
        }

        public static void DestroyMaterial(UnityEngine.Material material)
        {
            UnityEngine.Object.Destroy(material);
        }

        public static void DestroyMaterialImmediate(UnityEngine.Material material, bool allowDestroyingAssets = false)
        {
            UnityEngine.Object.DestroyImmediate(material, allowDestroyingAssets);
        }

        public static void DestroyScriptableObject(UnityEngine.ScriptableObject scriptableObject)
        {
            UnityEngine.Object.Destroy(scriptableObject);
        }

        public static void DestroyAudioClip(UnityEngine.AudioClip audioClip)
        {
            UnityEngine.Object.Destroy(audioClip);
        }

        public static void DestroyAssetBundle(UnityEngine.AssetBundle assetBundle)
        {
            UnityEngine.Object.Destroy(assetBundle);
        }

        public static T[] FindObjectsOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        public static T FindObjectOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public static T GetOrAddComponent<T>(GameObject owner) where T : UnityEngine.Component
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // An existing T is returned when present, so repeated calls never add a second one;
            // otherwise AddComponent adds it and re-caches the OnyxBehaviors.
            T component = owner.GetComponent<T>();
            if (component == null)
            {
                return AddComponent<T>(owner);
            }
            else
            {
                return component;
            }
        }

        public static T AddComponent<T>(GameObject owner) where T : UnityEngine.Component
        {
            T component = null;
            // A null or destroyed owner gives null. Only a successful add re-caches the owner's
            // OnyxBehaviors.
            if (owner)
            {
                component = owner.AddComponent<T>();
                if (component != null)
                {
                    // Signal that the game object had a component added or removed
                    // This will allow for the OnyxBehavior to update its cached components
                    SignalComponentAddRemove(owner);
                }
                else
                {
                    // When AddComponent returns null, the T already on the owner, if any, is
                    // returned instead, without a re-cache.
                    component = owner.GetComponent<T>();
                }
            }

            return component;
        }

        public static UnityEngine.Component AddComponent(GameObject owner, Type componentType)
        {
            UnityEngine.Component component = null;
            if (owner)
            {
                // Same rules as the generic overload: a null owner gives null, and a null add
                // falls back to GetComponent without a re-cache.
                component = owner.AddComponent(componentType);
                if (component != null)
                {
                    // Signal that the game object had a component added or removed
                    // This will allow for the OnyxBehavior to update its cached components
                    SignalComponentAddRemove(owner);
                }
                else
                {
                    component = owner.GetComponent(componentType);
                }
            }

            return component;
        }

        /// <summary>
        /// Re-caches the components of the GameObject's OnyxBehaviors.
        /// </summary>
        private static void SignalComponentAddRemove(GameObject owner)
        {
            try
            {
                // owner must not be null. GetComponents fills the shared list in place, and
                // finally empties it even if a CacheComponents call throws, so no references
                // linger in the static list.
                owner.GetComponents<OnyxBehavior>(s_onyxBehaviorList);
                for (int i = 0; i < s_onyxBehaviorList.Count; ++i)
                {
                    OnyxBehavior onyxBehavior = s_onyxBehaviorList[i];
                    if (onyxBehavior)
                    {
                        // Every OnyxBehavior on the owner that still exists rebuilds its cached
                        // components.
                        onyxBehavior.CacheComponents();
                    }
                }
            }
            finally
            {
                s_onyxBehaviorList.Clear();
            }
        }

        // New prefab caching functions:
        public static GameObject GetTrapPrefab(string prefabFilename)
        {
            if (string.IsNullOrEmpty(prefabFilename))
            {
                return null;
            }

            // Traps load from the Items bundles. The strong cache is checked first, so only the
            // first successful call per filename reaches LoadAsset; a failed load stores nothing
            // and is retried on the next call.
            GameObject trapPrefab = null;

            // First search for the prefab in our cache
            if (m_trapPrefabCache.TryGetValue(prefabFilename, out trapPrefab))
            {
                return trapPrefab;
            }

            // It didn't exist in the cache so cache it
            trapPrefab = LoadAsset(prefabFilename, AssetBundleHint.Items, false) as GameObject;
            if (trapPrefab != null)
            {
                m_trapPrefabCache.Add(prefabFilename, trapPrefab);
                return trapPrefab;
            }

            return null;
        }

        public static GameObject GetProjectilePrefab(string prefabFilename)
        {
            if (string.IsNullOrEmpty(prefabFilename))
                return null;

            // Same pattern from the Projectiles bundles. Keys here are case-sensitive, so "Arrow"
            // and "arrow" get separate entries even though LoadAsset maps both to the key "arrow".
            GameObject projectilePrefab = null;

            // First search for the prefab in our cache
            if (m_projectilePrefabCache.TryGetValue(prefabFilename, out projectilePrefab))
                return projectilePrefab;

            // It didn't exist in the cache so cache it
            projectilePrefab = LoadAsset(prefabFilename, AssetBundleHint.Projectiles, false) as GameObject;
            if (projectilePrefab != null)
            {
                m_projectilePrefabCache.Add(prefabFilename, projectilePrefab);
                return projectilePrefab;
            }

            return null;
        }

        public static GameObject GetEffectsPrefab(string prefabFilename, GameDataObject context = null)
        {
            if (string.IsNullOrEmpty(prefabFilename))
                return null;

            GameObject effectsPrefab = null;

            // First search for the prefab in our cache
            if (m_effectsPrefabCache.TryGetValue(prefabFilename, out effectsPrefab))
                return effectsPrefab;

            // It didn't exist in the cache so cache it
            UnityEngine.Object loadedObj = LoadAsset(prefabFilename, AssetBundleHint.VFX, false);
            // An asset that loads but is not a GameObject is treated like a missing one.
            effectsPrefab = loadedObj as GameObject;
            if (effectsPrefab != null)
            {
                m_effectsPrefabCache.Add(prefabFilename, effectsPrefab);
                return effectsPrefab;
            }

            // On failure an on-screen warning names the file and, when context is given,
            // context.DebugName; nothing is cached, so the warning repeats on each failed call.
            if (context != null)
            {
                UIDebug.LogOnScreenWarning("Could not load effect '" + prefabFilename + "' (referenced by '" + context.DebugName + "').", UIDebug.Department.Art, 10.0f);
            }
            else
            {
                UIDebug.LogOnScreenWarning("Could not load effect '" + prefabFilename + "'.", UIDebug.Department.Art, 10.0f);
            }

            return null;
        }

        // ***** DEBUG FUNCTIONS *** USE ONLY FOR PC DEBUG
        public static void ToggleDisplayDebug()
        {
        }

        public static void DisplayDebugInfo()
        {
        }

        public static void DebugClear()
        {
        }

        public class AssetBundleRefCount
        {
            public AssetBundle Bundle;

            public int RefCount;
        };
    }
}
