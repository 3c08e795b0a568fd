using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One model piece of a character's look (head, hair, facial hair, body ...): the visual data
	/// to load, which body part it is, and whether the model name is used as it is.
	/// </summary>
	[Serializable]
	public class AppearancePiece
	{
		/// <summary>
		/// The folder under which the character models sit, by gender and race.
		/// </summary>
		public const string CHARACTER_PATH = "Assets/Art/Character/";

		public AppearancePieceType bodyPiece;

		public CharacterModelVisualData modelVisualData;

		/// <summary>
		/// A model that replaces the usual one for this piece (e.g. for a special creature).
		/// </summary>
		public CharacterModelVisualData specialOverride;

		/// <summary>
		/// If set, the model name is used exactly, without the gender and race variations.
		/// </summary>
		public bool UseExactModelName;

		public AppearancePiece()
		{
		}

		/// <summary>
		/// The piece an item puts on its wearer, its model loaded from the item's data.
		/// </summary>
		public AppearancePiece(GameData.AppearancePiece data, AppearancePieceType pieceType)
		{
			bodyPiece = pieceType;
			modelVisualData = string.IsNullOrEmpty(data.ModelVisualDataPath) ? null : ResourceManager.LoadAsset(data.ModelVisualDataPath, AssetBundleHint.Items, false) as CharacterModelVisualData;
		}
	}
}
