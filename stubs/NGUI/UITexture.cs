// Stand-in for the NGUI UI toolkit: UITexture, a widget that shows a whole texture.

using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public override Material material { get { return mMat; } set { mMat = value; } }

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return (mMat != null) ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}

	/// <summary>
	/// Sizes the widget to its texture's pixels, then snaps it.
	/// </summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
