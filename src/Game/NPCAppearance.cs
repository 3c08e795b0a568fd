using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A character's appearance: its body type and gender, its colours (skin, hair, and the major
	/// and minor clothing colours), and the head, hair and facial hair pieces. Generating it loads
	/// the pieces' models under the character and tints every renderer with the colours; the
	/// models of the last generation are removed first. The animator's avatar and controller of
	/// the base model are kept so an alternate form can give them back.
	/// </summary>
	public class NPCAppearance : BaseAppearance
	{
		public Gender gender = Gender.Male;
		public Race RacialBodyType;

		public Color skinColor = Color.white;
		public Color skinColor2 = Color.white;
		public Color hairColor = Color.white;
		public Color hairColor2 = Color.white;
		public Color primaryColor = Color.white;
		public Color secondaryColor = Color.white;

		public bool hasHead = true;
		public bool hasHair = true;
		public bool hasFacialHair = false;

		public AppearancePiece headAppearance = new AppearancePiece();
		public AppearancePiece hairAppearance = new AppearancePiece();
		public AppearancePiece facialHairAppearance = new AppearancePiece();

		public string skinOverride = string.Empty;
		public string nudeModelOverride = string.Empty;

		/// <summary>
		/// The base model's animator avatar and controller.
		/// </summary>
		public Avatar avatar = null;
		public RuntimeAnimatorController controller = null;

		/// <summary>
		/// Raised when an equipment slot is shown or hidden on the character.
		/// </summary>
		public OnyxEvent<EquipmentSlot> OnSlotVisibilityChanged = new OnyxEvent<EquipmentSlot>();

		private List<GameObject> m_generatedModels = new List<GameObject>();

		public override void CacheComponents()
		{
			base.CacheComponents();
			Animator animator = GetComponent<Animator>();
			if (animator != null)
			{
				if (avatar == null)
				{
					avatar = animator.avatar;
				}
				if (controller == null)
				{
					controller = animator.runtimeAnimatorController;
				}
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if (!m_hasAppearanceGenerated)
			{
				ForceRegenerate();
			}
		}

		public Color GetColor(CharacterColorType colorType)
		{
			switch (colorType)
			{
				case CharacterColorType.Major:
					return primaryColor;
				case CharacterColorType.Minor:
					return secondaryColor;
				case CharacterColorType.Skin:
					return skinColor;
				case CharacterColorType.Skin2:
					return skinColor2;
				case CharacterColorType.Hair:
					return hairColor;
				case CharacterColorType.Hair2:
					return hairColor2;
				default:
					return Color.white;
			}
		}

		public void SetColor(CharacterColorType colorType, Color color)
		{
			switch (colorType)
			{
				case CharacterColorType.Major:
					primaryColor = color;
					break;
				case CharacterColorType.Minor:
					secondaryColor = color;
					break;
				case CharacterColorType.Skin:
					skinColor = color;
					break;
				case CharacterColorType.Skin2:
					skinColor2 = color;
					break;
				case CharacterColorType.Hair:
					hairColor = color;
					break;
				case CharacterColorType.Hair2:
					hairColor2 = color;
					break;
			}
		}

		/// <summary>
		/// Tells the listeners that the equipment slot was shown or hidden.
		/// </summary>
		public void NotifySlotVisibilityChanged(EquipmentSlot slot)
		{
			OnSlotVisibilityChanged.Trigger(slot);
		}

		protected override void Generate()
		{
			IEnumerator routine = GenerateRoutine();
			while (routine.MoveNext())
			{
			}
		}

		/// <summary>
		/// Generates the appearance a step at a time: the old models go, each shown piece's model
		/// is loaded under the character, then the colours are applied.
		/// </summary>
		public IEnumerator GenerateRoutine()
		{
			base.Generate();
			DestroyAppearance();
			yield return null;

			if (hasHead)
			{
				LoadPiece(headAppearance);
			}
			if (hasHair)
			{
				LoadPiece(hairAppearance);
			}
			if (hasFacialHair)
			{
				LoadPiece(facialHairAppearance);
			}
			yield return null;

			RefreshScale();
			IEnumerator tints = ApplyTints();
			while (tints.MoveNext())
			{
				yield return tints.Current;
			}
		}

		/// <summary>
		/// Sets the appearance colours on every material of the character's renderers.
		/// </summary>
		public IEnumerator ApplyTints()
		{
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				if (renderer == null)
				{
					continue;
				}
				foreach (Material material in renderer.materials)
				{
					if (material == null)
					{
						continue;
					}
					material.SetColor("_SkinColor", skinColor);
					material.SetColor("_SkinColor2", skinColor2);
					material.SetColor("_HairColor", hairColor);
					material.SetColor("_HairColor2", hairColor2);
					material.SetColor("_PrimaryColor", primaryColor);
					material.SetColor("_SecondaryColor", secondaryColor);
				}
			}
			yield return null;
		}

		public void GetSkinnedMeshRenderers(List<SkinnedMeshRenderer> renderers)
		{
			renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>(true));
		}

		public override void DestroyAppearance()
		{
			for (int i = 0; i < m_generatedModels.Count; ++i)
			{
				if (m_generatedModels[i] != null)
				{
					ResourceManager.DestroyGameObject(m_generatedModels[i]);
				}
			}
			m_generatedModels.Clear();
		}

		private void LoadPiece(AppearancePiece piece)
		{
			if (piece == null || piece.modelVisualData == null)
			{
				return;
			}
			string modelName = piece.modelVisualData.GetModel(gender);
			if (string.IsNullOrEmpty(modelName))
			{
				return;
			}
			GameObject model = ResourceManager.LoadAsset(modelName, AssetBundleHint.Characters, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;
			if (model == null)
			{
				return;
			}
			model.transform.parent = transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.layer = GetDefaultLayer();
			piece.modelVisualData.SetOverrideMaterialsForMesh(model, false);
			m_generatedModels.Add(model);
		}
	}
}
