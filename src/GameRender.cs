/*
 * Each late update, this camera component sizes its render targets to the screen, drives the
 * camera control, traces four near-plane rays toward a horizontal plane at the level's maximum
 * height, and publishes camera, frustum, ambient-map and wind data as global shader values. Just
 * before the camera renders, it makes its render targets current, fades effects while the game is
 * paused, clears the color targets and pushes day/night or identity color grading. Static options
 * for lights, particles, shadows and vegetation record the instance IDs of the objects they
 * change, so switching an option back restores only those objects. The records are cleared on a
 * game-state reset and re-applied whenever a level loads. RefreshRenderer keeps extra prepass
 * materials for renderers that are partly transparent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Onyx;
using Game;
using GameMode = Game.GameMode;

[ExecuteInEditMode]
public class GameRender : BaseRender
{
    /// <summary>
    /// Built by RefreshRenderer for each partly transparent renderer. The materials and passes
    /// arrays run in parallel, with one entry per shared material slot; a null material means that
    /// slot gets no prepass.
    /// </summary>
    public struct DrawRendererParams
    {
        public Game.AlphaControl alphaControl;
        public Material[] materials;
        public int[] passes;
    }

    /// <summary>
    /// Holds an entry only while the renderer's last RefreshRenderer alpha was strictly between 0
    /// and 1. The entry is removed, and its created materials destroyed, once alpha leaves that
    /// range.
    /// </summary>
    public Dictionary<Renderer, DrawRendererParams> TransparentRenderers = new Dictionary<Renderer, DrawRendererParams>();

    /// <summary>
    /// Set in OnyxAwake and OnyxEnable and cleared in OnyxDestroy only if it still points at this
    /// component; ToggleLights reads it without a null check.
    /// </summary>
    public static GameRender Instance = null;

    public Texture2D DefaultWhiteTexture { get { return m_defaultWhiteTexture; } }
    public Texture3D IdentityColorGradeLut { get { return m_identityColorGradeLut; } }

    /// <summary>
    /// When set, OnyxStart leaves the stream tile manager and ortho settings unset, and
    /// SetupCameras returns at once.
    /// </summary>
    public bool m_blockoutMode = false;
    [Range(0.0f,1.0f)]
    public float InteriorShadow = 0.5f;

    /// <summary>
    /// This width and the height below hold the screen size at the last camera-control reset;
    /// DoUpdate compares them against the current screen size.
    /// </summary>
    private int m_screen_width;
    private int m_screen_height;
    /// <summary>
    /// Set on enable and whenever DoUpdate sees the screen size differ from the stored one. The
    /// reset itself runs at the start of the next DoUpdate, so a resize from 1920 to 1280 is
    /// noticed in one frame and ResetAtEdges runs in the following one.
    /// </summary>
    private bool m_ccNeedsReset;

    public bool debugShowFrustumRays = false;
    public bool debugShowHighPlaneRays = true;
    public bool debugShowInterpolatedHighPlaneRay = true;

    /// <summary>
    /// Passed to GetFrustumRayForScreenCoords as interpolation factors, so 0..1 spans the screen;
    /// these are not pixels.
    /// </summary>
    public Vector2 debugInterpolateScreenCoords = Vector2.zero;

    /// <summary>
    /// This value and the specular scale are uploaded together as Game_GIScale in OnPreRender.
    /// </summary>
    [Range(0.0f, 4.0f)]
    public float GIScale_Diffuse = 1.0f;
    [Range(0.0f, 1.0f)]
    public float GIScale_Specular = 1.0f;
    [Range(0.0f, 1.0f)]
    public float DebugShadowScale_Sun = 1.0f;
    [Range(0.0f, 1.0f)]
    public float DebugShadowScale_ShadowMap = 1.0f;
    [Range(0.0f, 1.0f)]
    public float DebugShadowScale_Cloud = 1.0f;

    [Range(0f, 10f)]
    public float SpecGlowScale;

    public float SunShadowCameraOffsetX;
    public float SunShadowCameraOffsetZ;

    /// <summary>
    /// For each screen corner, xyz is a world point on the near plane and w is the distance along
    /// the camera direction to the high plane. 00 is the bottom-left corner, 10 bottom-right, 01
    /// top-left and 11 top-right. All four stay zero until ComputeHighPlaneRays first runs.
    /// </summary>
    private Vector4 m_cameraFrustumRay00 = Vector4.zero;
    private Vector4 m_cameraFrustumRay10 = Vector4.zero;
    private Vector4 m_cameraFrustumRay01 = Vector4.zero;
    private Vector4 m_cameraFrustumRay11 = Vector4.zero;
    private Vector3 m_cameraDirection = Vector3.zero;
    private Vector3 m_cameraPosition = Vector3.zero;
    /// <summary>
    /// Kept in 0..1 and moved by 2 per unscaled second in OnPreRender, so a full fade in either
    /// direction takes half a second.
    /// </summary>
    private float m_currentVFXFade = 1.0f;

    /// <summary>
    /// Created in OnyxAwake. RegisterVisibleStreamTile adds each GameObject at most once.
    /// </summary>
    private ArrayList m_visibleStreamTileObjectList;

    private Camera m_camera;
    private CameraControl m_cameraControl;
    private StreamTileManager m_streamTileManager;
    private DayNightRender m_dayNightRender;
    private SyncCameraOrthoSettings m_syncCameraOrthoSettings;
    private Light m_directionalLight;
    private ShadowProbe m_directionalShadow;

    private LevelInfo m_levelInfo = null;

    private Texture2D m_defaultSpecularGlossTexture;
    private Texture2D m_defaultWhiteTexture;
    private RenderTexture m_defaultShadowTexture;
    private Texture3D m_identityColorGradeLut;

    private RenderTargets m_renderTargets;

    /// <summary>
    /// Orders cameras by ascending depth, for example depth -1 before depth 0. A null on either
    /// side compares equal, so nulls keep no defined position in a sort.
    /// </summary>
    public class CameraDepthComparer : IComparer<Camera>
    {
        private static CameraDepthComparer s_instance;
        /// <summary>
        /// Created lazily on first access and shared afterwards.
        /// </summary>
        public static CameraDepthComparer Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new CameraDepthComparer();
                return s_instance;
            }
        }
        public int Compare(Camera a, Camera b)
        {
            if ((a == null) || (b == null))
                return 0;
            if (a.depth > b.depth)
                return 1;
            if (a.depth == b.depth)
                return 0;
            return -1;
        }
    }

    public static bool IsEditorNotPlayer()
    {
        return false;
    }

    public DayNightRender GetDayNightRender()
    {
        return m_dayNightRender;
    }

    public StreamTileManager GetStreamTileManager()
    {
        return m_streamTileManager;
    }

    public SyncCameraOrthoSettings GetSyncCameraOrthoSettings()
    {
        return m_syncCameraOrthoSettings;
    }

    /// <summary>
    /// Does a bilinear blend of the four corner rays: first along x on the bottom and top edges,
    /// then along y between them. For example, x = 0.5 and y = 0 gives the midpoint of rays 00 and
    /// 10, including their w distances. The result reflects the last ComputeHighPlaneRays call.
    /// </summary>
    public Vector4 GetFrustumRayForScreenCoords( float x, float y )
    {
        Vector4 frustumRay2d0 = Vector4.Lerp( m_cameraFrustumRay00, m_cameraFrustumRay10, x );
        Vector4 frustumRay2d1 = Vector4.Lerp( m_cameraFrustumRay01, m_cameraFrustumRay11, x );
        Vector4 frustumRay3d = Vector4.Lerp( frustumRay2d0, frustumRay2d1, y );
        return frustumRay3d;
    }

    public Texture2D GetDefaultSpecularGlossTexture()
    {
        return m_defaultSpecularGlossTexture;
    }

    public Vector3 GetCameraDirection()
    {
        return m_cameraDirection;
    }

    public Vector3 GetCameraPosition()
    {
        return m_cameraPosition;
    }

    /// <summary>
    /// Checks for an existing entry with a linear scan before adding, so registration costs time
    /// proportional to the number of registered tiles.
    /// </summary>
    public void RegisterVisibleStreamTile( GameObject game_obj )
    {
        if( IsEditorNotPlayer() && m_visibleStreamTileObjectList == null )
        {
            m_visibleStreamTileObjectList = new ArrayList();
        }

        bool alreadyRegistered = false;
        foreach( GameObject visible_stream_tile in m_visibleStreamTileObjectList )
        {
            if( visible_stream_tile == game_obj )
            {
                alreadyRegistered = true;
                break;
            }
        }

        if ( !alreadyRegistered )
        {
            m_visibleStreamTileObjectList.Add( game_obj );
        }
    }

    /// <summary>
    /// ArrayList.Remove takes out the first matching entry and does nothing if the object is
    /// absent.
    /// </summary>
    public void UnregisterVisibleStreamTile( GameObject game_obj )
    {
        if( m_visibleStreamTileObjectList != null )
        {
            m_visibleStreamTileObjectList.Remove( game_obj );
        }
    }

    /// <summary>
    /// The level-loaded subscription made here is undone with UnsubscribeSafe in OnyxDestroy.
    /// </summary>
    protected override void OnyxAwake()
    {
        base.OnyxAwake();

        Instance = this;

        m_visibleStreamTileObjectList = new ArrayList();

        GameState.OnLevelLoaded.Subscribe( OnLevelLoaded );
    }

    /// <summary>
    /// Requests a camera-control reset for the next DoUpdate, and fetches the camera and camera
    /// control again because the component can be re-enabled after OnyxStart.
    /// </summary>
    protected override void OnyxEnable()
    {
        base.OnyxEnable();

        Instance = this;
        m_ccNeedsReset = true;

        m_camera = GetComponent<Camera>();
        m_cameraControl = GetComponent<CameraControl>();

        m_streamTileManager = StreamTileManager.Instance;
        if (!m_streamTileManager)
        {
            SetStreamTileManager();
        }
    }

    /// <summary>
    /// In play mode, searches under this object's root container, including inactive children.
    /// Outside play mode, it searches the scene and accepts only a single result. When the count is
    /// zero or more than one, the manager stays null; the error is logged only when no world map is
    /// active.
    /// </summary>
    public void SetStreamTileManager()
    {
        if (Application.isPlaying)
        {
            m_streamTileManager = RootObjectContainer.GetParentRootObjectContainer(this.gameObject).GetComponentInChildren<StreamTileManager>(true);
            return;
        }
        StreamTileManager[] stmArr = ResourceManager.FindObjectsOfType<StreamTileManager>();
        if (stmArr.Length != 1)
        {
            if ((WorldMapGlobal.Instance == null) || (!WorldMapGlobal.Instance.IsWorldMapActive))
            {
                Debug.LogError("GameRender::Start() - Should be exactly one StreamTileManager in scene");
            }
            m_streamTileManager = null;
        }
        else
        {
            m_streamTileManager = stmArr[0];
        }
    }
    /// <summary>
    /// Removes both option handlers added in OnyxStart and releases the render targets before the
    /// base class tears down.
    /// </summary>
    protected override void OnyxDestroy()
    {
        GameState.Option.OnMultiSamplesChanged -= OnMultiSamplesChanged;
        GameState.Option.OptionsReloaded -= OnOptionsReloaded;

        if( Instance == this )
        {
            Instance = null;
        }

        if (m_renderTargets != null)
        {
            m_renderTargets.Dispose();
            m_renderTargets = null;
        }

        GameState.OnLevelLoaded.UnsubscribeSafe( OnLevelLoaded );

        base.OnyxDestroy();
    }

    /// <summary>
    /// SetupCameras runs before the default textures and render targets are built.
    /// OnOptionsReloaded is called directly at the end, so current options take effect at once
    /// through the static property setters, which may run the toggles.
    /// </summary>
    protected override void OnyxStart()
    {
        base.OnyxStart();

        m_camera = GetComponent<Camera>();

        SetupCameras();

        // Ambient light is forced to black for this renderer.
        RenderSettings.ambientLight = Color.black;

        m_defaultSpecularGlossTexture = CreateDefaultTexture(new Color(0, 0, 0, 0));
        m_defaultWhiteTexture = CreateDefaultTexture(Color.white);
        m_identityColorGradeLut = CreateIdentityColorGradeLut();
        // A 1x1 shadow-map render texture with a 24-bit depth buffer.
        m_defaultShadowTexture = new RenderTexture(1, 1, 24, RenderTextureFormat.Shadowmap);
        m_defaultShadowTexture.name = "Default Shadow RT";

        // Starts at the current screen size and multisample option. DoUpdate resizes it later, and
        // OnMultiSamplesChanged keeps its sample count in step.
        m_renderTargets = new RenderTargets( new Vector2i( Screen.width, Screen.height ), GameState.Option.MultiSamples );
        GameState.Option.OnMultiSamplesChanged += OnMultiSamplesChanged;

        FindLevelInfo();

        m_cameraControl = GetComponent<CameraControl>();

        if( m_blockoutMode )
        {
            m_streamTileManager = null;
        }
        else
        {
            m_streamTileManager = StreamTileManager.Instance;
            if (!m_streamTileManager)
            {
                SetStreamTileManager();
            }

            // Uses the same rule as the stream tile manager: exactly one in the scene, otherwise
            // null, with the error suppressed while a world map is active.
            SyncCameraOrthoSettings[] sos = ResourceManager.FindObjectsOfType<SyncCameraOrthoSettings>();
            if (sos.Length != 1)
            {
                if ((WorldMapGlobal.Instance == null) || (!WorldMapGlobal.Instance.IsWorldMapActive))
                {
                    Debug.LogError("GameRender::Start() - Should be exactly one SyncCameraOrthoSettings in scene");
                }
                m_syncCameraOrthoSettings = null;
            }
            else
            {
                m_syncCameraOrthoSettings = sos[0];
            }
        }

        // Zero day/night renderers is accepted silently. More than one logs an error and leaves
        // the field null, so OnPreRender falls back to identity grading.
        m_dayNightRender = null;
        DayNightRender[] dnrs = ResourceManager.FindObjectsOfType<DayNightRender>();
        if (dnrs.Length > 1)
        {
            Debug.LogError("GameRender::Start() - Should be no more than one DayNightRender in scene");
            m_dayNightRender = null;
        }
        else if (dnrs.Length == 1)
        {
            m_dayNightRender = dnrs[0];
        }

        // The directional light and shadow are looked up only if not already held, so an existing
        // reference survives another OnyxStart.
        if( m_directionalLight == null )
        {
            m_directionalLight = FindSceneDirectionalLight();
        }

        if( m_directionalShadow == null )
        {
            m_directionalShadow = FindSceneDirectionalShadow();
        }

        GameState.Option.OptionsReloaded += OnOptionsReloaded;
        OnOptionsReloaded(GameState.Option);
    }

    /// <summary>
    /// Forwards the new multisample count to the live render targets.
    /// </summary>
    private void OnMultiSamplesChanged(int multiSamples)
    {
        m_renderTargets.Samples = multiSamples;
    }

    /// <summary>
    /// Each option maps inversely onto a static property, and a setter runs its toggle only when
    /// the value actually changes.
    /// </summary>
    private void OnOptionsReloaded(GameMode options)
    {
        DisableLights = !options.GetOption(GameOption.BoolOption.LIGHTS);
        DisableHairTransparencyInGameView = !options.GetOption(GameOption.BoolOption.HAIR_TRANSPARENCY);
        DisableVegetation = !options.GetOption(GameOption.BoolOption.VEGETATION);
    }

    protected override void OnyxLateUpdate()
    {
        base.OnyxLateUpdate();
        DoUpdate(true);
    }

    /// <summary>
    /// Also callable directly; passing false skips UpdateCamera while still refreshing render
    /// targets, shader globals, streaming, ambient-map and wind data. Returns at once while the
    /// camera is missing.
    /// </summary>
    public void DoUpdate(bool updateCameraControl)
    {
        if (m_camera == null)
        {
            return;
        }

        LevelInfo levelInfo = FindLevelInfo();

        Vector2i screenSize = new Vector2i( Screen.width, Screen.height );
        // Render targets are resized only when the screen size changes, but they get Update every
        // frame.
        if( m_renderTargets != null )
        {
            if( m_renderTargets.Size != screenSize )
            {
                m_renderTargets.Size = screenSize;
            }
            m_renderTargets.Update();
        }

        int screen_width = Screen.width;
        int screen_height = Screen.height;

        // Done before the size check below, so a reset requested this frame is carried out on the
        // next call.
        if( m_ccNeedsReset && m_cameraControl )
        {
            m_cameraControl.ResetAtEdges();
            m_ccNeedsReset = false;
            m_screen_width = Screen.width;
            m_screen_height = Screen.height;
        }

        if( screen_width != m_screen_width || screen_height != m_screen_height )
        {
            m_ccNeedsReset = true;
        }

        if( updateCameraControl && m_cameraControl != null )
        {
            m_cameraControl.UpdateCamera();
        }
        
        if( levelInfo != null )
        {
            ComputeHighPlaneRays( levelInfo );

            // The w component holds the reciprocal of the view direction's vertical part. For a
            // camera looking down with dir.y = -0.5, recZ is -2.
            float recZ = 1.0f / m_cameraDirection.y;
            Vector4 cameraDir = new Vector4( m_cameraDirection.x, m_cameraDirection.y, m_cameraDirection.z, recZ );
            ResourceManager.SetGlobalShaderVector( "Game_CameraDirection", cameraDir );
            ResourceManager.SetGlobalShaderVector( "Game_HighPlaneRay00", m_cameraFrustumRay00 );
            ResourceManager.SetGlobalShaderVector( "Game_HighPlaneRay10", m_cameraFrustumRay10 );
            ResourceManager.SetGlobalShaderVector( "Game_HighPlaneRay01", m_cameraFrustumRay01 );
            ResourceManager.SetGlobalShaderVector( "Game_HighPlaneRay11", m_cameraFrustumRay11 );

            // The corner and axis vectors let a shader rebuild any screen point at depth 0 as
            // corner + u * axisX + v * axisY, with u and v in 0..1.
            Vector3 frustumCorner00WS = m_camera.ScreenToWorldPoint( new Vector3( 0, 0, 0 ) );
            Vector3 frustumCorner10WS = m_camera.ScreenToWorldPoint( new Vector3( m_camera.pixelWidth, 0, 0 ) );
            Vector3 frustumCorner01WS = m_camera.ScreenToWorldPoint( new Vector3( 0, m_camera.pixelHeight, 0 ) );
            ResourceManager.SetGlobalShaderVector( "Game_FrustumCorner00", frustumCorner00WS );
            ResourceManager.SetGlobalShaderVector( "Game_FrustumAxisX", frustumCorner10WS - frustumCorner00WS );
            ResourceManager.SetGlobalShaderVector( "Game_FrustumAxisY", frustumCorner01WS - frustumCorner00WS );

            // Scales the level's height range by -recZ. With heights 0 to 10 and dir.y = -0.5, the
            // range is 10 * 2 = 20, and the scale/bias pair becomes (-20, 20).
            float terrainRange = ( levelInfo.m_HeightRange_Max - levelInfo.m_HeightRange_Min ) * ( -cameraDir.w );
            ResourceManager.SetGlobalShaderVector( "Game_PlaneScaleBias", new Vector2( -terrainRange, terrainRange ) );
        }

        // Reciprocal pixel size, for example 1/1920 across a 1920-pixel-wide camera.
        Vector4 screenPixelSize = new Vector4( 1.0f / m_camera.pixelWidth, 1.0f / m_camera.pixelHeight, 0.0f, 0.0f );
        ResourceManager.SetGlobalShaderVector( "Game_ScreenPixelSize", screenPixelSize );

        // Streaming is updated after the camera update above, so it sees this frame's camera.
        if( m_streamTileManager )
        {
            m_streamTileManager.HandleUpdate();
        }

        UpdateAmbientMapValues();

        UpdateWindUniforms();
    }

    /// <summary>
    /// These static sets hold GameObject instance IDs of objects each toggle has changed. They are
    /// shared by all instances and last across scene loads until OnGameStateReset.
    /// </summary>
    static HashSet<int> m_disabledLights = new HashSet<int>();
    static HashSet<int> m_disabledParticles = new HashSet<int>();
    /// <summary>
    /// The renderer settings ToggleShadows overwrites, kept so they can be put back as they were.
    /// </summary>
    private struct SavedShadowSettings
    {
        public UnityEngine.Rendering.LightProbeUsage lightProbeUsage;
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
    }
    static Dictionary<int, SavedShadowSettings> m_disabledShadows = new Dictionary<int, SavedShadowSettings>();
    static HashSet<int> m_disabledVegetation = new HashSet<int>();

    /// <summary>
    /// Name of the last loaded scene, set in OnLevelLoaded. OptimizeVegetation touches only
    /// renderers in this scene.
    /// </summary>
    static string m_disableSceneName = string.Empty;

    static bool m_disableLights = false;
    /// <summary>
    /// Same pattern as the other static options: the setter stores the value and applies it only
    /// when it changes, so setting the current value again does nothing.
    /// </summary>
    public static bool DisableLights
    {
        get
        {
            return m_disableLights; }
        set
        {
            if (m_disableLights != value)
            {
                m_disableLights = value;
                ToggleLights();
            }
        }
    }

    static bool m_disableParticles = false;
    public static bool DisableParticles
    {
        get
        {
            return m_disableParticles;
        }
        set
        {
            if (m_disableParticles != value)
            {
                m_disableParticles = value;
                ToggleParticles();
            }
        }
    }

    static bool m_disableShadows = false;
    public static bool DisableShadows
    {
        get
        {
            return m_disableShadows;
        }
        set
        {
            if (m_disableShadows != value)
            {
                m_disableShadows = value;
                ToggleShadows();
            }
        }
    }

    static bool m_disableVegetation = false;
    public static bool DisableVegetation
    {
        get
        {
            return m_disableVegetation;
        }
        set
        {
            if (m_disableVegetation != value)
            {
                m_disableVegetation = value;
                ToggleVegetation();
            }
        }
    }

    /// <summary>
    /// A change here updates the hair shader LOD for the game view.
    /// </summary>
    static bool m_disableHairTransparencyInGameView = false;
    public static bool DisableHairTransparencyInGameView
    {
    get
    {
        return m_disableHairTransparencyInGameView;
    }
    set
    {
        if (m_disableHairTransparencyInGameView != value)
        {
            m_disableHairTransparencyInGameView = value;

            UpdateHairTransparencyLOD(true);
        }
    }
    }

    static bool m_oceanMaskQualityHigh = false;
    public static bool OceanMaskQualityHigh
    {
        get
        {
            return m_oceanMaskQualityHigh;
        }
        set
        {
            if (m_oceanMaskQualityHigh != value)
            {
                m_oceanMaskQualityHigh = value;
            } 
        }
    }

    static bool m_occlusionQualityHigh = false;
    public static bool OcclusionQualityHigh
    {
        get
        {
            return m_occlusionQualityHigh;
        }
        set
        {
            if (m_occlusionQualityHigh != value)
            {
                m_occlusionQualityHigh = value;
            }
        }
    }

    /// <summary>
    /// Runs once per type load, so the reset handler is subscribed exactly once however many
    /// instances exist.
    /// </summary>
    static GameRender()
    {
        GameState.OnReset.Subscribe( OnGameStateReset );
    }

    /// <summary>
    /// After this, objects an option already changed stay as they are. Switching the option back
    /// restores only objects recorded after the reset.
    /// </summary>
    public static void OnGameStateReset( GameState.ResetStyle style )
    {
        m_disabledLights.Clear();
        m_disabledParticles.Clear();
        m_disabledShadows.Clear();
        m_disabledVegetation.Clear();
    }

    /// <summary>
    /// Returns early when lights are wanted and none are recorded. FindObjectsOfTypeAll also
    /// returns assets and inactive objects, so only active objects in a valid scene are handled.
    /// The main directional light is always skipped, and only lights that were enabled get
    /// recorded, so lights already off stay off when the option is restored.
    /// </summary>
    public static void ToggleLights()
    {
        if (!m_disableLights && m_disabledLights.Count == 0)
        {
            return;
        }

        Light dirLight = Instance.m_directionalLight;

        foreach (Light light in Resources.FindObjectsOfTypeAll(typeof(Light)))
        {
            if (!light.gameObject.activeInHierarchy)
            {
                continue;
            }

            UnityEngine.SceneManagement.Scene gameObjectScene = light.gameObject.scene;
            if (!gameObjectScene.IsValid())
                continue;

            if (light == dirLight)
            {
                continue;
            }

            int id = light.gameObject.GetInstanceID();
            if (m_disableLights)
            {
                if (light.enabled && !m_disabledLights.Contains(id))
                {
                    m_disabledLights.Add(id);
                    light.enabled = false;
                }
            }
            else
            {
                if (m_disabledLights.Contains(id))
                {
                    light.enabled = true;
                    m_disabledLights.Remove(id);
                }
            }
        }
    }

    /// <summary>
    /// Only live, emitting systems are recorded. Turning off the emission module stops new
    /// particles, while particles already alive run out their lifetime.
    /// </summary>
    public static void ToggleParticles()
    {
        if (!m_disableParticles && m_disabledParticles.Count == 0)
        {
            return;
        }

        foreach (ParticleSystem particleSystem in Resources.FindObjectsOfTypeAll(typeof(ParticleSystem)))
        {
            if (!particleSystem.gameObject.activeInHierarchy)
            {
                continue;
            }

            UnityEngine.SceneManagement.Scene gameObjectScene = particleSystem.gameObject.scene;
            if( !gameObjectScene.IsValid() )
                continue;

            int id = particleSystem.gameObject.GetInstanceID();
            if (m_disableParticles)
            {
                if (particleSystem.IsAlive() && particleSystem.isEmitting && !m_disabledParticles.Contains(id))
                {
                    m_disabledParticles.Add(id);
                    // The emission module is a handle onto the system, so setting enabled through
                    // this local changes the particle system itself.
                    ParticleSystem.EmissionModule emit = particleSystem.emission;
                    emit.enabled = false;
                }
            }
            else
            {
                if (m_disabledParticles.Contains(id))
                {
                    ParticleSystem.EmissionModule emit = particleSystem.emission;
                    emit.enabled = true;
                    m_disabledParticles.Remove(id);
                }
            }
        }
    }

    /// <summary>
    /// Each renderer's probe usage, shadow casting and shadow receiving are stored once, keyed by
    /// GameObject ID, and put back exactly when the option is cleared.
    /// </summary>
    public static void ToggleShadows()
    {
        if (!m_disableShadows && m_disabledShadows.Count == 0)
        {
            return;
        }

        foreach (Renderer renderer in Resources.FindObjectsOfTypeAll(typeof(Renderer)))
        {
            if (!renderer.gameObject.activeInHierarchy)
            {
                continue;
            }

            UnityEngine.SceneManagement.Scene gameObjectScene = renderer.gameObject.scene;
            if( !gameObjectScene.IsValid() )
                continue;

            int id = renderer.gameObject.GetInstanceID();
            if (m_disableShadows)
            {
                // Lighting-probe and shadow settings are saved before being overwritten, and
                // re-enabling restores them.
                if (!m_disabledShadows.ContainsKey(id))
                {
                    SavedShadowSettings saved = new SavedShadowSettings();
                    saved.lightProbeUsage = renderer.lightProbeUsage;
                    saved.shadowCastingMode = renderer.shadowCastingMode;
                    saved.receiveShadows = renderer.receiveShadows;
                    m_disabledShadows.Add(id, saved);
                    renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                    renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    renderer.receiveShadows = false;
                }
            }
            else
            {
                SavedShadowSettings saved;
                if (m_disabledShadows.TryGetValue(id, out saved))
                {
                    renderer.lightProbeUsage = saved.lightProbeUsage;
                    renderer.shadowCastingMode = saved.shadowCastingMode;
                    renderer.receiveShadows = saved.receiveShadows;
                    m_disabledShadows.Remove(id);
                }
            }
        }
    }

    /// <summary>
    /// Only mesh renderers whose material passes IsVegetation are considered. Their renderer is
    /// switched off and recorded, so restoring re-enables exactly those.
    /// </summary>
    public static void ToggleVegetation()
    {
        if (!m_disableVegetation && m_disabledVegetation.Count == 0)
        {
            return;
        }

        foreach (MeshRenderer meshRenderer in Resources.FindObjectsOfTypeAll(typeof(MeshRenderer)))
        {
            if (!meshRenderer.gameObject.activeInHierarchy)
            {
                continue;
            }

            UnityEngine.SceneManagement.Scene gameObjectScene = meshRenderer.gameObject.scene;
            if( !gameObjectScene.IsValid() )
                continue;

            if (!IsVegetation(meshRenderer))
            {
                continue;
            }

            int id = meshRenderer.gameObject.GetInstanceID();
            if (m_disableVegetation)
            {
                if (!m_disabledVegetation.Contains(id))
                {
                    m_disabledVegetation.Add(id);
                    meshRenderer.enabled = false;
                }
            }
            else
            {
                if (m_disabledVegetation.Contains(id))
                {
                    meshRenderer.enabled = true;
                    m_disabledVegetation.Remove(id);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the toggles, this does not skip inactive objects. It turns off motion vectors on
    /// vegetation in the last loaded scene and makes the nearest parent Animator cull transform
    /// updates when off screen. Nothing records these changes, so there is no matching undo.
    /// </summary>
    public static void OptimizeVegetation()
    {
        foreach( MeshRenderer meshRenderer in Resources.FindObjectsOfTypeAll(typeof(MeshRenderer)))
        {
            UnityEngine.SceneManagement.Scene gameObjectScene = meshRenderer.gameObject.scene;
            if (!(gameObjectScene.name == m_disableSceneName))
                continue;

            if( !IsVegetation( meshRenderer ) )
            {
                continue;
            }

            meshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            Animator animator = meshRenderer.gameObject.GetComponentInParent<Animator>();
            if( animator != null )
            {
                animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            }
        }
    }

    /// <summary>
    /// Matches by substring of the shader name, so any shader whose name contains either token
    /// counts. A null renderer or a null material returns false.
    /// </summary>
    private static bool IsVegetation(MeshRenderer meshRenderer)
    {
        if (meshRenderer != null)
        {
            // Renderer.sharedMaterial is read, so no instance material is created for the
            // renderers tested.
            Material material = meshRenderer.sharedMaterial;
            if (material != null)
            {
                if (material.shader.name.Contains("VegetationTrunk3D") || material.shader.name.Contains("VegetationCanopy3D"))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// These fixed four-slot arrays are reused each frame and uploaded whole as shader vector
    /// arrays.
    /// </summary>
    private static Vector4[] Game_WindZone_Direction = new Vector4[4];
    private static Vector4[] Game_WindZone_Params1 = new Vector4[4];
    private static Vector4[] Game_WindZone_Params2 = new Vector4[4];

    private static List<WindZone> s_windZones = new List<WindZone>();

    /// <summary>
    /// Sorts by mode in descending order; since Unity's Spherical value is above Directional,
    /// spherical zones come first, larger radius first. For example, spherical r = 5, spherical r =
    /// 20 and a directional zone sort to r = 20, r = 5, directional. Directional zones compare
    /// equal among themselves.
    /// </summary>
    static int CompareWindZone(WindZone l, WindZone r)
    {
        if (l.mode < r.mode)
            return 1;
        if (l.mode > r.mode)
            return -1;
        if (l.mode == WindZoneMode.Directional)
        {
            return 0;
        }
        if (l.radius < r.radius)
            return 1;
        if (l.radius > r.radius)
            return -1;
        return 0;
    }

    /// <summary>
    /// Collects active zones from the weather manager. If there are none, it returns before
    /// uploading, so the shader arrays keep their last values. Otherwise it fills the first four
    /// zones in sorted order and pads the remaining slots.
    /// </summary>
    private void UpdateWindUniforms()
    {
        if (WeatherManager.Instance == null)
        {
            return;
        }

        s_windZones.Clear();

        List<WindZone> windZones = WeatherManager.Instance.Wind.WindZones;
        for (int i = 0; i < windZones.Count; ++i)
        {
            WindZone wind = windZones[i];
            if (wind == null ||
                !wind.gameObject.activeInHierarchy)
            {
                continue;
            }

            s_windZones.Add(wind);
        }

        if (s_windZones.Count == 0)
            return;

        s_windZones.Sort(CompareWindZone);

        int n = 0;
        for (; n < 4 && n < s_windZones.Count; ++n)
        {
            WindZone wind = s_windZones[n];
            if (wind == null)
            {
                Game_WindZone_Direction[n] = new Vector4(0.0f, 0.0f, -1.0f, 0.0f);
                Game_WindZone_Params1[n] = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
                Game_WindZone_Params2[n] = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
                continue;
            }

            // The w component tells the two kinds apart: 0 marks a directional zone, whose xyz is
            // the negated forward axis; 1 marks a spherical zone, whose xyz is its world position.
            if (wind.mode == WindZoneMode.Directional)
            {
                Vector3 windDirection = -wind.transform.TransformDirection(Vector3.forward);
                Game_WindZone_Direction[n] = new Vector4(windDirection.x, windDirection.y, windDirection.z, 0.0f);
            }
            else
            {
                Vector3 windPosition = wind.transform.position;
                Game_WindZone_Direction[n] = new Vector4(windPosition.x, windPosition.y, windPosition.z, 1.0f);
            }

            // Radius is stored squared so it can be compared with squared distances. The pulse
            // phase is frequency * PI * time; for example, frequency 0.5 at 10 seconds gives about
            // 15.7.
            Game_WindZone_Params1[n] = new Vector4(wind.radius * wind.radius, wind.windMain, wind.windTurbulence, 0.0f);
            Game_WindZone_Params2[n] = new Vector4(wind.windPulseMagnitude * 0.333f, wind.windPulseFrequency * Mathf.PI * Time.timeSinceLevelLoad, 0.0f, 0.0f);
        }

        // Hardcoded to 4! Even if dones' turned on still fill
        for (; n < (4); ++n)
        {
            // Padding slots look directional, with zero main, turbulence and pulse values, and a
            // squared radius of 1.
            Game_WindZone_Direction[n] = new Vector4(0.0f, 0.0f, -1.0f, 0.0f);
            Game_WindZone_Params1[n] = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
            Game_WindZone_Params2[n] = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
        }

        ResourceManager.SetGlobalShaderVectorArray("Game_WindZone_Direction", Game_WindZone_Direction);
        ResourceManager.SetGlobalShaderVectorArray("Game_WindZone_Params1", Game_WindZone_Params1);
        ResourceManager.SetGlobalShaderVectorArray("Game_WindZone_Params2", Game_WindZone_Params2);
    }

    /// <summary>
    /// Works from Camera.main rather than this component's camera. It projects the near-plane
    /// screen corners onto the camera control's world-bounds axes to get map-space offsets and
    /// extents.
    /// </summary>
    public void UpdateAmbientMapValues()
    {
        if (m_cameraControl == null)
        {
            return;
        }
        Camera camera = Camera.main;
        Vector3 frustumCorner00WS = camera.ScreenToWorldPoint( new Vector3( 0, 0, camera.nearClipPlane ) );
        Vector3 frustumAxisX = camera.ScreenToWorldPoint( new Vector3( camera.pixelWidth, 0, camera.nearClipPlane ) ) - frustumCorner00WS;
        Vector3 frustumAxisY = camera.ScreenToWorldPoint( new Vector3( 0, camera.pixelHeight, camera.nearClipPlane ) ) - frustumCorner00WS;


        // Dividing by these lengths maps world distances into 0..1 across the map bounds.
        float lengthX = m_cameraControl.CamNearWorldBoundsX.magnitude;
        float lengthY = m_cameraControl.CamNearWorldBoundsY.magnitude;
        Vector3 mapBoundsAxisX = m_cameraControl.CamNearWorldBoundsX;
        Vector3 mapBoundsAxisY = m_cameraControl.CamNearWorldBoundsY;
        mapBoundsAxisX.Normalize();
        mapBoundsAxisY.Normalize();

        // For y, the top-left corner is used (corner + axisY). Ambient-shadow offsets therefore
        // start at the top with a negative height, while the global map offsets start at the
        // bottom with a positive one. For example, with lengthX = 100, a corner 25 units along the
        // axis gives 0.25, and a screen 50 units wide gives an extent of 0.5.
        float frustumCorner00_2d_x = Vector3.Dot( mapBoundsAxisX, frustumCorner00WS - m_cameraControl.CamNearWorldBoundsOrigin ) / lengthX;
        float frustumCorner00_2d_y = Vector3.Dot( mapBoundsAxisY, frustumCorner00WS - m_cameraControl.CamNearWorldBoundsOrigin + frustumAxisY ) / lengthY;
        float frustumAxisX_2d = frustumAxisX.magnitude / lengthX;
        float frustumAxisY_2d = frustumAxisY.magnitude / lengthY;

        ResourceManager.SetGlobalShaderVector( "Game_AmbientShadowMapOffsets", new Vector4( frustumCorner00_2d_x, frustumCorner00_2d_y, frustumAxisX_2d, -frustumAxisY_2d ) );
        ResourceManager.SetGlobalShaderVector( "Game_GlobalMapOffsets", new Vector4( frustumCorner00_2d_x, frustumCorner00_2d_y - frustumAxisY_2d, frustumAxisX_2d, frustumAxisY_2d ) );
    }

    /// <summary>
    /// Searches direct children only and returns the first name match, or null.
    /// </summary>
    private GameObject FindChildWithName( GameObject parentGO, string childName )
    {
        foreach( Transform t in parentGO.transform )
        {
            if( childName == t.name ) 
            {
                return t.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Starts at the near-plane point under pixel (x, y) and casts along the shared camera
    /// direction. The Raycast result is ignored; Plane.Raycast gives 0 for a ray parallel to the
    /// plane and a negative distance for one pointing away from it, and that value lands in w.
    /// </summary>
    private Vector4 ComputeHighPlaneRay( float x, float y, Plane highPlane )
    {
        Vector3 pos = m_camera.ScreenToWorldPoint( new Vector3( x, y, m_camera.nearClipPlane ) );
        Ray ray = new Ray( pos, m_cameraDirection );
        float signedDistanceRayEnt = 0.0f;
        highPlane.Raycast( ray, out signedDistanceRayEnt );
        Vector4 result = new Vector4( pos.x, pos.y, pos.z, signedDistanceRayEnt );
        return result;
    }

    /// <summary>
    /// The camera direction comes from the bottom-left pixel's near and far points, and all four
    /// corner rays use it. The position ends up as the camera transform's position. The plane faces
    /// up at the level's maximum height, and the corners use the camera's pixel rectangle.
    /// </summary>
    private void ComputeHighPlaneRays( LevelInfo levelInfo )
    {
        if (m_camera == null)
        {
            return;
        }

        Vector3 ray0 = m_camera.ScreenToWorldPoint( new Vector3( 0.0f, 0.0f, m_camera.nearClipPlane ) );
        Vector3 ray1 = m_camera.ScreenToWorldPoint( new Vector3( 0.0f, 0.0f, m_camera.farClipPlane ) );
        m_cameraDirection = ray1 - ray0;
        m_cameraDirection.Normalize();
        m_cameraPosition = ray0;
        m_cameraPosition = m_camera.transform.position;

        Vector3 highPlaneN = new Vector3( 0.0f, 1.0f, 0.0f );
        Plane highPlane = new Plane( highPlaneN, new Vector3( 0.0f, levelInfo.m_HeightRange_Max, 0.0f ) );
        float screen_width = m_camera.pixelRect.width;
        float screen_height = m_camera.pixelRect.height;

        m_cameraFrustumRay00 = ComputeHighPlaneRay( 0.0f, 0.0f, highPlane );
        m_cameraFrustumRay10 = ComputeHighPlaneRay( screen_width, 0.0f, highPlane );
        m_cameraFrustumRay01 = ComputeHighPlaneRay( 0.0f, screen_height, highPlane );
        m_cameraFrustumRay11 = ComputeHighPlaneRay( screen_width, screen_height, highPlane );
    }

    /// <summary>
    /// Caches LevelInfo.Instance once found; a null result is retried on the next call.
    /// </summary>
    private LevelInfo FindLevelInfo()
    {
        if (m_levelInfo == null)
        {
            m_levelInfo = LevelInfo.Instance;
        }
        return m_levelInfo;
    }

    /// <summary>
    /// Returns the first shadow probe that has a depth texture and sits on a directional light,
    /// whether or not that light is enabled. Returns null if none qualifies.
    /// </summary>
    public static ShadowProbe FindSceneDirectionalShadow()
    {
        ShadowProbe[] shadowProbes = ResourceManager.FindObjectsOfType<ShadowProbe>();
        for (int i = 0; i < shadowProbes.Length; i++)
        {
            ShadowProbe shadowProbe = shadowProbes[i];
            if (shadowProbe.DepthTex == null)
                continue;

            Light light = shadowProbe.GetComponent<Light>();
            if (light == null)
                continue;

            if (light.type != LightType.Directional)
                continue;

            return shadowProbe;
        }

        return null;
    }

    /// <summary>
    /// Tries in order: an enabled directional light carrying a shadow probe, then a
    /// DirectionalLight marked Main, then any directional light, which is marked Main so the second
    /// step finds it next time. Failing all of those, it creates a new Main directional light.
    /// </summary>
    public static Light FindSceneDirectionalLight()
    {
        ShadowProbe[] shadowProbes = ResourceManager.FindObjectsOfType<ShadowProbe>();
        if (shadowProbes.Length > 0)
        {
            for (int i = 0; i < shadowProbes.Length; i++)
            {
                ShadowProbe shadowProbe = shadowProbes[i];
                Light light = shadowProbe.GetComponent<Light>();
                if (light == null)
                    continue;

                if (light.type != LightType.Directional)
                    continue;

                if (!light.enabled)
                    continue;

                return light;
            }
        }

        DirectionalLight[] dirLights = ResourceManager.FindObjectsOfType<DirectionalLight>();
        foreach( DirectionalLight dirLight in dirLights )
        {
            if( dirLight.LightType == DirectionalLight.DirectionLightType.Main )
            {
                return dirLight.GetComponent<Light>();
            }
        }

        Light[] lights = ResourceManager.FindObjectsOfType<Light>();
        foreach( Light light in lights )
        {
            if( light.type == LightType.Directional )
            {
                DirectionalLight d = ResourceManager.AddComponent<DirectionalLight>( light.gameObject );
                d.LightType = DirectionalLight.DirectionLightType.Main;
                return light;
            }
        }
        Debug.LogWarning( "GameRender::FindSceneDirectionalLight - Could not find a directional light, creating a default one." );

        GameObject go = ResourceManager.CreateEmptyGameObject( "DirectionLight" );
        Light lightDef = ResourceManager.AddComponent<Light>( go );
        DirectionalLight dirLightDef = ResourceManager.AddComponent<DirectionalLight>( go );
        lightDef.type = LightType.Directional;
        dirLightDef.LightType = DirectionalLight.DirectionLightType.Main;
        return lightDef;
    }

    /// <summary>
    /// A 1x1 texture without mipmaps, named after its color; Apply uploads the pixel.
    /// </summary>
    private Texture2D CreateDefaultTexture( Color color )
    {
        Texture2D texture = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
        texture.name= "DefaultTexture " + color.ToString();
        texture.SetPixel( 0, 0, color );
        texture.Apply();
        return texture;
    }

    public static Texture3D CreateIdentityColorGradeLut()
    {
        const int lutSize = 16;
        Color[] pixels = new Color[lutSize * lutSize * lutSize];
        // For 16 entries the step is 1/15, so index 3 maps to 0.2 and index 15 to exactly 1.0.
        float regular_size_range = 1.0f / ((float)lutSize - 1.0f);
        for (int b = 0; b < lutSize; ++b)
        {
            for (int g = 0; g < lutSize; ++g)
            {
                for (int r = 0; r < lutSize; ++r)
                {
                    // Red varies fastest: index = r + g * 16 + b * 256, covering 4096 texels.
                    pixels[r + g * lutSize + b * lutSize * lutSize] = new Color(r * 1.0f * regular_size_range, g * 1.0f * regular_size_range, b * 1.0f * regular_size_range, 1.0f);
                }
            }
        }
        Texture3D texture = new Texture3D(lutSize, lutSize, lutSize, TextureFormat.ARGB32, false);
        texture.name = "IdentityColorGradeLut";
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
    
    /// <summary>
    /// With a day/night renderer and no interior lighting, that renderer sets the globals and tints
    /// the sun. Otherwise identity grading is bound to both LUT slots, so blending between them
    /// leaves colors unchanged.
    /// </summary>
    public void SetDayNightRender( DayNightRender dayNightRender )
    {
        if (dayNightRender != null && (LevelInfo.Instance == null || LevelInfo.Instance.m_lighting != LevelInfo.Lighting.Interior ))
        {
            dayNightRender.SetGlobalShaderProperties();
            if( m_directionalLight != null )
            {
                m_directionalLight.color = dayNightRender.CurrentLightColor;
                m_directionalLight.intensity = 1.0f;
            }
        }
        else
        {
            int lutSize = m_identityColorGradeLut.width;

            m_identityColorGradeLut.wrapMode = TextureWrapMode.Clamp;
            // Scale (n-1)/n and offset 1/(2n) land 0..1 on texel centers. For n = 16 these are
            // 0.9375 and 0.03125, so 0 maps to 0.03125 and 1 maps to 0.96875.
            Vector4 LUTParams = new Vector4( (lutSize - 1) / (1.0f * lutSize), 1.0f / (2.0f * lutSize), 0.0f, 0.0f );
            ResourceManager.SetGlobalShaderVector( "Game_DayNight_Parameters", LUTParams );
            ResourceManager.SetGlobalShaderColor( "Game_DayNight_TintColor", Color.white );
            ResourceManager.SetGlobalShaderTexture( "Game_DayNight_ColorLut0", m_identityColorGradeLut );
            ResourceManager.SetGlobalShaderTexture( "Game_DayNight_ColorLut1", m_identityColorGradeLut );
        }
    }

    /// <summary>
    /// For alpha strictly between 0 and 1, builds a prepass entry once per renderer and afterwards
    /// only updates _Alpha. Any other alpha, including 0, 1 and NaN, removes the entry and destroys
    /// its materials. alphaControl is captured only when the entry is first built.
    /// </summary>
    public void RefreshRenderer(Renderer renderer, Single alpha, AlphaControl alphaControl)
    {
        if (0.0f < alpha && alpha < 1.0f)
        {
            DrawRendererParams rendererParams;
            if (!TransparentRenderers.TryGetValue(renderer, out rendererParams))
            {
                rendererParams = new DrawRendererParams();
                rendererParams.alphaControl = alphaControl;
                rendererParams.materials = new Material[renderer.sharedMaterials.Length];
                rendererParams.passes = new int[renderer.sharedMaterials.Length];

                for (int i = 0; i < rendererParams.materials.Length; i++)
                {
                    Material material = renderer.sharedMaterials[i];
                    if (material == null)
                    {
                        rendererParams.passes[i] = 0;
                        rendererParams.materials[i] = null;
                        continue;
                    }

                    // Pass index by RenderType tag: Fade 0, Transparent 1, HairFade 2, Ghost 3.
                    // Any other tag gets no prepass material.
                    string type = material.GetTag("RenderType", false, string.Empty);
                    if (type == "Fade")
                    {
                        rendererParams.passes[i] = 0;
                        rendererParams.materials[i] = new Material(ResourceManager.LoadShader("Game/Internal/TransparentPrePass"));
                        rendererParams.materials[i].SetTexture("_MainTex", material.GetTexture("_MainTex"));
                        rendererParams.materials[i].SetFloat("_Cull", material.GetFloat("_Cull"));
                        rendererParams.materials[i].SetFloat("_AlphaRef", material.GetFloat("_AlphaRef"));
                    }
                    else if (type == "Transparent")
                    {
                        rendererParams.passes[i] = 1;
                        rendererParams.materials[i] = new Material(ResourceManager.LoadShader("Game/Internal/TransparentPrePass"));
                        rendererParams.materials[i].SetTexture("_MainTex", material.GetTexture("_MainTex"));
                        if (material.HasProperty("_Cull"))
                        {
                            rendererParams.materials[i].SetFloat("_Cull", material.GetFloat("_Cull"));
                        }
                    }
                    else if (type == "HairFade")
                    {
                        rendererParams.passes[i] = 2;
                        rendererParams.materials[i] = new Material(ResourceManager.LoadShader("Game/Internal/TransparentPrePass"));
                        rendererParams.materials[i].SetTexture("_MainTex", material.GetTexture("_MainTex"));
                    }
                    else if (type == "Ghost")
                    {
                        rendererParams.passes[i] = 3;
                        rendererParams.materials[i] = new Material(ResourceManager.LoadShader("Game/Internal/TransparentPrePass"));
                        rendererParams.materials[i].SetTexture("_MainTex", material.GetTexture("_MainTex"));
                        rendererParams.materials[i].SetFloat("_Alpha", material.GetFloat("_Alpha"));
                    }
                    else
                    {
                        rendererParams.passes[i] = 0;
                        rendererParams.materials[i] = null;
                    }
                }

                TransparentRenderers.Add(renderer, rendererParams);
            }

            for (int i = 0; i < rendererParams.materials.Length; i++)
            {
                if (rendererParams.materials[i] != null)
                {
                    rendererParams.materials[i].SetFloat("_Alpha", alpha);
                }
            }
        }
        else
        {
            DrawRendererParams removedParams;
            if (TransparentRenderers.TryGetValue(renderer, out removedParams) && removedParams.materials != null)
            {
                for (int i = 0; i < removedParams.materials.Length; i++)
                {
                    if (removedParams.materials[i] != null)
                    {
                        // Destroy is used in play mode and DestroyImmediate in edit mode, because
                        // deferred destruction is not available outside play mode.
                        if (Application.isPlaying)
                            Destroy(removedParams.materials[i]);
                        else
                            DestroyImmediate(removedParams.materials[i]);
                    }
                }
            }
            TransparentRenderers.Remove(renderer);
        }
    }

    /// <summary>
    /// Unity calls this on the camera's component before it renders, so the globals set here apply
    /// to this frame.
    /// </summary>
    void OnPreRender()
    {
        RenderTargets.Current = m_renderTargets;

        if (GameState.Paused)
        {
            m_currentVFXFade -= 2.0f * TimeController.UnscaledDeltaTime;
        }
        else
        {
            m_currentVFXFade += 2.0f * TimeController.UnscaledDeltaTime;
        }
        // Example: paused at 60 fps, the fade drops by about 0.033 per frame and reaches 0 after
        // half a second.
        m_currentVFXFade = Mathf.Clamp01( m_currentVFXFade );

        float time = Time.timeSinceLevelLoad;
        // Time in four scales: at 40 seconds the vector is (2, 40, 80, 120).
        Shader.SetGlobalVector( "Game_Time", new Vector4( time/20.0f, time, time*2.0f, time*3.0f ) );
        // Fully paused this gives FXPauseOpacity and fully running gives 1, with a smooth curve in
        // between.
        Shader.SetGlobalVector( "Game_FadeFX", new Vector4( Mathf.SmoothStep( GameState.Option.FXPauseOpacity, 1.0f, m_currentVFXFade ), 0.0f, 0.0f, 0.0f ) );
        Shader.SetGlobalVector( "Game_CursorPos", new Vector4( Input.mousePosition.x, Input.mousePosition.y, 0.0f, 0.0f ) );

        if( m_directionalShadow != null )
        {
            ResourceManager.SetGlobalShaderTexture( "Game_LevelShadow", m_directionalShadow.DepthTarget );
            ResourceManager.SetGlobalShaderMatrix( "Game_LevelShadowMVP", m_directionalShadow.DepthMVP );
        }
        else
        {
            ResourceManager.SetGlobalShaderTexture( "Game_LevelShadow", BlankShadowMap );
            // Without a shadow probe, a zero-scale matrix sends every position to the origin of
            // the blank map.
            ResourceManager.SetGlobalShaderMatrix( "Game_LevelShadowMVP", Matrix4x4.TRS( Vector3.zero, Quaternion.identity, Vector3.zero ) );
        }

        if( m_renderTargets != null )
        {
            RenderTexture.active = m_renderTargets.ColorMap;
            // The color target is cleared to transparent black with depth reset to 1; the second
            // target is cleared to opaque black without touching depth.
            GL.Clear( true, true, new Color( 0f, 0f, 0f, 0f ), 1.0f );
            RenderTexture.active = m_renderTargets.FDRMap;
            GL.Clear( false, true, new Color( 0f, 0f, 0f, 1f ) );
        }

        ResourceManager.SetGlobalShaderVector( "Game_GIScale", new Vector4( GIScale_Diffuse, GIScale_Specular, 0.0f, 0.0f ) );
        ResourceManager.SetGlobalShaderVector( "Game_DebugShadowScale", new Vector4( DebugShadowScale_Sun, DebugShadowScale_ShadowMap, DebugShadowScale_Cloud, 0.0f ) );
        Shader.SetGlobalVector( "Game_SpecGlowScale", new Vector4( SpecGlowScale, 0.0f, 0.0f, 0.0f ) );

        // Stores the value and its complement; 0.3 gives (0.3, 0.7).
        Shader.SetGlobalVector( "Game_InteriorShadow", new Vector4( InteriorShadow, 1.0f - InteriorShadow, 0.0f, 0.0f ) );

        if( m_dayNightRender )
        {
            SetDayNightRender( m_dayNightRender );
        }
        else
        {
            SetDayNightRender( null );
        }
    }

    /// <summary>
    /// Editor gizmo hook; each debug drawer below checks its own flag.
    /// </summary>
    private void OnDrawGizmos()
    {
        DrawBackgroundQuadGizmo();
        DebugDrawFrustumRays();
        DebugDrawHighPlaneRays();
        DebugDrawInterpolatdHighPlaneRay();
    }

    /// <summary>
    /// Outlines the level's background quad in blue, starting at its origin and following its two
    /// axes scaled by width and height.
    /// </summary>
    private void DrawBackgroundQuadGizmo()
    {
        LevelInfo levelInfo = FindLevelInfo();
        if( levelInfo == null )
        {
            return;
        }

        Gizmos.color = Color.blue;
        Vector3 p00 = levelInfo.m_backgroundQuadOrigin;
        Vector3 p10 = p00 + levelInfo.m_backgroundQuadAxisX * levelInfo.m_backgroundQuadWidth;
        Vector3 p11 = p10 + levelInfo.m_backgroundQuadAxisY * levelInfo.m_backgroundQuadHeight;
        Vector3 p01 = p00 + levelInfo.m_backgroundQuadAxisY * levelInfo.m_backgroundQuadHeight;
        Gizmos.DrawLine( p00, p10 );
        Gizmos.DrawLine( p10, p11 );
        Gizmos.DrawLine( p11, p01 );
        Gizmos.DrawLine( p01, p00 );
    }

    /// <summary>
    /// Draws from the near-plane point to where it meets the high plane, using the stored w
    /// distance.
    /// </summary>
    private void DebugDrawHighPlaneRay( Vector4 highPlaneRay, Color drawColor )
    {
        Vector3 pos = new Vector3( highPlaneRay.x, highPlaneRay.y, highPlaneRay.z );
        Vector3 highPlanePos = pos + highPlaneRay.w * m_cameraDirection;
        Debug.DrawLine( pos, highPlanePos, drawColor );
    }

    private void DebugDrawHighPlaneRays()
    {
        if( debugShowHighPlaneRays )
        {
            DebugDrawHighPlaneRay( m_cameraFrustumRay00, Color.blue );
            DebugDrawHighPlaneRay( m_cameraFrustumRay10, Color.blue );
            DebugDrawHighPlaneRay( m_cameraFrustumRay01, Color.blue );
            DebugDrawHighPlaneRay( m_cameraFrustumRay11, Color.blue );
        }
    }

    private void DebugDrawInterpolatdHighPlaneRay()
    {
        if( debugShowInterpolatedHighPlaneRay )
        {
            Vector4 interpolatedFrustumRay = GetFrustumRayForScreenCoords( debugInterpolateScreenCoords.x, debugInterpolateScreenCoords.y );
            DebugDrawHighPlaneRay( interpolatedFrustumRay, Color.magenta );
        }
    }

    /// <summary>
    /// Draws the camera ray under one pixel from its near-plane point to its far-plane point.
    /// </summary>
    private void DebugDrawFrustumRays( float x, float y )
    {
        Vector3 nearFrustumCorner = new Vector3( x, y, m_camera.nearClipPlane );
        Vector3 farFrustumCorner = new Vector3( x, y, m_camera.farClipPlane );
        Vector3 frustumRayNearPoint = m_camera.ScreenToWorldPoint( nearFrustumCorner );
        Vector3 frustumRayFarPoint = m_camera.ScreenToWorldPoint( farFrustumCorner );
        Debug.DrawLine( frustumRayNearPoint, frustumRayFarPoint, Color.green );
    }

    private void DebugDrawFrustumRays()
    {
        if( debugShowFrustumRays )
        {
            float screen_width = m_camera.pixelRect.width;
            float screen_height = m_camera.pixelRect.height;
            DebugDrawFrustumRays( 0.0f, 0.0f );
            DebugDrawFrustumRays( screen_width, 0.0f );
            DebugDrawFrustumRays( screen_width, screen_height );
            DebugDrawFrustumRays( 0.0f, screen_height );
        }
    }

    /// <summary>
    /// Prefers the camera control's sync settings, falls back to a scene search, and then refreshes
    /// the cameras.
    /// </summary>
    private void SetupCameras()
    {
        if( m_blockoutMode )
        {
            return;
        }
        SyncCameraSettings syncSettings = CameraControl.Instance.SyncSettings;

        if( syncSettings == null )
        {
            syncSettings = ResourceManager.FindObjectOfType<SyncCameraSettings>();
        }

        syncSettings.RefreshCameras();
    }

    /// <summary>
    /// Records the scene name for OptimizeVegetation and re-applies every option, so objects in the
    /// newly loaded scene follow the current settings.
    /// </summary>
    private void OnLevelLoaded( string sceneName )
    {
        m_disableSceneName = sceneName;

        ToggleLights();
        ToggleParticles();
        ToggleShadows();
        ToggleVegetation();
        UpdateHairTransparencyLOD(true);
    }

    /// <summary>
    /// Setting maximumLOD to 0 skips every hair subshader with a LOD above 0; 500 allows them
    /// again. The low value is used only for the game view while hair transparency is off.
    /// </summary>
    public static void UpdateHairTransparencyLOD(bool IsGameView)
    {
        Shader hairShader = ResourceManager.LoadShader("Game/Internal/HairTransparent");

        if (IsGameView && m_disableHairTransparencyInGameView)
        {
            hairShader.maximumLOD = 0;
        }
        else
        {
            hairShader.maximumLOD = 500;
        }
    }
}
