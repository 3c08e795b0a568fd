// Stand-in for the NGUI UI toolkit: NGUITools, the object helper AddChild and the
// stripping of NGUI colour codes from text.

using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab as a child of the parent, at the parent's origin.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Removes the colour codes [rrggbb] and [-] from the text.
	/// </summary>
	public static string StripColorSymbols(string text)
	{
		if (text != null)
		{
			for (int i = 0, imax = text.Length; i < imax; )
			{
				char c = text[i];

				if (c == '[')
				{
					if (i + 2 < imax && text[i + 1] == '-' && text[i + 2] == ']')
					{
						text = text.Remove(i, 3);
						imax = text.Length;
						continue;
					}
					if (i + 7 < imax && text[i + 7] == ']' && IsHex(text, i + 1, 6))
					{
						text = text.Remove(i, 8);
						imax = text.Length;
						continue;
					}
				}
				++i;
			}
		}
		return text;
	}

	static bool IsHex(string text, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
		{
			if (!System.Uri.IsHexDigit(text[i])) return false;
		}
		return true;
	}
}
