/*
 * Renders a ship name into a RenderTexture through one shared generator. GetNameGenerator loads
 * the generator prefab on first use and keeps it across scene loads, and GenerateTexture forwards
 * each request to that instance. Each request activates the object, sets the TextMeshPro text and
 * colour, and renders the camera into the given texture or a new one. Unless LiveRefreshTexture is
 * set, it then detaches the texture and deactivates the object again. A language change marks the
 * font material to be refreshed on the next request.
 */
using UnityEngine;
using Onyx;

namespace Game
{
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class ShipNameTextureGenerator : OnyxBehavior
	{
		public Camera cam;
		public TMPro.TextMeshPro textMeshPro;

		public Texture2D DistressTextureOverlay;
	    
        public bool LiveRefreshTexture = false;
		
		/// <summary>
		/// Static and shared by every caller; stays null until the first GenerateTexture call loads
		/// the prefab.
		/// </summary>
		static ShipNameTextureGenerator NameGenerator = null;

	    /// <summary>
	    /// Starts true so the first render applies the overlay texture, and is set again on every
	    /// language change.
	    /// </summary>
	    bool m_materialRefreshNeeded = true;

		///////////////////////////////////////////////////////////////////////////////////////
		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Subscribed here and removed in OnyxDestroy, so the static event does not keep
			// calling a destroyed instance.
			StringTableManager.OnLanguageChanged += OnLanguageChanged;

			// Without live refresh the object stays inactive and is switched on only for each
			// render.
			if (!LiveRefreshTexture)
            {
			    gameObject.SetActive(false);
            }
		}
		
	    ///////////////////////////////////////////////////////////////////////////////////////
	    void OnLanguageChanged(Language newLanguage)
	    {
	        m_materialRefreshNeeded = true;
	    }

	    ///////////////////////////////////////////////////////////////////////////////////////
	    protected override void OnyxValidate()
	    {
	        base.OnyxValidate();
			
	        if (!LiveRefreshTexture)
            {
                gameObject.SetActive(false);
                // Also clears the camera target, so an inactive generator holds no texture.
                cam.targetTexture = null;
            }
	    }

		///////////////////////////////////////////////////////////////////////////////////////
		protected override void OnyxDestroy()
		{
		    StringTableManager.OnLanguageChanged -= OnLanguageChanged;
			base.OnyxDestroy();
		}
	    
		///////////////////////////////////////////////////////////////////////////////////////
		static ShipNameTextureGenerator GetNameGenerator()
		{
			if (NameGenerator == null)
			{
				// The prefab is loaded once and its root must carry this component; it is detached
				// from any parent, excluded from saving and kept alive across scene loads.
				GameObject go = ResourceManager.LoadAsset("Assets/Prefabs/Ships/ShipNameGenerator.prefab", AssetBundleHint.Ships, true) as GameObject;
				NameGenerator = go.GetComponent<ShipNameTextureGenerator>();
				NameGenerator.transform.parent = null;
				NameGenerator.hideFlags = HideFlags.DontSave;

				DontDestroyOnLoad(NameGenerator);
			}
			
			return NameGenerator;
		}

		///////////////////////////////////////////////////////////////////////////////////////
		public static RenderTexture GenerateTexture(string name, Color color, RenderTexture renderTexture)
		{
			return GetNameGenerator().GeneratorTextureInternal(name, color, renderTexture);
		}
		
		///////////////////////////////////////////////////////////////////////////////////////
		RenderTexture GeneratorTextureInternal(string name, Color color, RenderTexture renderTexture)
		{
			gameObject.SetActive(true);
			
			// A passed-in texture is reused only if its GPU resource still exists. Otherwise a new
			// 1024x256 mipmapped texture is made with the game's multisample setting, and the
			// caller gets it back as the return value.
			if (renderTexture == null || !renderTexture.IsCreated())
			{
				renderTexture = new RenderTexture(1024, 256, 0);
				renderTexture.name = "Ship Name";
				renderTexture.autoGenerateMips = true;
				renderTexture.useMipMap = true;
				renderTexture.antiAliasing = GameState.Option.MultiSamples;
			}
            
	        if (m_materialRefreshNeeded)
	        {
	            // Reads the material, sets the overlay as its face texture tiled at 0.3, writes it
	            // back and clears the flag, so this runs once per refresh request.
	            Material mat = textMeshPro.fontMaterial;
	            mat.SetTexture("_FaceTex", DistressTextureOverlay);
	            mat.SetTextureScale("_FaceTex", new Vector2(0.3f, 0.3f));
	            textMeshPro.fontMaterial = mat;
	            m_materialRefreshNeeded = false;
	        }
			
		    textMeshPro.text = name ;

			// Fade lighter colors for readability
			float prevAlpha = textMeshPro.alpha;
			float maxChanel = Mathf.Max(color.r, color.g, color.b);
			
			// Brighter colours get lower alpha: a colour whose largest channel is 1, such as (1,
			// 0.5, 0), gets 0.7, while black gets 1.0.
			float fadeFactor = 0.7f + ((1.0f - maxChanel) * 0.3f); // [0 .. 1] ranges to [.7f .. 1]
			textMeshPro.color = color;
			textMeshPro.alpha = fadeFactor;
			
			cam.targetTexture = renderTexture;
			// Renders into the texture right away instead of waiting for the normal camera pass.
			cam.Render();

            if (!LiveRefreshTexture)
            {
                // Don't leave the render texture referenced by the camera so we can release the memory.
                cam.targetTexture = null;
                gameObject.SetActive(false);
            }
			
			return renderTexture;
		}
	}
}
