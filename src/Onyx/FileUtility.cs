using System.IO;

namespace Onyx
{
	/// <summary>
	/// Path and folder helpers. Paths are joined with '/', which every platform accepts.
	/// </summary>
	public static class FileUtility
	{
		public static string CombinePath(string path1, string path2)
		{
			return Path.Combine(path1, path2).Replace('\\', '/');
		}

		/// <summary>
		/// Deletes the folder (with its contents when recursive); a missing folder is no error.
		/// </summary>
		public static void DeleteDirectory(string path, bool recursive)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, recursive);
			}
		}
	}
}
