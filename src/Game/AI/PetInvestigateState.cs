using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// A pet goes to look at something: it moves to the position its investigate params name.
	/// </summary>
	public class PetInvestigateState : MoveState
	{
	}
}
