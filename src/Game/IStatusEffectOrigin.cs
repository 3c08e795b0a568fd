using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Whatever a status effect comes from: an ability, an item, an attack or another effect.
	/// Origins form a chain through GetOrigin.
	/// </summary>
	public interface IStatusEffectOrigin : IUniqueID, IDisplayName
	{
		/// <summary>
		/// The origin this one came from, or null at the top of the chain.
		/// </summary>
		IStatusEffectOrigin GetOrigin();

		GameObject GetStatusEffectOriginGameObjectOwner();

		/// <summary>
		/// A duration above zero replaces the effect's own.
		/// </summary>
		float GetStatusEffectDurationOverride();

		void OnEffectClear( StatusEffectInstance statusEffect );

		bool HasAdditionalStatusEffectKeyword( KeywordGameData keyword );

		IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords();

		FormattableTarget GetSelfTarget();

		SpriteKey GetSpriteIcon();
	}
}
