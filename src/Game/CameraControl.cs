using UnityEngine;
using Onyx;

namespace Game
{
	public class CameraControl : SingletonBehavior<CameraControl>
	{
	}
}
