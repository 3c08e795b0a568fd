using System;
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The status effects that camping in the wild gives, set up in the scene.
	/// </summary>
	[Serializable]
	public class CampEffectList
	{
		public List<StatusEffectGameData> Effects = new List<StatusEffectGameData>();
	}
}
