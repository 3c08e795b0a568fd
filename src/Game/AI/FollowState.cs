using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Follows the object the behaviour's params name, keeping within their radius; the path
	/// follows the object as it moves.
	/// </summary>
	public class FollowState : MoveState
	{
	}
}
