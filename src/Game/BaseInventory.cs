using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	public class BaseInventory : OnyxBehavior
	{
	}
}
