using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// A state that only runs the scripts of its node (the behaviour runs them on enter, update
	/// and exit); it finishes after its first update.
	/// </summary>
	public class ScriptState : AIState
	{
		public override void Update()
		{
			base.Update();
			m_isStateFinished = true;
		}
	}
}
