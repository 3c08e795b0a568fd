using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An appearance made of one whole model, given by a model visual data asset (an alternate
	/// form, a figurine). Generating it loads the model under the object on the appearance's
	/// layer, with the asset's material and layer overrides; the model of the last generation is
	/// removed first.
	/// </summary>
	public class GenericAppearance : BaseAppearance
	{
		public CharacterModelVisualData ModelVisualData = null;

		private GameObject m_model = null;

		/// <summary>
		/// The loaded model, or null.
		/// </summary>
		public GameObject Model
		{
			get { return m_model; }
		}

		protected override void Generate()
		{
			base.Generate();
			DestroyAppearance();
			if (ModelVisualData == null)
			{
				return;
			}

			CharacterStats stats = GetComponent<CharacterStats>();
			Gender gender = stats != null ? stats.Gender : Gender.Neuter;
			string modelName = ModelVisualData.GetModel(gender);
			if (string.IsNullOrEmpty(modelName))
			{
				return;
			}
			m_model = ResourceManager.LoadAsset(modelName, AssetBundleHint.Characters, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;
			if (m_model == null)
			{
				return;
			}

			m_model.transform.parent = transform;
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
			m_model.transform.localScale = Vector3.one;
			int layer = GetDefaultLayer();
			foreach (Transform child in m_model.GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = layer;
			}
			ModelVisualData.SetOverrideMaterialsForMesh(m_model, false);
			ModelVisualData.SetOverrideLayers(m_model, gender, false);
		}

		public override void DestroyAppearance()
		{
			if (m_model != null)
			{
				ResourceManager.DestroyGameObject(m_model);
				m_model = null;
			}
		}
	}
}
