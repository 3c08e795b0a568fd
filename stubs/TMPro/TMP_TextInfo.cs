// Stand-in for TextMeshPro: TMP_TextInfo, what the last layout of a text found.

namespace TMPro
{
	public class TMP_TextInfo
	{
		/// <summary>
		/// Characters shown, rich-text tags left out.
		/// </summary>
		public int characterCount;
	}
}
