/*
 * Loads GUI textures by asset path through ResourceManager and caches each one that loads, so
 * repeat requests for a path return the cached texture.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
    public class IconManager
    {
        public Texture2D GetIcon( string path )
        {
            if( string.IsNullOrEmpty( path ) )
            {
                return null;
            }

            Texture2D icon = null;

            if( m_iconCache.TryGetValue( path, out icon ) )
            {
                return icon;
            }

            icon = ResourceManager.LoadAsset( path, AssetBundleHint.GUI, false, RootObjectContainer.ContainerType.LocalScene ) as Texture2D;
            // Only successful loads are cached; a failed path returns null and is loaded again on
            // the next call.
            if( icon )
            {
                m_iconCache[path] = icon;
                return icon;
            }
            else
            {
                return null;
            }
        }

        Dictionary<string, Texture2D> m_iconCache = new Dictionary<string, Texture2D>();
    }
}
