using UnityEngine;
using Onyx;

namespace Game
{
    /// <summary>
    /// Methods to make it easy to add decals to the world map, these are ideal for decorative elements.
    /// Positions an object on the world map and also streams in visibility parameters from WorldMapRender
    /// so that all map decals have the correct visibility parameters.
    /// </summary>
    [ExecuteInEditMode]
    public abstract class WorldMapDecal : OnyxBehavior
    {
        protected UnityEngine.Renderer m_renderer;
        protected UITexture m_textureRenderer;

        #region Shader properties for map decals

        static int s_propertiesSetShaderId;

        #endregion

        // Dont want to block Renderer.sharedMaterials ref every updates, this causes a material copy
        private static MaterialPropertyBlock s_m_propertyBlock = null;

        /// <summary>
        /// One block is created lazily and shared by all decals. Each user must fetch the
        /// renderer's block into it before setting values.
        /// </summary>
        protected static MaterialPropertyBlock s_propertyBlock
        {
            get
            {
                if (s_m_propertyBlock == null)
                {
                    s_m_propertyBlock = new MaterialPropertyBlock();
                }
                return s_m_propertyBlock;
            }
        }

        /// <summary>
        /// Runs once on load, so the ID exists before any decal starts.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void StaticInit()
        {
            s_propertiesSetShaderId = Shader.PropertyToID("_ShaderPropertiesSet");
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();

            // These editor-aware lookups let the properties apply in edit mode too.
            m_renderer = ComponentUtils.EditorGetComponent<Renderer>(this);
            m_textureRenderer = ComponentUtils.EditorGetComponent<UITexture>(this);

            UpdateMaterialProperties();
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            UpdateMaterialProperties();
        }

        private void UpdateMaterialProperties()
        {
            // A mesh renderer wins over a UITexture. With neither present, nothing is set.
            var mat = (m_renderer) ? m_renderer.sharedMaterial : (m_textureRenderer) ? m_textureRenderer.material : null;

            // The flag is stored on the shared material, so the common properties are written once
            // per material rather than once per decal. Resetting the flag to 0 forces a rewrite.
            if (mat && mat.GetFloat(s_propertiesSetShaderId) == 0)
            {
                SetMaterialPropertiesCommon();

                mat.SetFloat(s_propertiesSetShaderId, 1);
            }
        }

        /// <summary>
        /// Tiles across the whole map. For example, bounds of 1000×500 with a tile size of 100 give
        /// a repeat of (10, 5). A tile size of 0 produces infinities.
        /// </summary>
        protected void SetRepeatVector(int shaderId, float tileSize)
        {
            if(m_renderer && m_renderer.sharedMaterial)
                m_renderer.sharedMaterial.SetVector(shaderId, new Vector4(WorldMapController.Instance.Bounds.width / tileSize, WorldMapController.Instance.Bounds.height / tileSize));
            if (m_textureRenderer && m_textureRenderer.material)
                m_textureRenderer.material.SetVector(shaderId, new Vector4(WorldMapController.Instance.Bounds.width / tileSize, WorldMapController.Instance.Bounds.height / tileSize));
        }

        /// <summary>
        /// Sets common material properties across both the material preview renderer and MPB on MapDecal.
        /// </summary>
        protected abstract void SetMaterialPropertiesCommon();
    }
}
