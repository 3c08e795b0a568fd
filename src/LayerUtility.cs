/*
 * Maps the project's layer names to layer indices and bit masks once, so callers can read them as
 * static properties. The static constructor resolves each layer through FindLayerValue into
 * CachedLayerValues, indexed by the private LayerName enum, and the index properties read from
 * that array. FindLayerValue memoizes LayerMask.NameToLayer results in a dictionary, logging an
 * error and substituting layer 0 for a name that is not defined. The SetLayerRecursive helpers
 * walk a GameObject's transform hierarchy depth-first and assign a layer.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LayerUtility
{
	// These should match the project layers (and their indices) 1-to-1
	public const string DefaultLayerName = "Default";
    public const string IgnoreRaycastLayerName = "Ignore Raycast";
    public const string TransparentFX = "TransparentFX";
	public const string BackgroundLayerName = "Background";
	public const string WalkableLayerName = "Walkable";
	public const string WallLayerName = "Wall";
	public const string CollidableLayerName = "Collidable";
	public const string DynamicsLayerName = "Dynamics";
	public const string DynamicsNoShadowLayerName = "Dynamics No Shadow";
	public const string PostLayerName = "Post";
	public const string DoorsLayerName = "Doors";
	public const string AnchorPointsLayerName = "AnchorPoints";
	public const string CharacterLayerName = "Character";
	public const string InGameUILayerName = "InGameUI";
	public const string PaperdollLayerName = "Paperdoll";
	public const string PaperdollTransparentFXLayerName = "PaperdollTransparentFX";
	public const string PaperdollPostLayerName = "PaperdollPost";
	public const string NGUILayerName = "NGUI";
	public const string FlyingLayerName = "Fly";
    public const string ForegroundLayerName = "Foreground";
    public const string BackgroundParallaxLayerName = "BackgroundParallax";
    public const string TransparentFXLayerName = "TransparentFX";

    private enum LayerName
    {
		Default,
		BackgroundLayer,
		Walkable,
		Collidable,
		Dynamics,
		DynamicsNoShadow,
		Post,
		Doors,
		AnchorPoints,
		CharacterLayer,
		InGameUI,
		Paperdoll,
		PaperdollTransparentFX,
		PaperdollPost,
		NGUI,
		Flying,
		Foreground,
        BackgroundParallax,
        TransparentFX,
		Count
    }
	
	#region CachedLayers

	/// <summary>
	/// One entry per LayerName value before Count; filled only in the static constructor, so a
	/// LayerName member added without an assignment there reads layer 0.
	/// </summary>
	private static int[] CachedLayerValues;

	public static int DefaultLayerIndex { get { return CachedLayerValues[(int)LayerName.Default]; } }
    public static int TransparentFXLayerIndex { get { return CachedLayerValues[(int)LayerName.TransparentFX]; } }
    public static int InGameUILayerIndex { get { return CachedLayerValues[(int)LayerName.InGameUI]; } }
    public static int ForegroundLayerIndex { get { return CachedLayerValues[(int)LayerName.Foreground]; } }

    public static int DynamicsLayerIndex { get { return CachedLayerValues[(int)LayerName.Dynamics]; } }
	public static int PostLayerIndex { get { return CachedLayerValues[(int)LayerName.Post]; } }
	public static int DynamicsNoShadowLayerIndex { get { return CachedLayerValues[(int)LayerName.DynamicsNoShadow]; } }
	public static int BackgroundLayerIndex { get { return CachedLayerValues[(int)LayerName.BackgroundLayer]; } }
    public static int BackgroundParallaxLayerIndex { get { return CachedLayerValues[(int)LayerName.BackgroundParallax]; } }

    public static int PaperdollLayerIndex { get { return CachedLayerValues[(int)LayerName.Paperdoll]; } }
	public static int PaperdollPostLayerIndex { get { return CachedLayerValues[(int)LayerName.PaperdollPost]; } }
	public static int PaperdollTransparentFXLayerIndex { get { return CachedLayerValues[(int)LayerName.PaperdollTransparentFX]; } }
	public static int NGUILayerIndex { get { return CachedLayerValues[(int)LayerName.NGUI]; } }

	/// <summary>
	/// Masks shift 1 by the layer index, so layer 8 gives 256; a missing layer resolves to 0 and
	/// yields mask 1.
	/// </summary>
	public static int WalkableLayersMask { get { return (1 << CachedLayerValues[(int)LayerName.Walkable]); } }
	public static int FlyingLayerMask { get { return (1 << CachedLayerValues[(int)LayerName.Flying]); } }
    /// <summary>
    /// A bitwise OR of both masks, so one query accepts either layer.
    /// </summary>
    public static int WalkOrFlyLayerMask { get { return WalkableLayersMask | FlyingLayerMask; } }

    #endregion

    // Layer constants should match the order of the project serialized settings layers
	// so that we have indicies to those layers

    private static Dictionary<string, int> m_layerValues = new Dictionary<string, int>();

    /// <summary>
    /// C# runs the static field initializers, including the m_layerValues dictionary, before this
    /// body, so FindLayerValue can cache into it here.
    /// </summary>
    static LayerUtility()
    {
        // Sized by the enum's Count member, so the array length follows the number of LayerName
        // values.
        CachedLayerValues = new int[(int)LayerName.Count];

        CachedLayerValues[(int)LayerName.Default]        	= FindLayerValue(DefaultLayerName);
        CachedLayerValues[(int)LayerName.BackgroundLayer] 	= FindLayerValue(BackgroundLayerName);
        CachedLayerValues[(int)LayerName.Walkable]        	= FindLayerValue(WalkableLayerName);
        CachedLayerValues[(int)LayerName.Collidable]        = FindLayerValue(CollidableLayerName);
        CachedLayerValues[(int)LayerName.Dynamics]        	= FindLayerValue(DynamicsLayerName);
        CachedLayerValues[(int)LayerName.DynamicsNoShadow]  = FindLayerValue(DynamicsNoShadowLayerName);
        CachedLayerValues[(int)LayerName.Post]        		= FindLayerValue(PostLayerName);
        CachedLayerValues[(int)LayerName.Doors]        		= FindLayerValue(DoorsLayerName);
        CachedLayerValues[(int)LayerName.AnchorPoints]   	= FindLayerValue(AnchorPointsLayerName);
        CachedLayerValues[(int)LayerName.CharacterLayer]	= FindLayerValue(CharacterLayerName);
        CachedLayerValues[(int)LayerName.InGameUI]       	= FindLayerValue(InGameUILayerName);
        CachedLayerValues[(int)LayerName.Paperdoll]     	= FindLayerValue(PaperdollLayerName);
		CachedLayerValues[(int)LayerName.PaperdollPost] 	= FindLayerValue(PaperdollPostLayerName);
		CachedLayerValues[(int)LayerName.PaperdollTransparentFX] 	= FindLayerValue(PaperdollTransparentFXLayerName);
		CachedLayerValues[(int)LayerName.NGUI]  			= FindLayerValue(NGUILayerName);
		CachedLayerValues[(int)LayerName.Flying]       		= FindLayerValue(FlyingLayerName);
		CachedLayerValues[(int)LayerName.Foreground]  		= FindLayerValue(ForegroundLayerName);
        CachedLayerValues[(int)LayerName.BackgroundParallax]= FindLayerValue(BackgroundParallaxLayerName);
        CachedLayerValues[(int)LayerName.TransparentFX]= FindLayerValue(TransparentFXLayerName);
    }
 
	/// <summary>
	/// Public callers may pass any layer name; results go into the same cache the static
	/// constructor fills.
	/// </summary>
	public static int FindLayerValue(string layerName)
	{
		int layerValue;
		if (!m_layerValues.TryGetValue(layerName, out layerValue))
		{
			// Each name is looked up at most once; a lookup returning -1 is stored as 0, so the
			// error is logged only once per missing name.
			layerValue = LayerMask.NameToLayer(layerName);
			if (layerValue == -1)
			{
				Debug.LogError("Cannot find layer: '" + layerName + "'. Please add missing layer and reimport!");
				layerValue = 0;
			}
			m_layerValues[layerName] = layerValue;
		}
        return layerValue;
	}
	
    public static int FindLayerMask(string layerName)
    {
        // Same shift as the cached mask properties, through the same memoized lookup.
        return (1 << FindLayerValue(layerName));
    }

    public static void SetLayerRecursive(GameObject obj, int layer)
    {
        // Recurses through every child depth-first, one call-stack frame per level of the
        // hierarchy.
        obj.layer = layer;

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetLayerRecursive(obj.transform.GetChild(i).gameObject, layer);
        }
    }

    public static void SetLayerRecursiveIfDefault(GameObject obj, int layer)
    {
        // Layer 0 is Unity's Default layer, so only a root still on it is reassigned here.
        if(obj.layer == 0)
        {
            obj.layer = layer;
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetLayerRecursive(obj.transform.GetChild(i).gameObject, layer);
        }
    }

    public static void SetLayerRecursiveExceptLayer(GameObject obj, int layer, int currentLayerCheck)
    {
        // Objects already on currentLayerCheck keep their layer, and the same check is applied to
        // every descendant.
        if(obj.layer != currentLayerCheck)
        {
            obj.layer = layer;
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            SetLayerRecursiveExceptLayer(obj.transform.GetChild(i).gameObject, layer, currentLayerCheck);
        }
    }
}
