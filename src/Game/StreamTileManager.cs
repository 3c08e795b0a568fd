using UnityEngine;
using Onyx;

namespace Game
{
	public class StreamTileManager : OnyxBehavior
	{
	}
}
