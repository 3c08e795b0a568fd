/*
 * Renders screen-space fog for a camera in three GPU steps exposed as public methods.
 * DrawFogDensity draws each registered box or sphere FogVolume into a downsampled two-channel
 * density texture. DrawFog ray-marches the SceneFog shader into one of two ping-ponged fog
 * buffers, using that density, wind-animated noise offsets, sun data and the previous frame's
 * result. GatherFog then blurs that buffer in two passes into the matching blur buffer, and
 * CurrentFogRT exposes whichever buffer holds the final result. DrawFogDensity must have run
 * before DrawFog, because it allocates the buffers, and GatherFog must follow DrawFog in the same
 * frame, because both use the buffer index DrawFog flips; Update advances the noise state once per
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class Fog : MonoBehaviour
    {
        /// <summary>
        /// Assigned to this component in both Awake and Start; Awake logs an error when another
        /// instance got there first, but still replaces it.
        /// </summary>
        public static Fog Instance;

        [Header("Volume Fog")]
        public bool enableVolumeFog = true;
        public Color fogColor = Color.grey;
        [Range(0, 10)]
        [Tooltip("Overall density of the fog volumes")]
        public float density = 1.0f;
        [Range(0.01f, 20)]
        [Tooltip("Controls the brightness of the fog volumes")]
        public float lightAbsorption = 1;
        [Tooltip("The noise function is clipped at this threshold")]
        [Range(0, 1)]
        public float noiseClip = 0.3f;
        [Tooltip("The noise is faded up from the clip threshold over this range")]
        [Range(0, 1)]
        public float noiseFeather = 0.2f;
        [Tooltip("Base frequency for the noise")]
        [Range(0.0001f, 1)]
        public float noiseFrequency = 1.0f;
        [Range(0, 1)]
        [Tooltip("Persistence controls the amplitude falloff with successive octaves")]
        public float noisePersistence = 0.5f;
        [Range(0.001f, 2.0f)]
        [Tooltip("Controls the frequency of the turbulence (curl noise)")]
        public float turbulenceFrequency = 1;
        [Range(0.01f, 10.0f)]
        [Tooltip("Controls the strength of the turbulence (curl noise)")]
        public float turbulenceAmplitude = 1;
        [Tooltip("Controls how much the wind strength affects the motion of the turbulence texture")]
        [Range(0, 1)]
        public float turbulenceWindStrength = 0.1f;

        [Tooltip("Wind direction in degrees")]
        [Range(0, 360)]
        public float windDirection = 0;
        [Tooltip("Length of ray used to sample lighting")]
        [Range(0, 20)]
        public float lightRayLength = 1.0f;
        [Range(0, 4)]
        [Tooltip("Spread of the cone used to sample lighting")]
        public float lightConeSpread = 1.0f;

        [Tooltip("Wind strength in meters per minute")]
        [Range(0, 10)]
        public float windStrength = 0.1f;
        [Header("Volume Fog Quality")]
        [Tooltip("Controls the amount of the previous frame computation to use (if available)")]
        [Range(0, 1)]
        public float temporalAlpha = 0.1f;
        /// <summary>
        /// Divisor for the camera's pixel size in CreateFogDensityBuffersIfNecessary, applied to
        /// the density, fog and blur buffers alike, e.g. 2 turns 1920x1080 into 960x540.
        /// </summary>
        [Range(1, 4)]
        public int fogDensityDownsample = 2;
        /// <summary>
        /// Sent to the shader in _RayParams together with its reciprocal, and multiplied by
        /// numTemporalFrames for the total step count across a temporal cycle.
        /// </summary>
        [Range(1, 100)]
        public int numRaySteps = 64;
        public bool enableTemporalSampling = true;
        public bool enableGather = true;
        /// <summary>
        /// Length of the m_frameCounter cycle in DrawFog and the divisor for its normalized phase.
        /// </summary>
        [Range(1, 32)]
        public int numTemporalFrames = 16;

        /// <summary>
        /// Feeds both the _HenyeyGreenstein and the _Shlick vectors in DrawFog.
        /// </summary>
        [Range(-1, 1)]
        [Tooltip("Controls the directionality of the light scattering (phase function)")]
        [HideInInspector]
        public float scatteringAnisotropy = 0.6f;


        [Header("Depth Fog")]
        public bool enableDepthFog = true;
        public Color depthFogColor = Color.grey;
        [Range(0.1f, 8)]
        [Tooltip("Controls the depth fog falloff curve")]
        public float depthFogFalloff = 3;
        [Range(0, 0.5f)]
        public float depthFogDensity = 1;
        [Range(0, 4)]
        public float depthFogRange = 1.6f;
        [HideInInspector]
        [Range(0, 10)]
        public float sunIntensity = 1;
        [HideInInspector]
        public Color skyColor;

        [Header("Vertical Fog")]
        public bool enableVerticalFog = true;
        [Range(0, 100)]
        public float verticalFogHeightRange = 100;
        [Range(0, 0.5f)]
        public float verticalFogDensity = 0.04f;
        [Range(0.01f, 5)]
        public float verticalFogPower = 1;
        [Range(0, 0.5f)]
        public float minDepthFogDensity;
        [Range(-40, 50)]
        public float verticalBase;

        [Header("Noise Textures")]
        [Tooltip("Main 3D noise texture")]
        public Texture3D noiseTexMain;
        [Tooltip("High frequency 3D noise texture")]
        public Texture3D noiseTexMinor;
        [Tooltip("2D curl noise texture")]
        public Texture2D noiseTexCurl;

        [Header("Debugging")]
        public bool debugShowFog = false;
        public DebugMode debugMode;
        public UpsampleDebugMode debugModeUpsample = UpsampleDebugMode.None;

        /// <summary>
        /// Filled only through Add and Remove; DrawVolumes draws the entries in list order.
        /// </summary>
        private List<FogVolume> m_fogVolumes;
        private Material m_fogMaterial = null;
        private Material m_fogDensityMaterial;
        /// <summary>
        /// Two ping-pong fog targets indexed by m_currentBufferIndex; the other index still holds
        /// the previous frame's result, which is read back as _PrevFogTex. Start creates the empty
        /// arrays and CreateFogDensityBuffersIfNecessary fills them.
        /// </summary>
        public RenderTexture[] m_fogRT;
        /// <summary>
        /// In GatherFog the entry at the opposite index is scratch for the first blur pass, and the
        /// entry at the current index receives the final result.
        /// </summary>
        public RenderTexture[] m_fogBlurRT;
        /// <summary>
        /// Also serves as the size reference: when its size no longer matches the downsampled
        /// camera size, all five textures are rebuilt together.
        /// </summary>
        public RenderTexture m_fogDensityRT;
        /// <summary>
        /// Six random offsets, one for each _ConeNoiseN shader vector, chosen once in Start.
        /// </summary>
        private Vector3[] m_coneNoise;
        /// <summary>
        /// Wind-driven offset for the base noise, kept by Update within one period of
        /// BaseFrequency.
        /// </summary>
        private Vector3 m_noiseOffset = Vector3.zero;
        /// <summary>
        /// Same as m_noiseOffset, but wrapped to the period of HighFrequency.
        /// </summary>
        private Vector3 m_noiseOffset2 = Vector3.zero;
        /// <summary>
        /// 2D offset for the curl texture, moved along the wind's X and Z components and scaled by
        /// turbulenceWindStrength.
        /// </summary>
        private Vector2 m_curlOffset = Vector3.zero;
        private float[] m_noiseAmplitudes;            // amplitude of the octaves in the noise
        private Mesh m_cubeMesh;
        private Mesh m_sphereMesh;
        private GameObject m_sun;
        /// <summary>
        /// Stored at the end of each DrawFog, so each call sends the matrix from the previous call.
        /// </summary>
        private Matrix4x4 m_prevViewProjectionMatrix;
        private Vector4 m_fogPlaneRay00;                // ray through bottom left corner of camera frustrum
        private Vector4 m_fogPlaneRay10;                // ray through bottom right corner of camera frustrum
        private Vector4 m_fogPlaneRay01;                // ray through top left corner of camera frustrum
        private Vector4 m_fogPlaneRay11;                // ray through top right corner of camera frustrum
        /// <summary>
        /// Written by ComputeFogPlaneRays before any ComputeFogPlaneRay call reads it.
        /// </summary>
        private Vector3 m_cameraDirection;
        /// <summary>
        /// Toggles between 0 and 1 at the start of each DrawFog.
        /// </summary>
        private int m_currentBufferIndex;
        /// <summary>
        /// Cycles from 0 to numTemporalFrames − 1.
        /// </summary>
        private int m_frameCounter = 0;

        /// <summary>
        /// A directional light shines along its forward axis, so the negated forward points toward
        /// the sun. Returns straight up when there is no sun object or it has no Light.
        /// </summary>
        public Vector3 SunDir()
        {
            if (m_sun == null || m_sun.GetComponent<Light>() == null)
            {
                return Vector3.up;
            }
            return m_sun.transform.forward * -1.0f;
        }

        /// <summary>
        /// Light color scaled by intensity, e.g. color (1, 0.9, 0.8) at intensity 1.5 gives (1.5,
        /// 1.35, 1.2); white when no sun Light is available.
        /// </summary>
        public Color SunColor()
        {
            if (m_sun == null || m_sun.GetComponent<Light>() == null)
            {
                return Color.white;
            }
            Light sunLight = m_sun.GetComponent<Light>();
            return sunLight.color * sunLight.intensity;
        }

        /// <summary>
        /// Created on first access and reused afterwards, so DrawFog and GatherFog set their
        /// parameters on the same material instance.
        /// </summary>
        public Material FogMaterial
        {
            get
            {
                if (null == m_fogMaterial)
                {
                    m_fogMaterial = new Material(ResourceManager.LoadShader("Game/SceneFog"));
                    if (null == m_fogMaterial)
                    {
                        Debug.LogError("Failed to load fogmaterial Game/SceneFog");
                    }
                }
                return m_fogMaterial;
            }
        }

        /// <summary>
        /// A tenth of the inspector value: noiseFrequency 1 gives 0.1, and HighFrequency is six
        /// times that, 0.6.
        /// </summary>
        public float BaseFrequency
        {
            get { return noiseFrequency * 0.1f; }
        }

        public float HighFrequency
        {
            get { return BaseFrequency * 6f; }
        }

        /// <summary>
        /// Blurred result when gathering is enabled, otherwise the raw ray-marched buffer, both at
        /// the index chosen by the latest DrawFog.
        /// </summary>
        public RenderTexture CurrentFogRT
        {
            get { return enableGather ? m_fogBlurRT[m_currentBufferIndex] : m_fogRT[m_currentBufferIndex]; }
        }

        /// <summary>
        /// Scales the inspector value by 0.1, so turbulenceFrequency 1 gives 0.1; Update uses its
        /// reciprocal as the wrap range of the curl offset.
        /// </summary>
        private float CurlFrequency
        {
            get { float scale = turbulenceFrequency * 0.1f; return scale; }
        }

        /// <summary>
        /// Amplitude counterpart of CurlFrequency: turbulenceAmplitude 1 gives 0.1, sent as the
        /// third component of _CurlControls.
        /// </summary>
        private float CurlScale
        {
            get { float scale = turbulenceAmplitude * 0.1f; return scale; }
        }

        /// <summary>
        /// Releases and nulls every fog, blur and density texture.
        /// CreateFogDensityBuffersIfNecessary also calls it to free the old set before allocating a
        /// new one. Both arrays are walked using m_fogRT's length, so they must stay the same size.
        /// </summary>
        void OnDisable()
        {
            for (int i = 0; i < m_fogRT.Length; i++)
            {
                if (m_fogRT[i] != null)
                {
                    m_fogRT[i].Release();
                    m_fogRT[i] = null;
                }

                if (m_fogBlurRT[i] != null)
                {
                    m_fogBlurRT[i].Release();
                    m_fogBlurRT[i] = null;
                }
            }

            if (m_fogDensityRT != null)
            {
                m_fogDensityRT.Release();
                m_fogDensityRT = null;
            }
        }

        /// <summary>
        /// Registers with PostProcessFog, chooses the cone noise, sizes the two buffer arrays and
        /// takes the scene's directional light as the sun. The textures themselves are only created
        /// on the first DrawFogDensity call.
        /// </summary>
        void Start()
        {
            Instance = this;
            PostProcessFog.Instance.RegisterFog(this);

            m_noiseAmplitudes = new float[4];
            m_coneNoise = new Vector3[6];
            for (int i = 0; i < 6; ++i)
            {
                // Each component is uniform in [-1, 1], and the values stay fixed for the
                // component's lifetime.
                m_coneNoise[i] = new Vector3(UnityEngine.Random.Range(-1, 1f), UnityEngine.Random.Range(-1, 1f), UnityEngine.Random.Range(-1, 1f));
            }
            m_fogRT = new RenderTexture[2];
            m_fogBlurRT = new RenderTexture[2];

            Light sunLight = GameRender.FindSceneDirectionalLight();
            m_sun = sunLight.gameObject;
        }

        /// <summary>
        /// Runs before Start and creates the volume list, so Add works from this point on. It also
        /// prepares the meshes and the density material used by DrawVolumes.
        /// </summary>
        void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("PostProcessFog::Start() - Instance already set!");
            }
            Instance = this;

            m_fogVolumes = new List<FogVolume>();

            // Creates throwaway primitives only to take their built-in shared meshes, then
            // destroys the objects while the meshes stay referenced.
            GameObject cubeTemp = GameObject.CreatePrimitive(PrimitiveType.Cube);
            m_cubeMesh = cubeTemp.GetComponent<MeshFilter>().sharedMesh;
            ResourceManager.DestroyGameObject(cubeTemp);

            GameObject sphereTemp = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            m_sphereMesh = sphereTemp.GetComponent<MeshFilter>().sharedMesh;
            ResourceManager.DestroyGameObject(sphereTemp);

            m_fogDensityMaterial = new Material(ResourceManager.LoadShader("Game/FogVolumeDensity"));
        }

        /// <summary>
        /// Once per frame, moves the noise offsets with the wind and recomputes the normalized
        /// octave weights that DrawFog uploads.
        /// </summary>
        void Update()
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            // Rotates +X about the up axis, so 0 degrees blows along +X and the vector always
            // stays horizontal.
            Vector3 windVector = Quaternion.AngleAxis(windDirection, Vector3.up) * Vector3.right;
            // windStrength is given per minute, so dividing by 60 converts it to per second; for
            // example, 0.1 at 60 fps moves 0.1/3600 ≈ 0.0000278 units per frame.
            float windAmount = deltaTime * windStrength / 60.0f;
            m_noiseOffset += windAmount * windVector;
            m_noiseOffset2 += windAmount * windVector;
            m_curlOffset += windAmount * turbulenceWindStrength * new Vector2(windVector.x, windVector.z);

            // wrap noise so it doesn't leave the 3D texture
            float offsetRange = 1.0f / BaseFrequency;
            // One noise period is 1/frequency in world units. With BaseFrequency 0.1 each axis
            // wraps into [0, 10), and with HighFrequency 0.6 the second offset wraps into [0,
            // 1.667).
            m_noiseOffset.x = Mathf.Repeat(m_noiseOffset.x, offsetRange);
            m_noiseOffset.y = Mathf.Repeat(m_noiseOffset.y, offsetRange);
            m_noiseOffset.z = Mathf.Repeat(m_noiseOffset.z, offsetRange);

            float highOffsetRange = 1.0f / HighFrequency;
            m_noiseOffset2.x = Mathf.Repeat(m_noiseOffset2.x, highOffsetRange);
            m_noiseOffset2.y = Mathf.Repeat(m_noiseOffset2.y, highOffsetRange);
            m_noiseOffset2.z = Mathf.Repeat(m_noiseOffset2.z, highOffsetRange);

            // With turbulenceFrequency 1 the curl offset wraps into [0, 10); only x and y are
            // wrapped, because the offset is 2D.
            float curlOffsetRange = 1.0f / CurlFrequency;
            m_curlOffset.x = Mathf.Repeat(m_curlOffset.x, curlOffsetRange);
            m_curlOffset.y = Mathf.Repeat(m_curlOffset.y, curlOffsetRange);

            // compute amplitudes
            m_noiseAmplitudes[0] = 1;
            // For persistence 0.5 the raw weights are 1, 0.5, 0.25 and 0.125, for a total of
            // 1.875.
            float totalAmplitude = m_noiseAmplitudes[0];
            for (int i = 1; i < m_noiseAmplitudes.Length; ++i)
            {
                m_noiseAmplitudes[i] = m_noiseAmplitudes[i - 1] * noisePersistence;
                totalAmplitude += m_noiseAmplitudes[i];
            }

            // normalize the amplitudes
            for (int i = 0; i < m_noiseAmplitudes.Length; ++i)
            {
                // After the division the weights sum to 1: 0.533, 0.267, 0.133 and 0.067.
                // Persistence 0 leaves only the first octave, with weight 1.
                m_noiseAmplitudes[i] /= totalAmplitude;
            }
        }

        /// <summary>
        /// There is no duplicate check, so a volume added twice is drawn twice in each pass.
        /// </summary>
        public void Add(FogVolume fogVolume)
        {
            m_fogVolumes.Add(fogVolume);
        }

        public void Remove(FogVolume fogVolume)
        {
            // List.Remove drops only the first match and returns false when the volume is absent,
            // which is logged instead of thrown.
            if (!m_fogVolumes.Remove(fogVolume))
            {
                Debug.LogError("Fog::Remove() - fogVolume not found");
            }
        }

        /// <summary>
        /// Does nothing, and allocates nothing, when both volume and depth fog are off. Otherwise
        /// it draws every volume twice into the density target, first with pass 0 and then with
        /// pass 1 of the density material.
        /// </summary>
        public void DrawFogDensity(Camera cam)
        {
            if (!enableVolumeFog && !enableDepthFog)
                return;

            // re-allocate fog buffers if the size has changed
            CreateFogDensityBuffersIfNecessary(cam);

            Graphics.SetRenderTarget(m_fogDensityRT);
            // Clears the color to black and the depth to 0.
            GL.Clear(true, true, Color.black, 0.0f);

            // draw the volumes all with the same pass
            m_fogDensityMaterial.SetPass(0);
            DrawVolumes();

            // draw the volumes with a separate pass (this allows negative densities)
            Graphics.SetRenderTarget(m_fogDensityRT);
            // Clears only the depth, back to its default, so the density written by pass 0 is
            // kept.
            GL.Clear(true, false, Color.black);
            m_fogDensityMaterial.SetPass(1);
            DrawVolumes();
        }

        /// <summary>
        /// Flips the buffer index, then uploads all uniform state and ray-marches pass 0 of the fog
        /// material into the new current buffer.
        /// </summary>
        public void DrawFog(Camera cam)
        {
            // alternate frames, so we have something to sample behind 
            m_currentBufferIndex = 1 - m_currentBufferIndex; 

            ComputeFogPlaneRays(cam);

            Material material = FogMaterial;

            // InverseTransformDirection maps the sun direction into camera space.
            Vector3 sunLightDir = cam.transform.InverseTransformDirection(SunDir());
            material.SetVector("_SunLightDirection", new Vector4(sunLightDir.x, sunLightDir.y, sunLightDir.z, lightRayLength));

            // Splits the camera-space sun ray into six equal steps, the same count as the cone
            // noise vectors; lightRayLength 1 gives a step length of 1/6 ≈ 0.167.
            Vector3 incr = sunLightDir * lightRayLength / 6.0f;
            material.SetVector("_SunLightRayStep", new Vector4(incr.x, incr.y, incr.z, lightConeSpread));

            // set the cone noise array
            for (int i = 0; i < 6; ++i)
            {
                material.SetVector(string.Format("_ConeNoise{0}", i), m_coneNoise[i]);
            }

            material.SetInt("_DebugMode", (int)debugMode);

            material.SetTexture("_NoiseTexMain", noiseTexMain);
            material.SetTexture("_NoiseTexMinor", noiseTexMinor);
            material.SetTexture("_NoiseTexCurl", noiseTexCurl);

            Matrix4x4 proj = GL.GetGPUProjectionMatrix(cam.projectionMatrix, true);
            material.SetMatrix("_ViewProjection", proj * cam.worldToCameraMatrix);
            material.SetMatrix("_PrevViewProjectionMatrix", m_prevViewProjectionMatrix);
            m_prevViewProjectionMatrix = cam.projectionMatrix * cam.worldToCameraMatrix;                // proper sampling of the curl noise requires no scaling from the GL projection matrix

            float curlScale = CurlFrequency;
            // Packs the curl frequency twice, the curl amplitude scale, and absorption times ray
            // length; the defaults give (0.1, 0.1, 0.1, 1).
            material.SetVector("_CurlControls", new Vector4(curlScale, curlScale, CurlScale, lightAbsorption * lightRayLength));
            material.SetVector("_CurlControls2", new Vector4(m_curlOffset.x, m_curlOffset.y, 0, 0));

            // With volume fog off the shader samples a black texture instead, even if
            // DrawFogDensity has filled the density target for depth fog.
            material.SetTexture("_FogDensityTex", enableVolumeFog ? m_fogDensityRT : Texture2D.blackTexture);

            material.SetVector("_FogPlaneRay00", m_fogPlaneRay00);
            material.SetVector("_FogPlaneRay10", m_fogPlaneRay10);
            material.SetVector("_FogPlaneRay01", m_fogPlaneRay01);
            material.SetVector("_FogPlaneRay11", m_fogPlaneRay11);

            Vector4 fogColorAndDensity = new Vector4(fogColor.r, fogColor.g, fogColor.b, 0);
            material.SetColor("_FogColor", fogColorAndDensity);

            material.SetVector("_NoiseOffsetFrequency1", new Vector4(m_noiseOffset.x, m_noiseOffset.y, m_noiseOffset.z, BaseFrequency));
            material.SetVector("_NoiseOffsetFrequency2", new Vector4(m_noiseOffset2.x, m_noiseOffset2.y, m_noiseOffset2.z, HighFrequency));
            material.SetVector("_NoiseAmplitude1", new Vector4(m_noiseAmplitudes[0], m_noiseAmplitudes[1], m_noiseAmplitudes[2], m_noiseAmplitudes[3]));
            Color sunColor = SunColor();
            // Adds a fixed fraction of the sun color to skyColor to form the top isotropic light.
            Color sunAndAmbient = skyColor + sunColor * 0.07957747f;
            material.SetColor("_IsotropicLightTop", sunAndAmbient);
            material.SetColor("_SunLightColor", sunColor);

            float r = scatteringAnisotropy;
            // Packs the 1−g², 1+g² and −2g terms of the Henyey-Greenstein phase function; the
            // default 0.6 gives (0.64, 1.36, −1.2, 0).
            material.SetVector("_HenyeyGreenstein", new Vector4(1-r*r, 1+r*r, -2*r, 0));

            float s = scatteringAnisotropy;
            // Sends g and 1−g² for the Schlick approximation; the default gives (0.6, 0.64).
            material.SetVector("_Shlick", new Vector4(s, 1-s*s, 0, 0));

            // The clip level and clip plus feather are each clamped to [0, 1]. The defaults give
            // 0.3 and 0.5, while noiseClip 0.9 with feather 0.2 gives 0.9 and 1.
            Vector4 fogControls = new Vector4(density, 0.0f, Mathf.Clamp01(noiseClip), Mathf.Clamp01(noiseClip + noiseFeather));
            material.SetVector("_FogControls", fogControls);

            // The counter advances before it is used, so with 16 frames it runs 1…15 and then 0,
            // and the normalized phase in _TemporalControls goes from 1/15 up to 1 and back to 0.
            m_frameCounter = (m_frameCounter + 1) % numTemporalFrames;
            // With 64 steps this sends (64, 1/64, 1024, 1/1024), where 1024 = 64 × 16 is the step
            // count over the whole temporal cycle.
            material.SetVector("_RayParams", new Vector4(numRaySteps, 1.0f / numRaySteps, numRaySteps * numTemporalFrames, 1.0f / (numRaySteps * numTemporalFrames)));
            // The other index still holds the last unblurred result, because the flip at the top
            // of this method moved the write target away from it.
            material.SetTexture("_PrevFogTex", m_fogRT[1 - m_currentBufferIndex]);
            material.SetVector("_TemporalControls", new Vector4(temporalAlpha, (float)m_frameCounter / (numTemporalFrames - 1), numTemporalFrames, enableTemporalSampling ? 1.0f : 0.0f));

            Graphics.SetRenderTarget(m_fogRT[m_currentBufferIndex]);
            // Clear only alpha, as we using depth as history
            GL.Clear(false, true, new Color(0.0f, 0.0f, 0.0f, 0.0f));
            // With a null source, the full-screen pass 0 produces fog only from the material's
            // inputs.
            Graphics.Blit(null, m_fogRT[m_currentBufferIndex], material, 0);
        }

        /// <summary>
        /// Runs a two-pass separable blur. The first pass reads the current fog buffer into the
        /// opposite blur buffer, and the second pass reads that back into the current blur buffer,
        /// rebinding the original target in between.
        /// </summary>
        public void GatherFog()
        {
            // keep default rendertarget
            RenderTexture currentRT = RenderTexture.active;

            const int blurWidth = 1;

            Material material = FogMaterial;

            // set rendertarget to default
            Graphics.SetRenderTarget(currentRT);

            // With blurWidth 1 this reduces to 1/width, e.g. 1/960 for a 960-pixel buffer, while
            // interleaveMod is 1/height.
            float widthMod = 1.0f / (m_fogBlurRT[0].width * (1.0f / (blurWidth)));
            float interleaveMod = 1.0f / m_fogBlurRT[0].height;
            // Must match the index DrawFog chose, which is why this method belongs after DrawFog
            // in the same frame.
            int currentIndex = m_currentBufferIndex;
            int oppositeIndex = 1 - m_currentBufferIndex;

            // Horizontal blur first
            material.SetVector("_BlurParams", new Vector4(0, interleaveMod, 0, 0));
            material.mainTexture = m_fogRT[currentIndex];
                
            // The opposite blur buffer only holds the intermediate first-pass result.
            Graphics.SetRenderTarget(m_fogBlurRT[oppositeIndex]);

            Blit(material, 1);

            Graphics.SetRenderTarget(currentRT);

            // Vertical blur second
            material.SetVector("_BlurParams", new Vector4(widthMod, 0, 0, 0));
            material.mainTexture = m_fogBlurRT[oppositeIndex];

            // Writes the buffer that CurrentFogRT returns when enableGather is set; the render
            // target is still bound to it when the method returns.
            Graphics.SetRenderTarget(m_fogBlurRT[currentIndex], 0);

                Blit(material, 1);
        }

		/// <summary>
		/// Draws a quad covering the whole target with the given pass. LoadOrtho maps 0..1 to the
		/// viewport and the texture coordinates match the corners, so each pixel samples the same
		/// spot of the source. PushMatrix and PopMatrix keep the caller's matrices.
		/// </summary>
		private static void Blit( Material mat, int pass)
		{
			GL.PushMatrix();
			GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

			mat.SetPass(pass);

			GL.Begin(GL.QUADS);

			GL.TexCoord2(0.0f, 0.0f);
			GL.Vertex3(0.0f, 0.0f, 0.1f);

			GL.TexCoord2(1.0f, 0.0f);
			GL.Vertex3(1.0f, 0.0f, 0.1f);

			GL.TexCoord2(1.0f, 1.0f);
			GL.Vertex3(1.0f, 1.0f, 0.1f);

			GL.TexCoord2(0.0f, 1.0f);
			GL.Vertex3(0.0f, 1.0f, 0.1f);

			GL.End();
			GL.PopMatrix();
		}

        /// <summary>
        /// Integer division drops remainders, e.g. 1366 wide at downsample 4 gives 341. Only the
        /// density texture's size is compared, so all five textures are rebuilt together to stay
        /// the same size; the arrays must already exist from Start.
        /// </summary>
        private void CreateFogDensityBuffersIfNecessary(Camera cam)
        {
            int width = cam.pixelWidth / fogDensityDownsample;
            int height = cam.pixelHeight / fogDensityDownsample;

            if ((null == m_fogDensityRT) || (m_fogDensityRT.width != width) || (m_fogDensityRT.height != height))
            {
                OnDisable();
                m_fogRT[0] = CreateFogBuffer(width, height);
                m_fogRT[1] = CreateFogBuffer(width, height);
                m_fogBlurRT[0] = CreateFogBuffer(width, height);
                m_fogBlurRT[1] = CreateFogBuffer(width, height);
                m_fogDensityRT = CreateFogDensityBuffer(width, height);
            }
        }

        private RenderTexture CreateFogBuffer(int width, int height)
        {
            // Half-float RGBA in linear space with a 24-bit depth buffer, bilinear filtering,
            // clamped edges and no mipmaps.
            RenderTexture renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
            renderTexture.name = "FogBuffer";
            renderTexture.filterMode = FilterMode.Bilinear;
            renderTexture.wrapMode = TextureWrapMode.Clamp;
            renderTexture.useMipMap = false;
            return renderTexture;
        }

		private RenderTexture CreateFogDensityBuffer( int width, int height )
		{
			// Two float channels with a 24-bit depth buffer, created in the default color space.
			RenderTextureFormat renderTextureFormat = RenderTextureFormat.RGFloat;
			RenderTexture renderTexture = new RenderTexture( width, height, 24, renderTextureFormat );
			renderTexture.name = "FogDensityBuffer";
			renderTexture.filterMode = FilterMode.Bilinear;
			renderTexture.wrapMode = TextureWrapMode.Clamp;
			renderTexture.useMipMap = false;
			return renderTexture;
		}

        /// <summary>
        /// Draws each volume's mesh with its world transform using whichever material pass was set
        /// last, so callers must call SetPass first. Volume types other than Box and Sphere are not
        /// drawn.
        /// </summary>
        void DrawVolumes()
        {
            for (int i = 0; i < m_fogVolumes.Count; ++i)
            {
                FogVolume fogVolume = m_fogVolumes[i];
                if (fogVolume.type == FogVolumeType.Box)
                {
                    Graphics.DrawMeshNow(m_cubeMesh, fogVolume.transform.localToWorldMatrix);
                }
                else if (fogVolume.type == FogVolumeType.Sphere)
                {
                    Graphics.DrawMeshNow(m_sphereMesh, fogVolume.transform.localToWorldMatrix);
                }
            }
        }

        /// <summary>
        /// Returns the near-plane world point for pixel (x, y) in xyz, and the distance along
        /// m_cameraDirection to the plane in w. Plane.Raycast returns false when the ray is
        /// parallel, giving distance 0, or when the plane lies behind the ray, giving a negative
        /// distance; the result is not checked, so w carries those values unchanged.
        /// </summary>
        Vector4 ComputeFogPlaneRay( Camera cam, float x, float y, Plane highPlane )
        {
            Vector3 nearClipPos = cam.ScreenToWorldPoint(new Vector3(x, y, cam.nearClipPlane));

            Ray fogRay = new Ray(nearClipPos, m_cameraDirection);
            float dist = 0.0f;

            highPlane.Raycast(fogRay, out dist);
            Vector4 highIntersect = new Vector4(nearClipPos.x, nearClipPos.y, nearClipPos.z, dist);

            return highIntersect;
        }

        void ComputeFogPlaneRays(Camera cam)
        {
            // fog plane rays are in world space
            Vector3 camNearPos = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
            // Both points lie at screen pixel (0, 0), so for a perspective camera the direction
            // runs along the bottom-left frustum edge; all four corner rays share it.
            Vector3 camFarPos = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.farClipPlane));
            m_cameraDirection = camFarPos - camNearPos;
            m_cameraDirection.Normalize();

            Vector3 upVec = new Vector3(0, 1.0f, 0);
            float fogHeight = 0.0f; // this puts the fog plane at the bottom of the world
            // The horizontal plane y = 0 with an upward normal.
            Plane highPlane = new Plane(upVec, new Vector3(0, fogHeight, 0));

            // Corners are measured in the camera's pixel rect, so 00 is bottom-left and 11 is
            // top-right.
            float height = cam.pixelRect.height;
            float width = cam.pixelRect.width;
            m_fogPlaneRay00 = ComputeFogPlaneRay(cam, 0, 0, highPlane);
            m_fogPlaneRay10 = ComputeFogPlaneRay(cam, width, 0, highPlane);
            m_fogPlaneRay01 = ComputeFogPlaneRay(cam, 0, height, highPlane);
            m_fogPlaneRay11 = ComputeFogPlaneRay(cam, width, height, highPlane);
        }

        /// <summary>
        /// Rebuilds the hit point from a packed ray as origin plus camDir times w, e.g. (0, 5, 0,
        /// 5) with camDir (0, −1, 0) gives (0, 0, 0).
        /// </summary>
        Vector3 GetPlaneCorner(Vector4 ray, Vector3 camDir)
        {
            Vector3 corner = new Vector3(ray.x + camDir.x * ray.w, ray.y + camDir.y * ray.w, ray.z + camDir.z * ray.w);
            return corner;
        }
    }
}
