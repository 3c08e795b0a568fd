/*
 * Holds scene-assigned UI atlases and hands them out, either through the AtlasType enum or
 * directly as fields. It also makes circle-clipped copies of atlases on demand: each copy is a
 * cloned atlas object whose cloned material uses a clip shader and the CircleClipTexture mask.
 * Copies are cached per base atlas and destroyed, together with their materials, when the manager
 * is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Onyx;

namespace Game.UI
{
    /// <summary>
    /// A global manager for atlas references.
    /// </summary>
    public class UIAtlasManager : SingletonBehavior<UIAtlasManager>
    {
        public UIAtlas CommonTinted;
        public UIAtlas Inventory;
        public UIAtlas InventoryTop;
        public UIAtlas ActionBar;
        public UIAtlas FreeWorldMap;
        public UIAtlas Ship;
        public UIAtlas ShipTinted;
        public UIAtlas Grimoire;
        public UIAtlas CityMap;
        public UIAtlas ItemIcons;
        public UIAtlas AbilityIcons;
        public UIAtlas AbilityIconsDesat;
        public UIAtlas GameSystemIcons;
        public UIAtlas WorldMapStampOutlines;


        [Tooltip("Mask texture to use for circle clipping.")]
        public Texture CircleClipTexture;
        /// <summary>
        /// Maps each base atlas to its clipped copy; the manager owns the copies and their
        /// materials.
        /// </summary>
        private Dictionary<UIAtlas, UIAtlas> m_circleClippedAtlases
            = new Dictionary<UIAtlas, UIAtlas>();

        /// <summary>
        /// Destroys only the generated copies and their materials; the assigned base atlases are
        /// left alone.
        /// </summary>
        protected override void OnyxDestroy()
        {
            foreach (UIAtlas atlas in m_circleClippedAtlases.Values)
            {
                ResourceManager.DestroyMaterial(atlas.spriteMaterial);
                ResourceManager.DestroyGameObject(atlas.gameObject);
            }

            base.OnyxDestroy();
        }
        
        /// <summary>
        /// Retrieves the correct atlas for the atlas type enum value.
        /// </summary>
        public UIAtlas GetAtlas(AtlasType atlasType)
        {
            // Only four enum values are handled: None returns null, and any other unlisted value
            // throws NotImplementedException.
            switch (atlasType)
            {
                case AtlasType.None: return null;
                case AtlasType.FreeWorldMap: return FreeWorldMap;
                case AtlasType.WorldMapStampOutlines: return WorldMapStampOutlines;
                case AtlasType.Ship: return Ship;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Retrieves an atlas with a mask essentially.
        /// </summary>
        public UIAtlas GetCircleClippedAtlas(UIAtlas baseAtlas)
        {
            // An atlas whose material already has a mask texture is returned as it is, so passing
            // in a clipped copy returns that same copy.
            if (baseAtlas.spriteMaterial.HasProperty("_MaskTex"))
                return baseAtlas;

            UIAtlas resultAtlas;
            // A copy is built once per base atlas, and later calls return the cached one.
            if (!m_circleClippedAtlases.TryGetValue(baseAtlas, out resultAtlas))
            {
                resultAtlas =
                    Instantiate(baseAtlas.gameObject, transform).GetComponent<UIAtlas>();
                // Keeps the generated copy from being saved into the scene in the editor.
                resultAtlas.gameObject.hideFlags = HideFlags.DontSaveInEditor;
                resultAtlas.gameObject.name = baseAtlas.name + "CircleClipped (Dynamic)";

                // The cloned material is edited so the base atlas's own material stays unchanged.
                Material newMaterial = ResourceManager.InstantiateObject<Material>(resultAtlas.spriteMaterial, RootObjectContainer.ContainerType.LocalScene);
                newMaterial.shader = ResourceManager.LoadShader("UI/Unlit/Unlit - Transparent Clip Colored");
                // The mask is set when the copy is created, so changing CircleClipTexture later
                // does not update copies that are already cached.
                newMaterial.SetTexture("_MaskTex", CircleClipTexture);
                newMaterial.name = baseAtlas.spriteMaterial.name + "CircleClipped (Dynamic)";

                resultAtlas.spriteMaterial = newMaterial;

                m_circleClippedAtlases[baseAtlas] = resultAtlas;
            }

            return resultAtlas;
        }
    }
}
