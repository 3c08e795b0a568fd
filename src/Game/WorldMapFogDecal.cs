using UnityEngine;
using Onyx;

namespace Game
{
    /// <summary>
    /// A tiled fog decal for the world map that scrolls over time using the world map render settings.
    /// </summary>
    [ExecuteInEditMode]
    public class WorldMapFogDecal : WorldMapDecal
    {
        #region Shader properties

        static int s_repeatShaderId;
        static int s_scrollAmountShaderId;

        #endregion

        /// <summary>
        /// The value is static, so every fog decal scrolls in step, and it advances once per
        /// frame.
        /// </summary>
        static float m_scrollAmount = 0f;

        static int s_lastScrollFrame = -1;

        [RuntimeInitializeOnLoadMethod]
        static void InitializeShaderIDs()
        {
            s_repeatShaderId = Shader.PropertyToID("_Repeat");
            s_scrollAmountShaderId = Shader.PropertyToID("_ScrollAmount");
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            if (s_lastScrollFrame != Time.frameCount)
            {
                s_lastScrollFrame = Time.frameCount;
                m_scrollAmount += Time.deltaTime * WorldMapRender.Instance.RenderSettings.FogScrollSpeed;
            }

            // Only mesh renderers get the scroll value. UITexture fog is not scrolled here.
            if (m_renderer)
            {
                // Fetching first keeps any values other components have already set on this
                // renderer.
                m_renderer.GetPropertyBlock(s_propertyBlock);
                s_propertyBlock.SetFloat(s_scrollAmountShaderId, m_scrollAmount);
                m_renderer.SetPropertyBlock(s_propertyBlock);
            }
        }

        protected override void SetMaterialPropertiesCommon()
        {
            // The repeat goes on the shared material once, while the scroll goes through a
            // per-renderer block each frame.
            SetRepeatVector(s_repeatShaderId, WorldMapRender.Instance.RenderSettings.FogTileSize);
        }
    }
}
