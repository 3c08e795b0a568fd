using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An asset that describes a model a character can be shown as (an alternate form or an
	/// appearance override): the model to load for each gender, a scale to apply, the base
	/// character's meshes the model hides, materials that replace those of named meshes, and the
	/// layer the model is drawn on.
	/// </summary>
	public class CharacterModelVisualData : ScriptableObject
	{
		[System.Serializable]
		public class MaterialOverride
		{
			public string MeshName = string.Empty;
			public Material Material = null;
		}

		public string MaleModel = string.Empty;
		public string FemaleModel = string.Empty;
		public string GenderNeutralModel = string.Empty;

		/// <summary>
		/// Multiplies the character's scale while the model is shown; 0 leaves the scale alone.
		/// </summary>
		public float OverrideScale = 0f;

		/// <summary>
		/// Names of the base character's meshes that the model covers.
		/// </summary>
		public string[] HiddenMeshes = new string[0];

		public MaterialOverride[] MaterialOverrides = new MaterialOverride[0];

		/// <summary>
		/// The layer the model is drawn on; -1 keeps the layer it was given. A paperdoll keeps its
		/// own layer.
		/// </summary>
		public int OverrideLayer = -1;

		/// <summary>
		/// The picture character creation shows for this model.
		/// </summary>
		public Texture2D CharacterCreationThumbnail = null;

		/// <summary>
		/// The model for the gender; the gender-neutral model when there is none for it.
		/// </summary>
		public string GetModel(Gender gender)
		{
			string model = null;
			if (gender == Gender.Male)
			{
				model = MaleModel;
			}
			else if (gender == Gender.Female)
			{
				model = FemaleModel;
			}
			return string.IsNullOrEmpty(model) ? GetGenderNeutralModel() : model;
		}

		public string GetGenderNeutralModel()
		{
			if (!string.IsNullOrEmpty(GenderNeutralModel))
			{
				return GenderNeutralModel;
			}
			return !string.IsNullOrEmpty(MaleModel) ? MaleModel : FemaleModel;
		}

		/// <summary>
		/// Hides the base character's meshes that the model covers; the model's own meshes, under
		/// modelParent, stay visible.
		/// </summary>
		public void HideMeshes(GameObject target, GameObject modelParent, Gender gender, bool isPaperDoll)
		{
			if (target == null || HiddenMeshes == null || HiddenMeshes.Length == 0)
			{
				return;
			}
			HashSet<string> hidden = new HashSet<string>(HiddenMeshes);
			foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
			{
				if (modelParent != null && renderer.transform.IsChildOf(modelParent.transform))
				{
					continue;
				}
				if (hidden.Contains(GameUtilities.RemoveClone(renderer.gameObject.name)))
				{
					renderer.enabled = false;
				}
			}
		}

		/// <summary>
		/// Gives the model's named meshes their override materials.
		/// </summary>
		public void SetOverrideMaterialsForMesh(GameObject model, bool isPaperDoll)
		{
			if (model == null || MaterialOverrides == null || MaterialOverrides.Length == 0)
			{
				return;
			}
			foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>(true))
			{
				string meshName = GameUtilities.RemoveClone(renderer.gameObject.name);
				for (int i = 0; i < MaterialOverrides.Length; ++i)
				{
					if (MaterialOverrides[i] != null && MaterialOverrides[i].Material != null && MaterialOverrides[i].MeshName == meshName)
					{
						renderer.sharedMaterial = MaterialOverrides[i].Material;
					}
				}
			}
		}

		/// <summary>
		/// Puts the model on its override layer.
		/// </summary>
		public void SetOverrideLayers(GameObject model, Gender gender, bool isPaperDoll)
		{
			if (model == null || OverrideLayer < 0 || isPaperDoll)
			{
				return;
			}
			foreach (Transform child in model.GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = OverrideLayer;
			}
		}
	}
}
