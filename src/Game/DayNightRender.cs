using UnityEngine;
using Onyx;

namespace Game
{
	public class DayNightRender : OnyxBehavior
	{
	}
}
