// Stand-in for the NGUI UI toolkit: UIAtlas, the holder of a sprite sheet's material.

using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;

	public Material spriteMaterial { get { return material; } set { material = value; } }

	public Texture texture { get { return (material != null) ? material.mainTexture : null; } }
}
