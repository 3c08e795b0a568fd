/*
 * Keeps two half-screen, single-channel render textures that carry a wet and foam mask from frame
 * to frame, and publishes the result as a global shader texture. RenderWetBuffer is the per-frame
 * entry point. It rebuilds the buffers when they are lost or the screen size changes, and it
 * computes ocean-plane corners and shadow vectors from the camera and the level's background quad.
 * It then runs the wet pass into buffer 0 while reading a copy of last frame's result in buffer 1,
 * and finishes with blur passes that leave the result in buffer 0. OnEnable must run first, since
 * it allocates the array and both materials; OnDisable releases the textures.
 */
using UnityEngine;
using Ceto;
using Onyx;

namespace Game
{
	[System.Serializable]
	public class OceanWetBufferRenderer
	{
		#region Public Fields

		/// <summary>
		/// Index 0 holds the current mask; index 1 is scratch space for the copy and for the blur
		/// ping-pong.
		/// </summary>
		public RenderTexture[] m_wetBuffers;

		[Range(1, 2000)]
		[Tooltip("Controls the influence of neighboring pixels based on depth when blurring")]
		public float blurDepthFalloff = 100.0f;

		#endregion
		
		#region Private Fields

		// r and a channels: offset to sample source texture
		// g and b channels: weights for each vertical sample
		readonly Vector4 [] m_horizontalBlurOffsets = new Vector4[]
		{
			new Vector4( -3.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4( -2.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4( -1.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4(  0.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4(  1.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4(  2.0f, 0.0f, 0.0f, 0.0f ),
			new Vector4(  3.0f, 0.0f, 0.0f, 0.0f )
		};

		// r and a channels: offset to sample source texture
		// g and b channels: weights for each vertical sample
		readonly Vector4 [] m_verticalBlurOffsets = new Vector4[] 
		{
			new Vector4( 0.0f, -3.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f, -2.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f, -1.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f,  0.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f,  1.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f,  2.0f, 0.0f, 0.0f ),
			new Vector4( 0.0f,  3.0f, 0.0f, 0.0f )
		};

		Material  m_wetBufferMaterial;
		Material  m_foamBlurMaterial;
		/// <summary>
		/// Holds the zero matrix until the first RenderWetBuffer call, so on the first frame the
		/// shader receives that.
		/// </summary>
		Matrix4x4 m_prevViewProjectionMatrix;

		/// <summary>
		/// Screen size the buffers were built for; any change forces them to be recreated.
		/// </summary>
		int m_screenWidth;
		int m_screenHeight;

		/// <summary>
		/// Ocean-level hits for the background quad's origin, its X end and its Y end, refreshed on
		/// every RenderWetBuffer call.
		/// </summary>
		Vector3 m_oceanPlaneCorner00;
		Vector3 m_oceanPlaneCorner10;
		Vector3 m_oceanPlaneCorner01;
		
		#endregion

		#region Public Methods

	    public Vector3 OceanPlaneCorner00()
	    {
	        return m_oceanPlaneCorner00;
	    }

		public Vector3 OceanPlaneCorner10()
	    {
	        return m_oceanPlaneCorner10;
	    }

		public Vector3 OceanPlaneCorner01()
	    {
	        return m_oceanPlaneCorner01;
	    }

		public Vector3 OceanPlaneCorner11()
	    {
	        // Reduces to corner10 + corner01 - corner00, the fourth corner of the parallelogram.
	        // Example: 00=(0,0,0), 10=(4,0,0) and 01=(0,0,3) give (4,0,3).
	        Vector3 d = (m_oceanPlaneCorner00 + (m_oceanPlaneCorner10 - m_oceanPlaneCorner00) + (m_oceanPlaneCorner01 - m_oceanPlaneCorner00));
	        return d;
	    }

	    public void RenderWetBuffer(Camera cam)
		{
		    if(null == Ceto.Ocean.Instance)
		    {
		        return;
		    }

		    Ceto.Ocean oceanInstance = Ceto.Ocean.Instance;		

			CreateRenderTargetsIfNecessary();

			// ocean shadow params
			SetOceanShadowShaderParameters(cam);
		    
		    // Both decay amounts are scaled by frame time, so the decay per second stays the same
		    // at any frame rate; at 60 fps dryingAmount is about 0.000167.
		    float dryingAmount = 0.01f * Time.deltaTime;
			float foamFadeAmount = oceanInstance.foamFadePerSecond * Time.deltaTime;

			m_wetBufferMaterial.SetMatrix("_PrevViewProjectionMatrix", m_prevViewProjectionMatrix);
			m_wetBufferMaterial.SetFloat("_DryingAmount", dryingAmount);
			m_wetBufferMaterial.SetFloat("_EdgeFoamAttenuation", oceanInstance.edgeFoamAttenuation);
			m_wetBufferMaterial.SetFloat("_FoamFadeAmount", foamFadeAmount);
			// Copy the previous result into buffer 1 so the pass can read it while writing buffer 0.
			Graphics.Blit(m_wetBuffers[0], m_wetBuffers[1]);
			m_wetBufferMaterial.SetTexture("_WetBuffer", m_wetBuffers[1]);

			int sourceTarget = 0;
			// The pass writes buffer 0 while sampling buffer 1, so the read and write textures
			// never coincide.
			Graphics.SetRenderTarget(m_wetBuffers[sourceTarget]);
			Blit(m_wetBufferMaterial, 0);
			// Stored after the pass so that the next frame receives this frame's matrix as the
			// previous one.
			m_prevViewProjectionMatrix = cam.projectionMatrix * cam.worldToCameraMatrix;

			// ocean blur - quality option to reduce blur passes
			int passCount = GameRender.OceanMaskQualityHigh ? oceanInstance.numFoamBlurPasses : Mathf.Min(3, oceanInstance.numFoamBlurPasses);
			for(int i=0; i<passCount; ++i)
			{
			    // sourceTarget can stay 0 because each Blur call writes its result back into the
			    // buffer it started from.
			    Blur(sourceTarget);
			}

			// update global texture
			ResourceManager.SetGlobalShaderTexture("Ceto_OEI_WetMask", m_wetBuffers[sourceTarget]);
		}

	    public void OnEnable()
	    {
			// The slots start empty; CreateRenderTargetsIfNecessary creates the textures on the
			// first render.
			m_wetBuffers = new RenderTexture[2];

			m_wetBufferMaterial = new Material(ResourceManager.LoadShader("Game/OceanWetBufferShader" ));
			m_foamBlurMaterial = new Material(ResourceManager.LoadShader("Game/OceanFoamBlur"));
	
	    }

	    public void OnDisable()
	    {
	        ReleaseWetBuffers();
	    }

		#endregion

		#region Private Methods

		void CreateRenderTargetsIfNecessary()
		{
		    // Ctrl+S during under water rendering
		    if (null == m_wetBuffers[0] || !m_wetBuffers[0].IsCreated() || Screen.width != m_screenWidth || Screen.height != m_screenHeight)
		    {
				// Rebuilds when slot 0 is empty, when its texture is no longer created on the GPU,
				// or when the screen has been resized.
				ReleaseWetBuffers();

				m_wetBuffers = new RenderTexture[2];

				// performance hack: using HDR format makes more sense, but we're getting away with faster 8-bit, as it's washed out by the fullscreen blit
				RenderTextureFormat format = RenderTextureFormat.R8;

				for (int i = 0; i < m_wetBuffers.Length; ++i)
				{
				    // seems like quarter res makes more sense for performance, but we need it to be as close to screen resolution as possible
				    int width = Screen.width/2;
				    int height = Screen.height/2;

					// Depth 0 gives no depth buffer, and Linear read/write keeps the mask values
					// free of sRGB conversion.
					m_wetBuffers[i] = new RenderTexture(width, height, 0, format, RenderTextureReadWrite.Linear);
				    m_wetBuffers[i].name = "OceanWetBufferRenderTexture " + i;
					m_wetBuffers[i].filterMode = FilterMode.Bilinear;
					m_wetBuffers[i].wrapMode = TextureWrapMode.Clamp;
				    m_wetBuffers[i].useMipMap = false;
				}

			    // Recorded only after the buffers are built, so later size checks compare against
			    // their actual source size.
			    m_screenWidth = Screen.width;
			    m_screenHeight = Screen.height;
			}
		}

		void ReleaseWetBuffers()
		{
		    for (int i = 0; i < 2; ++i)
		    {
		        // Only textures that are created are released and nulled; a texture that exists
		        // but was never created stays in its slot.
		        if (null != m_wetBuffers[i] && m_wetBuffers[i].IsCreated())
		        {
		            m_wetBuffers[i].Release();
		            m_wetBuffers[i] = null;
		        }
		    }
		}

		void Blur(int sourceBufferIndex)
		{
		    Ceto.Ocean oceanInstance = Ceto.Ocean.Instance;

			RenderTexture oldTarget = RenderTexture.active;
			Graphics.SetRenderTarget(oldTarget);

			// One texel in UV units, for example about 0.00104 for a 960-wide buffer; both buffers
			// share this size.
			float dx = 1.0f/m_wetBuffers[0].width;
			float dy = 1.0f/m_wetBuffers[0].height;

			int sourceTarget = sourceBufferIndex;
			// 1 - index swaps 0 and 1: the horizontal pass writes into the other buffer, and the
			// vertical pass writes back into the source.
			int destinationTarget = 1 - sourceBufferIndex;

			float amount = oceanInstance.foamBlurAmount;

			// blend to self
			m_foamBlurMaterial.SetVector("_BlendMaskSrc", new Vector4(0, 0, 1, 1));
			m_foamBlurMaterial.SetVector("_BlendMaskBlurred", new Vector4(1, 1, 0, 0));

			// horizontal blur pass
			m_foamBlurMaterial.SetVector("_BlurParams", new Vector4(dx, dy, amount, blurDepthFalloff));
			// Seven taps from -3 to +3 texels along x; the vertical set uses the same taps along
			// y.
			m_foamBlurMaterial.SetVectorArray("_BlurOffsets", m_horizontalBlurOffsets);
			m_foamBlurMaterial.mainTexture = m_wetBuffers[sourceTarget];
			Graphics.SetRenderTarget(m_wetBuffers[destinationTarget]);
			Blit(m_foamBlurMaterial, 0);

			Graphics.SetRenderTarget(oldTarget);

			// vertical blur pass
			m_foamBlurMaterial.SetVector("_BlurParams", new Vector4(dx, dy, amount, blurDepthFalloff));
			m_foamBlurMaterial.SetVectorArray("_BlurOffsets", m_verticalBlurOffsets);
			m_foamBlurMaterial.mainTexture = m_wetBuffers[destinationTarget];
			Graphics.SetRenderTarget(m_wetBuffers[sourceTarget], 0);
			Blit(m_foamBlurMaterial, 0);
		}

		/// <summary>
		/// Draws a quad with matching UVs over the 0..1 orthographic space using the given pass, on
		/// whatever render target is bound, so callers must set the target first.
		/// </summary>
		static void Blit(Material mat, int pass)
		{
			GL.PushMatrix();
			GL.LoadOrtho();

			mat.SetPass(pass); 

			GL.Begin (GL.QUADS);
			GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(0.0f, 0.0f, 0.1f);
			GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(1.0f, 0.0f, 0.1f);
			GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(1.0f, 1.0f, 0.1f);
			GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(0.0f, 1.0f, 0.1f);
			GL.End();

			GL.PopMatrix();
		}

		void SetOceanShadowShaderParameters(Camera cam)
        {
        	// capture camera view ray
            Vector3 oceanPlaneSample0 = cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
            // Screen points at depths 0 and 100 under the bottom-left pixel give the direction of
            // the camera's view ray through that pixel.
            Vector3 oceanPlaneSample1 = cam.ScreenToWorldPoint(new Vector3(0, 0, 100));          
            Vector3 rayDir = (oceanPlaneSample1 - oceanPlaneSample0).normalized;
            
            // compute intersection with ocean level
            Vector3 planeNormal = new Vector3(0, 1.0f, 0);
            Plane plane = new Plane(planeNormal, new Vector3(0, Ceto.Ocean.Instance.level, 0));

         	Vector3 backgroundQuadWorldSpaceOrigin = SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadOrigin;
			Vector3 backgroundQuadWorldSpaceX = backgroundQuadWorldSpaceOrigin + SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadAxisX * SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadWidth;
			Vector3 backgroundQuadWorldSpaceY = backgroundQuadWorldSpaceOrigin + SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadAxisY * SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadHeight;

            const float kOceanPlaneOffset = 100.0f;
            // Each quad corner is moved 100 units back along the view ray before casting, so a
            // corner lying just past the ocean plane still has the plane ahead of its ray.
            Vector3 deltaVec = -kOceanPlaneOffset * rayDir;

            m_oceanPlaneCorner00 = ComputeOceanPlanePos(backgroundQuadWorldSpaceOrigin + deltaVec, rayDir, plane);
            m_oceanPlaneCorner10 = ComputeOceanPlanePos(backgroundQuadWorldSpaceX + deltaVec, rayDir, plane);
            m_oceanPlaneCorner01 = ComputeOceanPlanePos(backgroundQuadWorldSpaceY + deltaVec, rayDir, plane);

	        // update our global shader parameters
	        Vector3 oceanPlaneDirU = (m_oceanPlaneCorner10 - m_oceanPlaneCorner00).normalized;
	        Vector3 oceanPlaneDirV = (m_oceanPlaneCorner01 - m_oceanPlaneCorner00).normalized;

	        // All points lie on the horizontal plane, so only their XZ parts are packed. Param1
	        // stores the reciprocal quad width and height, so a width or height of zero becomes
	        // infinity.
	        Vector4 ceto_OEI_ShadowParam0 = new Vector4(m_oceanPlaneCorner00.x, m_oceanPlaneCorner00.z, oceanPlaneDirU.x, oceanPlaneDirU.z);
	        Vector4 ceto_OEI_ShadowParam1 = new Vector4(oceanPlaneDirV.x, oceanPlaneDirV.z, 1.0f / SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadWidth, 1.0f / SingletonBehavior<LevelInfo>.Instance.m_backgroundQuadHeight);
	        
	        ResourceManager.SetGlobalShaderVector("Ceto_OEI_ShadowParam0", ceto_OEI_ShadowParam0);
	        ResourceManager.SetGlobalShaderVector("Ceto_OEI_ShadowParam1", ceto_OEI_ShadowParam1);
        }

		Vector3 ComputeOceanPlanePos(Vector3 rayOrigin, Vector3 rayDir, Plane plane)
        {
            // find the world position the ray intersects the plane at
            Ray ray = new Ray(rayOrigin, rayDir);
            float t = 0;

            bool hit = plane.Raycast(ray, out t);
            // Plane.Raycast gives false with t 0 for a ray parallel to the plane, and false with a
            // negative t when the plane is behind the ray. Only the parallel case is logged, and
            // it returns rayOrigin; a plane behind the ray still yields a point along the reversed
            // direction.
            if(!hit && 0 == t)
            {
                Debug.LogError("ComputeOceanPlanePos() - failed to find intersection with plane");
            }

            Vector3 pos = rayOrigin + t * rayDir;
            
            return pos;
        }
		
		#endregion
	}       
}
