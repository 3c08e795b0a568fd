using System.Globalization;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Builds the rich-text tags the game's labels understand: colors (&lt;color=#RRGGBB&gt;,
	/// closed by &lt;/color&gt;), links (&lt;link="protocol://id"&gt;text&lt;/link&gt;, which the UI
	/// turns into tooltips and hyperlinks by protocol), inline sprites and indents.
	/// </summary>
	public static class TextTagging
	{
		public enum LinkProtocol
		{
			GameData,
			Instance,
			OnyxObject,
			NeutralValue,
			PositiveValue,
			NegativeValue,
			StringTooltip,
			DebugGameData
		}

		public static string CreateLinkText(LinkProtocol protocol, string id, string text)
		{
			return "<link=\"" + protocol.ToString().ToLowerInvariant() + "://" + id + "\">" + text + "</link>";
		}

		public static string CreateColorTag(string hexColor)
		{
			return "<color=#" + hexColor + ">";
		}

		public static string CreateColorTag(Color color)
		{
			return CreateColorTag(ToHex(color));
		}

		public static string ColorizeText(string text, Color color)
		{
			return CreateColorTag(color) + text + "</color>";
		}

		public static string CreateSpriteTag(string spriteName)
		{
			return "<sprite name=\"" + spriteName + "\">";
		}

		public static string CreateSpriteTag(string spriteName, Color color)
		{
			return "<sprite name=\"" + spriteName + "\" color=#" + ToHex(color) + ">";
		}

		/// <summary>
		/// A sprite drawn in the color of the text around it.
		/// </summary>
		public static string CreateTintedSpriteTag(string spriteName)
		{
			return "<sprite name=\"" + spriteName + "\" tint=1>";
		}

		public static string CreateTintedSpriteTag(SpriteKey spriteKey)
		{
			return CreateTintedSpriteTag(spriteKey.SpriteName);
		}

		public static string CreateEmsIndentTag(float ems)
		{
			return "<indent=" + ems.ToString(CultureInfo.InvariantCulture) + "em>";
		}

		public static string CreatePercentageIndentTag(float percentage)
		{
			return "<indent=" + percentage.ToString(CultureInfo.InvariantCulture) + "%>";
		}

		private static string ToHex(Color color)
		{
			Color32 color32 = color;
			return color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
		}
	}
}
