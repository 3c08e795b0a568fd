// Stand-in for the GOG Galaxy platform layer: the game runs without the Galaxy client here, so no
// Galaxy instance is ever valid, no package is owned and its overlay cannot open pages (the request
// is only logged).

using UnityEngine;

public static class GOGManager
{
	public static bool IsGOGInstanceValid()
	{
		return false;
	}

	public static bool IsDlcInstalled(ulong productID)
	{
		return false;
	}

	public static void OpenWebUrl(string url)
	{
		Debug.Log("GOG Galaxy overlay not available: " + url);
	}
}
