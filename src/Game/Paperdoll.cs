using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The inventory's paperdoll: one paperdoll character at a time is shown, drawn by the
	/// paperdoll camera (which sees only the paperdoll layer) into the render image the inventory
	/// window displays. It can be turned, zoomed, put in its combat stance, or shown in an
	/// alternate appearance (a spiritshift form, an animal companion, an override model).
	/// </summary>
	public class Paperdoll : SingletonBehavior<Paperdoll>
	{
		public static Camera s_Camera = null;

		private static PaperdollCharacter s_activePaperdollCharacter = null;
		private static CharacterModelVisualData s_appearanceOverride = null;
		private static RenderTexture s_renderImage = null;
		private static Rect s_renderSize = new Rect(0f, 0f, 512f, 512f);

		/// <summary>
		/// The camera's distance from the character and its orthographic size, normal and zoomed.
		/// </summary>
		public float CameraDistance = 5f;
		public float CameraHeight = 1f;
		public float OrthographicSize = 1.1f;
		public float ZoomedOrthographicSize = 0.5f;

		private bool m_zoomIn = false;

		public static PaperdollCharacter ActivePaperdollCharacter
		{
			get { return s_activePaperdollCharacter; }
		}

		public static RenderTexture RenderImage
		{
			get { return s_renderImage; }
		}

		/// <summary>
		/// A model shown instead of the active character's own; null shows its own.
		/// </summary>
		public static CharacterModelVisualData AppearanceOverride
		{
			get { return s_appearanceOverride; }
			set
			{
				s_appearanceOverride = value;
				if (s_activePaperdollCharacter != null)
				{
					if (value != null)
					{
						s_activePaperdollCharacter.HandleAlternateModelEnable(value);
					}
					else
					{
						s_activePaperdollCharacter.HandleAlternateModelDisable();
					}
				}
			}
		}

		public bool ZoomIn
		{
			get { return m_zoomIn; }
			set
			{
				m_zoomIn = value;
				UpdateCameraFraming();
			}
		}

		public static bool IsObjectPaperdoll(GameObject obj)
		{
			return obj != null && obj.GetComponent<PaperdollCharacter>() != null;
		}

		/// <summary>
		/// Shows the character (hiding the one shown before) and puts it on the paperdoll layer.
		/// </summary>
		public static void SetPaperdollCharacter(PaperdollCharacter character)
		{
			if (s_activePaperdollCharacter != null && s_activePaperdollCharacter != character)
			{
				s_activePaperdollCharacter.gameObject.SetActive(false);
			}
			s_activePaperdollCharacter = character;
			if (character != null)
			{
				SetPaperdollLayer(character.gameObject);
				character.gameObject.SetActive(true);
			}
			if (Instance != null)
			{
				Instance.UpdateCameraFraming();
			}
		}

		public static void SetPaperdollLayer(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			int layer = PaperdollCharacter.PaperdollLayer;
			foreach (Transform child in obj.GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = layer;
			}
		}

		public static void SetInCombat(bool inCombat)
		{
			if (s_activePaperdollCharacter != null)
			{
				s_activePaperdollCharacter.SetInCombatStance(inCombat);
			}
		}

		/// <summary>
		/// Turns the character to face the angle in degrees about the vertical.
		/// </summary>
		public static void LookAt(float angle)
		{
			if (s_activePaperdollCharacter != null)
			{
				s_activePaperdollCharacter.transform.rotation = Quaternion.Euler(0f, angle, 0f);
			}
		}

		/// <summary>
		/// Makes (or turns on) the paperdoll camera, drawing the paperdoll layer into the render
		/// image.
		/// </summary>
		public static void CreateCameraInventory()
		{
			if (s_Camera == null)
			{
				GameObject cameraObject = new GameObject("PaperdollCamera");
				s_Camera = cameraObject.AddComponent<Camera>();
				s_Camera.orthographic = true;
				s_Camera.cullingMask = 1 << PaperdollCharacter.PaperdollLayer;
				if (Instance != null)
				{
					cameraObject.transform.parent = Instance.transform;
				}
			}
			EnsureRenderImage();
			s_Camera.targetTexture = s_renderImage;
			s_Camera.gameObject.SetActive(true);
			s_Camera.enabled = true;
			if (Instance != null)
			{
				Instance.UpdateCameraFraming();
			}
		}

		public static void DisableCamera()
		{
			if (s_Camera != null)
			{
				s_Camera.enabled = false;
			}
		}

		/// <summary>
		/// Sizes the render image to the region it is shown in.
		/// </summary>
		public static void SetRenderSize(Rect size)
		{
			s_renderSize = size;
			EnsureRenderImage();
			if (s_Camera != null)
			{
				s_Camera.targetTexture = s_renderImage;
			}
		}

		/// <summary>
		/// The form of the character's spiritshift (change form) effect, or null.
		/// </summary>
		public static ChangeFormEffectGameData GetSpiritshiftEffect(GameObject character)
		{
			CharacterStats stats = character != null ? character.GetComponent<CharacterStats>() : null;
			if (stats == null || stats.StatusEffectManager == null)
			{
				return null;
			}
			foreach (StatusEffectInstance effect in stats.StatusEffectManager.StatusEffects)
			{
				ChangeFormEffectGameData changeForm = effect.GameData as ChangeFormEffectGameData;
				if (changeForm != null)
				{
					return changeForm;
				}
			}
			return null;
		}

		/// <summary>
		/// The model of the character's animal companion, or null.
		/// </summary>
		public static CharacterModelVisualData GetAnimalCompanionAppearance(GameObject character)
		{
			GameObject companion = GameUtilities.FindAnimalCompanion(character);
			GenericAppearance appearance = companion != null ? companion.GetComponent<GenericAppearance>() : null;
			return appearance != null ? appearance.ModelVisualData : null;
		}

		protected override void OnyxDestroy()
		{
			if (s_renderImage != null)
			{
				s_renderImage.Release();
				Object.Destroy(s_renderImage);
				s_renderImage = null;
			}
			s_activePaperdollCharacter = null;
			base.OnyxDestroy();
		}

		private static void EnsureRenderImage()
		{
			int width = Mathf.Max(1, Mathf.RoundToInt(s_renderSize.width));
			int height = Mathf.Max(1, Mathf.RoundToInt(s_renderSize.height));
			if (s_renderImage != null && (s_renderImage.width != width || s_renderImage.height != height))
			{
				s_renderImage.Release();
				Object.Destroy(s_renderImage);
				s_renderImage = null;
			}
			if (s_renderImage == null)
			{
				s_renderImage = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
				s_renderImage.name = "PaperdollRenderImage";
				s_renderImage.Create();
			}
		}

		/// <summary>
		/// Places the camera in front of the shown character at the zoom.
		/// </summary>
		private void UpdateCameraFraming()
		{
			if (s_Camera == null)
			{
				return;
			}
			s_Camera.orthographicSize = m_zoomIn ? ZoomedOrthographicSize : OrthographicSize;
			if (s_activePaperdollCharacter != null)
			{
				Vector3 target = s_activePaperdollCharacter.transform.position + Vector3.up * CameraHeight;
				s_Camera.transform.position = target + Vector3.forward * CameraDistance;
				s_Camera.transform.rotation = Quaternion.LookRotation(target - s_Camera.transform.position);
			}
		}
	}
}
