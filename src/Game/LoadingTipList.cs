using UnityEngine;

namespace Game
{
	/// <summary>
	/// A list of loading screen tips, as an asset.
	/// </summary>
	public class LoadingTipList : ScriptableObject
	{
		public int[] Tips;
	}
}
