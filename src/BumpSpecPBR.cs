/*
 * Configures a material's render queue, RenderType tag, blend factors, depth write, color mask,
 * alpha reference and shader keywords from enum settings stored on the material itself.
 * SetupBlendMode applies one of four modes and enables exactly one matching keyword, SetupTag maps
 * the _Tag property onto _TagRef, and SetupDoubleSided turns _DoubleSided into a cull mode and
 * keyword. Each method reads and writes only the material it is given.
 */
using UnityEngine;

public class BumpSpecPBR
{
	public enum BlendMode
	{
		Opaque,
		Cutout,
		Transparent,
		Fade
	}

	public enum RenderIndex
	{
		ShaderDefault,
		StreamGeo
	}

	/// <summary>
	/// Cast to int when written to _ZWrite, so Off is 0 and On is 1.
	/// </summary>
	public enum ZWrite
	{
		Off,
		On
	}

	public enum Tag
	{
		Dynamics,
		Slog,
		StreamTile
	}

	/// <summary>
	/// Reapplies the mode already stored in _BlendMode; since the stored and requested modes then
	/// match, Fade from here never gets the Cutout adjustments.
	/// </summary>
	public static void SetupBlendMode(Material mat)
	{
		var blendMode = (BlendMode)mat.GetFloat("_BlendMode");
		SetupBlendMode(mat, blendMode);
	}

	public static void SetupBlendMode(Material mat, BlendMode blendMode)
	{
		// Read before anything is written; this method never updates _BlendMode, so the stored
		// value acts as the previous mode for the Fade case.
		var prevBlendMode = (BlendMode)mat.GetFloat("_BlendMode");
		switch (blendMode)
		{
		case BlendMode.Opaque:
			mat.SetOverrideTag("RenderType", "Opaque");
			// A queue of -1 lets the shader's own queue decide.
			mat.renderQueue = -1;
			mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
			mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
			mat.SetInt("_ZWrite", (int)ZWrite.On);
			mat.SetInt("_ColorMask", (int)UnityEngine.Rendering.ColorWriteMask.All);
			mat.EnableKeyword("_BLENDMODE_OPAQUE");
			mat.DisableKeyword("_BLENDMODE_CUTOUT");
			mat.DisableKeyword("_BLENDMODE_TRANSPARENT");
			mat.DisableKeyword("_BLENDMODE_FADE");
			break;
		case BlendMode.Cutout:
			mat.SetOverrideTag("RenderType", "TransparentCutout");
			mat.renderQueue = -1;
			mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
			mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
			mat.SetInt("_ZWrite", (int)ZWrite.On);
			mat.SetInt("_ColorMask", (int)UnityEngine.Rendering.ColorWriteMask.All);
			mat.SetFloat("_AlphaRef", 0.5f);
			mat.DisableKeyword("_BLENDMODE_OPAQUE");
			mat.EnableKeyword("_BLENDMODE_CUTOUT");
			mat.DisableKeyword("_BLENDMODE_TRANSPARENT");
			mat.DisableKeyword("_BLENDMODE_FADE");
			break;
		case BlendMode.Transparent:
			mat.SetOverrideTag("RenderType", "Transparent");
			mat.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
			mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
			// One with OneMinusSrcAlpha expects color already multiplied by alpha, unlike Fade,
			// which uses SrcAlpha.
			mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			mat.SetInt("_ZWrite", (int)ZWrite.Off);
			// All (15) with Alpha (1) cleared gives 14, so only RGB is written and destination
			// alpha is kept.
			mat.SetInt("_ColorMask", (int)UnityEngine.Rendering.ColorWriteMask.All & ~(int)UnityEngine.Rendering.ColorWriteMask.Alpha);
			mat.SetFloat("_AlphaRef", 1.0f / 255.0f);
			mat.DisableKeyword("_BLENDMODE_OPAQUE");
			mat.DisableKeyword("_BLENDMODE_CUTOUT");
			mat.EnableKeyword("_BLENDMODE_TRANSPARENT");
			mat.DisableKeyword("_BLENDMODE_FADE");
			break;
		case BlendMode.Fade:
			mat.SetOverrideTag("RenderType", "Fade");
			// Switching from Cutout adds 100, so 3000 becomes 3100, and keeps the 0.5 alpha
			// reference; from any other mode it stays 3000 with 1/255.
			mat.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent + 
				(prevBlendMode == BlendMode.Cutout ? 100 : 0);
			mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			mat.SetInt("_ColorMask", (int)UnityEngine.Rendering.ColorWriteMask.All & ~(int)UnityEngine.Rendering.ColorWriteMask.Alpha);
			mat.SetInt("_ZWrite", (int)ZWrite.Off);
			mat.SetFloat("_AlphaRef", prevBlendMode == BlendMode.Cutout ? 0.5f : 1.0f/255.0f);
			mat.DisableKeyword("_BLENDMODE_OPAQUE");
			mat.DisableKeyword("_BLENDMODE_CUTOUT");
			mat.DisableKeyword("_BLENDMODE_TRANSPARENT");
			mat.EnableKeyword("_BLENDMODE_FADE");
			break;
		}
	}

	public static void SetupTag(Material mat)
	{
		// A _Tag value outside the three cases leaves _TagRef as it was.
		var tag = (Tag)mat.GetInt("_Tag");
		switch (tag)
		{
		case Tag.Dynamics:
			mat.SetInt("_TagRef", (int)RenderMask.Dynamics);
			break;
		case Tag.Slog:
			mat.SetInt("_TagRef", (int)RenderMask.Slog);
			break;
		case Tag.StreamTile:
			mat.SetInt("_TagRef", (int)RenderMask.StreamTile);
			break;
		}
	}

	public static void SetupDoubleSided(Material mat)
	{
		// Any nonzero value counts as double sided.
		var doubleSided = mat.GetFloat("_DoubleSided") != 0;
		if (doubleSided)
		{
			mat.SetInt("_Cull",(int)UnityEngine.Rendering.CullMode.Off);
			mat.EnableKeyword("_DOUBLESIDED");
		}
		else
		{
			mat.SetInt("_Cull",(int)UnityEngine.Rendering.CullMode.Back);
			mat.DisableKeyword("_DOUBLESIDED");
		}
	}
}
