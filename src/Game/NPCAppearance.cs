using UnityEngine;
using Onyx;

namespace Game
{
	public class NPCAppearance : OnyxBehavior
	{
	}
}
