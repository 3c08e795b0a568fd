using UnityEngine;
using Onyx;

/// <summary>
/// The base of the game's camera renderers: it holds what they share, the blank shadow map bound
/// when a level has no shadow probe (white, so nothing is in shadow).
/// </summary>
public class BaseRender : OnyxBehavior
{
    private static Texture2D s_blankShadowMap = null;

    public static Texture2D BlankShadowMap
    {
        get
        {
            if (s_blankShadowMap == null)
            {
                s_blankShadowMap = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                s_blankShadowMap.name = "BlankShadowMap";
                s_blankShadowMap.SetPixel(0, 0, Color.white);
                s_blankShadowMap.Apply();
            }
            return s_blankShadowMap;
        }
    }
}
