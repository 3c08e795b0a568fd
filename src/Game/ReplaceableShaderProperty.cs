/*
 * Maps a small enum of replaceable shader properties to shader property names. It also tests
 * whether a material is tagged for one of them through its _ReplaceableID value.
 */
using UnityEngine;

namespace Game
{
	///////////////////////////////////////////////////////////////////////////////////////////////
    public static class ReplaceableShaderProperty
    {
		///////////////////////////////////////////////////////////////////////////////////////////
        public enum ShaderProperty
        {
            None,

            LayerMap,
        }

		///////////////////////////////////////////////////////////////////////////////////////////
		public static readonly string[] s_shaderPropertyNames = 
		{
			string.Empty,
			"_LayerMap",
		};

		///////////////////////////////////////////////////////////////////////////////////////////
        public static string GetShaderPropertyName(ShaderProperty property)
        {
            // Indexes the name array by the enum's integer value, so the entries must stay in enum
            // order: LayerMap (1) maps to "_LayerMap".
            return s_shaderPropertyNames[(int)property];
        }

		///////////////////////////////////////////////////////////////////////////////////////////
		public static bool IsShaderPropertyTagged(Material material, ShaderProperty property)
		{
			if (property == ShaderProperty.None)
			{
				return false;
			}
			
			if (material.HasProperty("_ReplaceableID"))
			{
				int floatID = material.GetInt("_ReplaceableID");
                // A material counts as tagged only when its _ReplaceableID equals the enum value,
                // for example 1 for LayerMap; None (0) is rejected earlier.
                return floatID == (int)property;
			}
			return false;
		}
    }
}
