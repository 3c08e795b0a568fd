using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Loads the picture at Path (a file under the streaming assets unless rooted) into the
	/// UITexture on its object when the path is set or the object is enabled, and lets the loaded
	/// texture go again when it is disabled. A missing file leaves the texture blank.
	/// </summary>
	[RequireComponent(typeof(UITexture))]
	public class UIDynamicLoadTexture : MonoBehaviour
	{
		[SerializeField]
		private string m_path;

		private UITexture m_texture;

		private string m_loadedPath;

		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				SetPath(value);
			}
		}

		private UITexture Texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = GetComponent<UITexture>();
				}
				return m_texture;
			}
		}

		public void SetPath(string path)
		{
			m_path = path;
			if (isActiveAndEnabled)
			{
				Load();
			}
		}

		private void OnEnable()
		{
			Load();
		}

		private void OnDisable()
		{
			Unload();
		}

		private void Load()
		{
			if (m_loadedPath == m_path && Texture.mainTexture != null)
			{
				return;
			}
			Unload();
			m_loadedPath = m_path;
			Texture2D loaded = Portrait.LoadTexture2DFromPath(m_path);
			Texture.mainTexture = loaded;
			Texture.alpha = (loaded != null) ? 1f : 0f;
		}

		private void Unload()
		{
			if (Texture != null && Texture.mainTexture != null)
			{
				Texture loaded = Texture.mainTexture;
				Texture.mainTexture = null;
				Object.Destroy(loaded);
			}
			m_loadedPath = null;
		}
	}
}
