using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is thrown through the air along the push direction; it moves like a push
	/// and the fall and landing follow.
	/// </summary>
	public class LaunchedState : PushedBackState
	{
	}
}
