using UnityEngine;
using Onyx;

namespace Game
{
	public class GameAudioManager : SingletonBehavior<GameAudioManager>
	{
	}
}
