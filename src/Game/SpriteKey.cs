namespace Game
{
	/// <summary>
	/// Names one sprite of one atlas, so an icon can be handed around before it is shown.
	/// </summary>
	public struct SpriteKey
	{
		public static readonly SpriteKey Empty = new SpriteKey(null, null);

		public UIAtlas Atlas;
		public string SpriteName;

		public SpriteKey(UIAtlas atlas, string spriteName)
		{
			Atlas = atlas;
			SpriteName = spriteName;
		}

		/// <summary>
		/// True when the key names a sprite of an atlas.
		/// </summary>
		public bool IsValid
		{
			get { return Atlas != null && !string.IsNullOrEmpty(SpriteName); }
		}

		/// <summary>
		/// Shows this sprite on the given widget.
		/// </summary>
		public void CopyDataToSprite(UISprite sprite)
		{
			sprite.atlas = Atlas;
			sprite.spriteName = SpriteName;
		}
	}
}
