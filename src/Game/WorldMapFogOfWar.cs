/*
 * Keeps a fog grid for the world map in a Color array and mirrors it into a texture that shaders
 * read as a global. The alpha channel holds lasting fog (1 fogged, 0 revealed), and the red
 * channel holds a second layer that ResetImmediateFog refills. Grid size and offset come from the
 * sibling WorldMapController's Bounds in CacheComponents, so that must run before the array is
 * validated. Reveal calls lower cell values through a mask texture and widen RevealedBounds; the
 * next late update or ForceUpdate uploads the array. Save and load move only the alpha channel,
 * through one small binary file per scene.
 */
using System;
using System.IO;
using Onyx;
using UnityEngine;

namespace Game
{
    [ExecuteInEditMode]
    public class WorldMapFogOfWar : SingletonBehavior<WorldMapFogOfWar>
    {
        /// <summary>
        /// Written first in every fog file; LoadFogFile throws for any other value, so changing the
        /// layout needs a new number and a reader for it.
        /// </summary>
        private const int FOG_OF_WAR_VERSION = 1;

        /// <summary>
        /// Cells per world unit; at 1 a cell is one world unit, so the array size equals the
        /// controller bounds size.
        /// </summary>
        public const int FogResolution = 1;

        private static int s_shaderFogTexIndex;
        private static int s_shaderFogTexSizeIndex;

        /// <summary>
        /// Built from m_fogTexturePixels; it only sees changes after SetPixels and Apply in
        /// UpdateFogTexture.
        /// </summary>
        private Texture2D m_fogTexture;

        /// <summary>
        /// Grid size and world-to-grid offset, truncated to int from the controller bounds in
        /// CacheComponents.
        /// </summary>
        private int      m_fogArrayWidth;
        private int      m_fogArrayHeight;
        private int      m_fogArrayOffX;
        private int      m_fogArrayOffY;
        /// <summary>
        /// Row-major cell array indexed x + y * m_fogArrayWidth; alpha is the saved fog, red is the
        /// resettable layer.
        /// </summary>
        private Color[]  m_fogTexturePixels;
        private WorldMapController m_controller;

        /// <summary>
        /// Reading this also runs ValidateArray, which registers the texture again as the global
        /// shader fog texture.
        /// </summary>
        public Texture2D FogTexture
        {
            get
            {
                ValidateArray();
                return m_fogTexture;
            }
        }
        /// <summary>
        /// World-space XZ rectangle covering every cell with alpha below 1, grown from 1x1 rects by
        /// EncompassFogBounds; a zero-size rect means nothing has been revealed yet.
        /// </summary>
        public Rect RevealedBounds { get; private set; }

        [RuntimeInitializeOnLoadMethod]
        private static void StaticInit()
        {
            s_shaderFogTexIndex     = Shader.PropertyToID("_WorldMapFogTex");
            s_shaderFogTexSizeIndex = Shader.PropertyToID("_WorldMapFogTexSize");
        }
        

        /// <summary>
        /// Outside play mode the texture is built and uploaded here so the map shows fog in the
        /// editor.
        /// </summary>
        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            if (!Application.isPlaying)
            {
                ValidateArray();
                UpdateFogTexture();
            }
        }

        /// <summary>
        /// Uploads the whole pixel array every frame while a WorldMapRender instance exists, so
        /// reveals made during a frame show at its end.
        /// </summary>
        protected override void OnyxLateUpdate()
        {
            base.OnyxLateUpdate();
            if (WorldMapRender.Instance)
            {
                ValidateArray();
                UpdateFogTexture();
            }
        }

        /// <summary>
        /// Same upload as the late update, for callers that need the texture current at once.
        /// </summary>
        public void ForceUpdate()
        {
            if (WorldMapRender.Instance)
            {
                ValidateArray();
                UpdateFogTexture();
            }
        }

        /// <summary>
        /// Outlines RevealedBounds in blue on the y = 0 plane, with the rect's y used as world z.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(new Vector3(RevealedBounds.xMin, 0, RevealedBounds.yMin), new Vector3(RevealedBounds.xMax, 0, RevealedBounds.yMin));
            Gizmos.DrawLine(new Vector3(RevealedBounds.xMax, 0, RevealedBounds.yMin), new Vector3(RevealedBounds.xMax, 0, RevealedBounds.yMax));
            Gizmos.DrawLine(new Vector3(RevealedBounds.xMax, 0, RevealedBounds.yMax), new Vector3(RevealedBounds.xMin, 0, RevealedBounds.yMax));
            Gizmos.DrawLine(new Vector3(RevealedBounds.xMin, 0, RevealedBounds.yMax), new Vector3(RevealedBounds.xMin, 0, RevealedBounds.yMin));
        }

        /// <summary>
        /// Example: Bounds of x -100, y -50, width 200, height 150 give a 200 by 150 grid offset by
        /// -100 and -50; the casts drop any fractional part.
        /// </summary>
        public override void CacheComponents()
        {
            base.CacheComponents();
            m_controller = GetComponent<WorldMapController>();
            m_fogArrayWidth     = (int) m_controller.Bounds.width;
            m_fogArrayHeight    = (int) m_controller.Bounds.height;
            m_fogArrayOffX      = (int) m_controller.Bounds.x;
            m_fogArrayOffY      = (int) m_controller.Bounds.y;
        }

        /// <summary>
        /// Writes into CurrentGame under the persistent data path, creating the folder if needed.
        /// The file is the lower-cased scene name with a .wmfog extension, the same path
        /// LoadFogHelper builds.
        /// </summary>
        public void SaveFog(string sceneName)
        {
            var savePath = FileUtility.CombinePath(Application.persistentDataPath, "CurrentGame");
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            var filename = FileUtility.CombinePath(savePath, sceneName.ToLowerInvariant() + ".wmfog");
            SaveFogFile(filename);
        }

        /// <summary>
        /// A missing file leaves m_fogTexture null, so ValidateArray makes a fresh all-red, fully
        /// fogged grid. If a loaded texture's size differs from the current bounds, ValidateArray
        /// resizes it and refills the pixels with red, dropping the loaded values. The border is
        /// then forced back to fog and the bounds are rebuilt from alpha.
        /// </summary>
        public void LoadFog(string sceneName)
        {
            m_fogTexture = LoadFogHelper(sceneName);
            if (m_fogTexture != null)
            {
                m_fogTexturePixels = m_fogTexture.GetPixels();       
            }
            ValidateArray();
            FillFogEdge();
            RecalculateRevealedBounds();
        }

        /// <summary>
        /// Static, so a saved texture can be read without this component. It returns null when the
        /// file is absent or cannot be opened, and throws for an unknown version.
        /// </summary>
        public static Texture2D LoadFogHelper(string sceneName)
        {
            var savePath = FileUtility.CombinePath(Application.persistentDataPath, "CurrentGame");
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            var filename = FileUtility.CombinePath(savePath, sceneName.ToLowerInvariant() + ".wmfog");
            return LoadFogFile(filename);
        }

        /// <summary>
        /// If the file cannot be opened, the error is logged and nothing is written.
        /// </summary>
        private void SaveFogFile(string filename)
        {
            BinaryWriter file = null;
            try
            {
                file = new BinaryWriter(File.Open(filename, FileMode.Create));
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
                Debug.LogError("Failed to save World Map Fog of War. See the previous error.");
            }
            if (file == null)
            {
                return;
            }

            // Layout: int version, int cell count, four floats for bounds x, y, width and height,
            // int resolution, then one byte per cell holding alpha scaled to 0-255; red is not
            // stored.
            file.Write(FOG_OF_WAR_VERSION);
            var length = m_fogTexturePixels.Length;
            file.Write(length);
            file.Write(m_controller.Bounds.x);
            file.Write(m_controller.Bounds.y);
            file.Write(m_controller.Bounds.width);
            file.Write(m_controller.Bounds.height);
            file.Write(FogResolution);

            for (var i = 0; i < length; ++i)
            {
                file.Write(((Color32) m_fogTexturePixels[i]).a);
            }

            file.Close();
        }

        private static Texture2D LoadFogFile(string filename)
        {
            BinaryReader file = null;
            if (!File.Exists(filename))
            {
                return null;
            }
            try
            {
                file = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogError("Failed to load World Map Fog of War. See the previous error.");
            }
            if (file == null)
            {
                return null;
            }

            // Bounds x and y are read and thrown away; only width and height, each times the
            // stored resolution, set the grid size.
            var version = file.ReadInt32();
            if (version == FOG_OF_WAR_VERSION)
            {
                var count = file.ReadInt32();
                file.ReadSingle();
                file.ReadSingle();
                var width = file.ReadSingle();
                var height = file.ReadSingle();
                var resolution = file.ReadInt32();

                var arrayWidth  = resolution * (int) width;
                var arrayHeight = resolution * (int) height;
                Texture2D fogTexture = null;
                Color[]   fogTexturePixels = null;
                // Starts from an all-red, fully fogged texture of that size before the saved cells
                // overwrite it.
                ValidateArrayHelper(ref fogTexture, ref fogTexturePixels, arrayWidth, arrayHeight);

                for (var i = 0; i < count; ++i)
                {
                    var value = file.ReadByte();
                    // The saved byte fills both red and alpha, so after loading the resettable
                    // layer matches the lasting fog; Color32 maps 0-255 to 0-1.
                    fogTexturePixels[i] = new Color32(value, 0, 0, value);
                }
                fogTexture.SetPixels(fogTexturePixels);
                fogTexture.Apply();

                file.Close();
                return fogTexture;
            }
            else
            {
                file.Close();
                throw new NotImplementedException("Can't load World Map Fog Version " + version + ".");
            }
        }

        /// <summary>
        /// Calls ValidateArray when the array is missing or its length no longer matches the grid,
        /// then uploads every cell to the texture.
        /// </summary>
        private void UpdateFogTexture()
        {
            if ((m_fogTexturePixels == null) || (m_fogTexturePixels.Length != (m_fogArrayWidth * m_fogArrayHeight)))
            {
                ValidateArray();
            }

            m_fogTexture.SetPixels(m_fogTexturePixels);
            m_fogTexture.Apply();
        }

        private void ValidateArray()
        {
            ValidateArrayHelper(ref m_fogTexture, ref m_fogTexturePixels, m_fogArrayWidth, m_fogArrayHeight);
        }

        /// <summary>
        /// Creates or resizes the texture only when it is missing or its size differs; Unity's null
        /// check also catches a destroyed texture. In that case the caller's pixel array is
        /// replaced with one filled with Color.red, i.e. r 1 and a 1, fully fogged in both layers.
        /// In every case the texture and its size are pushed as global shader values.
        /// </summary>
        private static void ValidateArrayHelper(ref Texture2D fogTexture, ref Color[] fogTexturePixels, int fogArrayWidth, int fogArrayHeight)
        {
            
            if (fogTexture == null || fogTexture.width != fogArrayWidth || fogTexture.height != fogArrayHeight)
            {
                if (fogTexture)
                {
                    fogTexture.Resize(fogArrayWidth, fogArrayHeight);
                }
                else
                {
                    fogTexture      = new Texture2D(fogArrayWidth, fogArrayHeight);
                    fogTexture.wrapMode  = TextureWrapMode.Clamp;
                    fogTexture.name      = "GeneratedWorldMapFog";
                    fogTexture.filterMode = FilterMode.Bilinear;
                }
                fogTexturePixels = new Color[fogArrayWidth * fogArrayHeight];
                for (var i = 0; i < fogTexturePixels.Length; ++i)
                {
                    fogTexturePixels[i] = Color.red;
                }
                fogTexture.SetPixels(fogTexturePixels);
                fogTexture.Apply();
            }

            //set up shader variables
            ResourceManager.SetGlobalShaderTexture(s_shaderFogTexIndex, fogTexture);
            ResourceManager.SetGlobalShaderVector(s_shaderFogTexSizeIndex, new Vector4(fogTexture.width, fogTexture.height));
        }

        /// <summary>
        /// Sets red back to 1 in every cell and leaves alpha alone, so the lasting reveal survives;
        /// nothing is uploaded until the next UpdateFogTexture.
        /// </summary>
        public void ResetImmediateFog()
        {
            if (m_fogTexturePixels!=null)
            {
                for (var i = 0; i < m_fogTexturePixels.Length; ++i)
                {
                    m_fogTexturePixels[i].r = 1;
                }
            }
        }

        /// <summary>
        /// Any partial reveal counts, since alpha below 1 returns true; positions outside the grid
        /// read as 1 and count as fogged.
        /// </summary>
        public bool IsFogRevealed(Vector3 worldPosition)
        {
            ValidateArray();
            return GetFogHelper(worldPosition.x, worldPosition.z) < 1.0f;
        }

        /// <summary>
        /// Clears both channels, then FillFogEdge restores the one-cell border to alpha 1 and the
        /// bounds are rebuilt from the result.
        /// </summary>
        public void RevealAllFog()
        {
            ValidateArray();
            for (var i = 0; i < m_fogTexturePixels.Length; ++i)
            {
                m_fogTexturePixels[i].a = m_fogTexturePixels[i].r = 0;
            }
            FillFogEdge();
            RecalculateRevealedBounds();
        }

        /// <summary>
        /// Steps over a square of cells around the grid-space center and samples the mask's red
        /// channel bilinearly as reveal strength, so red 1 gives fog 0. Example with center 10 and
        /// radius 5: x runs from 5 to 15. At cell 5, maskX is (10 - 5 - 0.5) / 8 + 0.5 = 1.0625,
        /// and at cell 15 it is -0.1875, so mask u falls as x grows.
        /// </summary>
        public void RevealFog(float worldX, float worldY, float fradius, Texture2D mask, bool color)
        {
            ValidateArray();
            // World coordinates are negated to reach grid space, matching WorldToFogArrayX and
            // WorldToFogArrayY.
            var centerWorldX = -worldX * FogResolution;
            var centerWorldY = -worldY * FogResolution;
            var radius = fradius * FogResolution;
            for (var x = centerWorldX-radius; x <= centerWorldX+radius; ++x)
            {
                for (var y = centerWorldY-radius; y <= centerWorldY+radius; ++y)
                {
                    var fogX = Mathf.FloorToInt(x);
                    var fogY = Mathf.FloorToInt(y);
                    var maskX = (centerWorldX - Mathf.FloorToInt(x) - 0.5f) / (2 * radius-2) + 0.5f;
                    var maskY = (centerWorldY - Mathf.FloorToInt(y) - 0.5f) / (2 * radius-2) + 0.5f;
                    var newFogAmt = mask.GetPixelBilinear(maskX, maskY).r;
                    RevealFogHelper(fogX, fogY, 1.0f - newFogAmt, color);
                }
            }
        }

        /// <summary>
        /// Subtracts the offset to get array indices and skips border cells, so they keep what
        /// FillFogEdge set. Alpha only ever goes down, and the bounds grow only when it does; red
        /// also takes the minimum.
        /// </summary>
        private void RevealFogHelper(int fogX, int fogY, float newFogAmt, bool color)
        {           
            fogX -= m_fogArrayOffX;
            fogY -= m_fogArrayOffY;

            if (fogX > 0 && fogY > 0 && fogX < m_fogArrayWidth - 1 && fogY < m_fogArrayHeight - 1)
            {
                var fogIndex = fogX + fogY * m_fogArrayWidth;
                if (m_fogTexturePixels[fogIndex].a > newFogAmt)
                {
                    m_fogTexturePixels[fogIndex].a = newFogAmt;
                    EncompassFogBounds(fogX, fogY);
                }
                m_fogTexturePixels[fogIndex].r = Mathf.Min(m_fogTexturePixels[fogIndex].r, newFogAmt);
            }
        }

        /// <summary>
        /// Forces alpha 1 on the first and last row and column; since RevealFogHelper skips those
        /// cells, the texture edge stays fogged.
        /// </summary>
        private void FillFogEdge()
        {
            for (var x = 0; x < m_fogArrayWidth; ++x)
            {
                m_fogTexturePixels[x].a = 1.0f;
                m_fogTexturePixels[x + (m_fogArrayHeight - 1) * m_fogArrayWidth].a = 1.0f;
            }
            for (var y = 0; y < m_fogArrayHeight; ++y)
            {
                m_fogTexturePixels[y * m_fogArrayWidth].a = 1.0f;
                m_fogTexturePixels[(m_fogArrayWidth - 1) + y * m_fogArrayWidth].a = 1.0f;
            }
        }

        /// <summary>
        /// Scans the whole grid from an empty rect, costing width times height; LoadFog and
        /// RevealAllFog call it after bulk changes.
        /// </summary>
        private void RecalculateRevealedBounds()
        {
            RevealedBounds = default(Rect);
            for (var x = 0; x < m_fogArrayWidth; ++x)
            {
                for (var y = 0; y < m_fogArrayHeight; ++y)
                {
                    var fogIndex = x + y * m_fogArrayWidth;
                    if (m_fogTexturePixels[fogIndex].a < 1.0f)
                    {
                        EncompassFogBounds(x, y);
                    }
                }
            }
        }

        /// <summary>
        /// The first cell replaces an empty rect outright, and later cells take the union. Example:
        /// bounds spanning x 10 to 11 plus a cell at world x 12 (rect 12 to 13) become 10 to 13.
        /// </summary>
        private void EncompassFogBounds(int fogX, int fogY)
        {
            var boundsUpdateRect = new Rect(FogArrayToWorldX(fogX), FogArrayToWorldY(fogY), 1, 1);
            if (RevealedBounds.width == 0 && RevealedBounds.height == 0)
            {
                RevealedBounds = boundsUpdateRect;
            }
            else
            {
                RevealedBounds = Rect.MinMaxRect(Mathf.Min(RevealedBounds.xMin, boundsUpdateRect.xMin), Mathf.Min(RevealedBounds.yMin, boundsUpdateRect.yMin),
                    Mathf.Max(RevealedBounds.xMax, boundsUpdateRect.xMax), Mathf.Max(RevealedBounds.yMax, boundsUpdateRect.yMax));
            }
        }

        /// <summary>
        /// Returns the saved alpha at the nearest cell, or 1 outside the grid.
        /// </summary>
        private float GetFogHelper(float worldX, float worldY)
        {
            var x = WorldToFogArrayX(worldX);
            var y = WorldToFogArrayY(worldY);
            if (x >= 0 && y >= 0 && x < m_fogArrayWidth && y < m_fogArrayHeight)
            {
                var fogIndex = x + y * m_fogArrayWidth;
                return m_fogTexturePixels[fogIndex].a;
            }
            return 1.0f;
        }

        /// <summary>
        /// Example: with offset -100, world x 30 gives round(-30) + 100 = 70, and
        /// FogArrayToWorldX(70) gives -(70 - 100) = 30, so the two invert each other for whole
        /// units.
        /// </summary>
        private int WorldToFogArrayX(float worldX)
        {
            return Mathf.RoundToInt(-worldX * FogResolution) - m_fogArrayOffX;
        }

        private int WorldToFogArrayY(float worldY)
        {
            return Mathf.RoundToInt(-worldY * FogResolution) - m_fogArrayOffY;
        }

        /// <summary>
        /// Uses the controller's unrounded Bounds.x, so a fractional bounds origin shifts this away
        /// from the truncated offset used by WorldToFogArrayX.
        /// </summary>
        private float FogArrayToWorldX(int fogX)
        {
            return -(fogX + FogResolution * m_controller.Bounds.x) / FogResolution;
        }

        private float FogArrayToWorldY(int fogY)
        {
            return -(fogY + FogResolution * m_controller.Bounds.y) / FogResolution;
        }
    }
}
