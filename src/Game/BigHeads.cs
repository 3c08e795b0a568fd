using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The big heads option: while it is on, characters' heads are drawn larger.
	/// </summary>
	public static class BigHeads
	{
		public const float HeadScale = 2f;

		public static bool Enabled
		{
			get { return GameState.Option != null && GameState.Option.GetOption(GameOption.BoolOption.BIG_HEADS); }
		}

		/// <summary>
		/// Scales the head bone of the character (found through its bone mapper).
		/// </summary>
		public static void Apply(GameObject character)
		{
			AnimationBoneMapper boneMapper = character != null ? character.GetComponentInChildren<AnimationBoneMapper>() : null;
			Transform head = boneMapper != null ? boneMapper.GetBone(EffectAttachType.Head) : null;
			if (head != null && head != boneMapper.transform)
			{
				head.localScale = Vector3.one * HeadScale;
			}
		}
	}
}
