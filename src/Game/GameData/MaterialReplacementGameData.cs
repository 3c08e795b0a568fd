using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A material that replaces a character's own, and which of its maps it takes over.
	/// </summary>
	public class MaterialReplacementGameData : GameDataObject
	{
		public const string DataTypeID = "6b2e9d4f-1a3c-4e8b-b5f6-7c0d9e1a2b03";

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
		/// The materials each renderer had before a replacement, so that Restore can put them back.
		/// </summary>
		private static Dictionary<Renderer, UnityEngine.Material[]> s_originalMaterials = new Dictionary<Renderer, UnityEngine.Material[]>();

		/// <summary>
		/// Gives the target's renderers (only the skinned ones if so set) the replacing material. Each
		/// copy takes over the maps of the material it replaces that this record names.
		/// </summary>
		public void Replace(GameObject target)
		{
			if (target == null || string.IsNullOrEmpty(Material))
			{
				return;
			}
			UnityEngine.Material replacement = ResourceManager.LoadAsset(Material, AssetBundleHint.Materials, false) as UnityEngine.Material;
			if (replacement == null)
			{
				return;
			}
			Renderer[] renderers = OnlySkinnedRenderers ? target.GetComponentsInChildren<SkinnedMeshRenderer>() : target.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				if (s_originalMaterials.ContainsKey(renderer))
				{
					continue;
				}
				UnityEngine.Material[] originals = renderer.sharedMaterials;
				s_originalMaterials.Add(renderer, originals);
				UnityEngine.Material[] replaced = new UnityEngine.Material[originals.Length];
				for (int i = 0; i < originals.Length; i++)
				{
					replaced[i] = new UnityEngine.Material(replacement);
					if (originals[i] != null)
					{
						TakeOverMap(originals[i], replaced[i], "_MainTex", ReplaceColor);
						TakeOverMap(originals[i], replaced[i], "_BumpMap", ReplaceNormal);
						TakeOverMap(originals[i], replaced[i], "_EmissiveMap", ReplaceEmissive);
						TakeOverMap(originals[i], replaced[i], "_TintMap", ReplaceTint);
					}
				}
				renderer.sharedMaterials = replaced;
			}
		}

		/// <summary>
		/// Puts back the materials that Replace took from the target's renderers.
		/// </summary>
		public void Restore(GameObject target)
		{
			if (target == null)
			{
				return;
			}
			foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
			{
				UnityEngine.Material[] originals;
				if (s_originalMaterials.TryGetValue(renderer, out originals))
				{
					renderer.sharedMaterials = originals;
					s_originalMaterials.Remove(renderer);
				}
			}
		}

		private static void TakeOverMap(UnityEngine.Material from, UnityEngine.Material to, string map, bool takeOver)
		{
			if (takeOver && from.HasProperty(map))
			{
				to.SetTexture(map, from.GetTexture(map));
			}
		}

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
