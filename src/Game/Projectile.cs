using UnityEngine;
using Onyx;

namespace Game
{
	public class Projectile : OnyxBehavior
	{
	}
}
