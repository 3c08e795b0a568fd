using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Whatever status effects can be put on.
	/// </summary>
	public interface IStatusEffectTarget : IUniqueID
	{
		StatusEffectManager StatusEffectManager { get; }

		GameObject GetStatusEffectTargetGameObject();

		bool IsImmune( StatusEffectGameData statusEffectData );
	}
}
