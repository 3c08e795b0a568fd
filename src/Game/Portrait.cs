using System.IO;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A character's portrait: a small and a large picture, read from image files whose paths are
	/// relative to the streaming assets (absolute paths are used as they are). The large picture of
	/// a small one named "..._sm.png" is "..._lg.png".
	/// </summary>
	public class Portrait : OnyxBehavior
	{
		public enum Style
		{
			Small,
			Large,
			ConversationLarge
		}

		public string TextureSmallPath = string.Empty;
		public string TextureLargePath = string.Empty;

		[System.NonSerialized]
		private Texture2D m_textureSmall;
		[System.NonSerialized]
		private Texture2D m_textureLarge;

		/// <summary>
		/// Sets the small picture and the large one that goes with it; both are read again when
		/// next asked for.
		/// </summary>
		public void SetTextures(string smallPath)
		{
			TextureSmallPath = smallPath ?? string.Empty;
			TextureLargePath = TextureSmallPath.Replace("_sm.", "_lg.");
			m_textureSmall = null;
			m_textureLarge = null;
		}

		public void CopyTo(Portrait other)
		{
			other.TextureSmallPath = TextureSmallPath;
			other.TextureLargePath = TextureLargePath;
			other.m_textureSmall = m_textureSmall;
			other.m_textureLarge = m_textureLarge;
		}

		/// <summary>
		/// The picture for the style; the conversation box shows the large one. Null when the
		/// file is missing.
		/// </summary>
		public Texture2D GetTexture(Style style)
		{
			if (style == Style.Small)
			{
				if (m_textureSmall == null)
				{
					m_textureSmall = LoadTexture2DFromPath(TextureSmallPath);
				}
				return m_textureSmall;
			}
			if (m_textureLarge == null)
			{
				m_textureLarge = LoadTexture2DFromPath(TextureLargePath);
			}
			return m_textureLarge;
		}

		/// <summary>
		/// The picture of the character (a GameObject or one of its components), or null when it
		/// has no portrait.
		/// </summary>
		public static Texture2D GetTexture(object character, Style style)
		{
			Portrait portrait = ComponentUtils.GetComponent<Portrait>(character);
			return (portrait != null) ? portrait.GetTexture(style) : null;
		}

		public static Texture2D LoadTexture2DFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string fullPath = Path.IsPathRooted(path) ? path : FileUtility.CombinePath(Application.streamingAssetsPath, path);
			if (!File.Exists(fullPath))
			{
				return null;
			}
			Texture2D texture = new Texture2D(2, 2);
			if (!texture.LoadImage(File.ReadAllBytes(fullPath)))
			{
				return null;
			}
			texture.name = Path.GetFileNameWithoutExtension(fullPath);
			return texture;
		}

		/// <summary>
		/// The picture scaled to width by height.
		/// </summary>
		public static Texture2D LoadTexture2DFromPath(string path, int width, int height)
		{
			Texture2D texture = LoadTexture2DFromPath(path);
			if (texture == null || (texture.width == width && texture.height == height))
			{
				return texture;
			}
			return GameUtilities.ResizeTexture(texture, width, height);
		}
	}
}
