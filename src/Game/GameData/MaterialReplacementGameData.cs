using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A material that replaces a character's own, and which of its maps it takes over.
	/// </summary>
	public class MaterialReplacementGameData : GameDataObject
	{
		public const string DataTypeID = "6b2e9d4f-1a3c-4e8b-b5f6-7c0d9e1a2b03";
		public const string BundleName = "global";

		private static MaterialReplacementGameData s_empty;

		public static MaterialReplacementGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MaterialReplacementGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public MaterialReplacementComponent MaterialReplacementComponent { get; private set; }

		public string Material { get { return MaterialReplacementComponent.Material; } }
		public bool ReplaceColor { get { return MaterialReplacementComponent.ReplaceColor; } }
		public bool ReplaceNormal { get { return MaterialReplacementComponent.ReplaceNormal; } }
		public bool ReplaceEmissive { get { return MaterialReplacementComponent.ReplaceEmissive; } }
		public bool ReplaceTint { get { return MaterialReplacementComponent.ReplaceTint; } }
		public bool OnlySkinnedRenderers { get { return MaterialReplacementComponent.OnlySkinnedRenderers; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			MaterialReplacementComponent = GetComponent(typeof(MaterialReplacementComponent)) as MaterialReplacementComponent;
			if (MaterialReplacementComponent == null)
			{
				MaterialReplacementComponent = Game.GameData.MaterialReplacementComponent.Empty;
			}
		}
	}
}
