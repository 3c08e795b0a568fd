// Stand-in for TextMeshPro: TextMeshPro, the text component placed in the world or the UI.

namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
