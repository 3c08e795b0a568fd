// Stand-in for the Unity engine: the cache of downloaded asset bundles. Nothing is downloaded here, so it stays empty.
namespace UnityEngine
{
	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}
}
