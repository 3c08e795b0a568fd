/*
 * Base component for an object's generated appearance: it persists one uniform scale multiplier,
 * schedules regeneration, and can swap a GameObject's textures for HD versions. Save writes that
 * multiplier, and Load reads it back after registering with SaveLoadManager, accepting only
 * SaveVersion. A regeneration request is a set m_shouldRegenerate flag. Both Update and LateUpdate
 * act on it through Regenerate, which calls the virtual Generate that subclasses extend. The
 * static coroutine searches HD folders built from ProductConfiguration.PackageDataArtAssetFolders,
 * waiting one frame per lookup, and replaces each material that gets an HD texture with a copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game
{
//---------------------------------//
// Base Appearance                 //
//---------------------------------//
[Serializable]
public class BaseAppearance : OnyxBehavior, IPersistentData, IPersistentDataJson
{
	public static readonly Guid	TypeID				= new Guid("8bb57bd8-632c-4085-81d5-2c1c10aac56c");

	public const int SaveVersion = 1;
	/// <summary>
	/// Load stores the version it was given here before dispatching on it.
	/// </summary>
	[NonSerialized] private int	m_loadVersion;

	/// <summary>
	/// Rebuilt from scratch on every read of AllHdTextureFolders, so it only ever holds the most
	/// recent result.
	/// </summary>
	private static List<HdTexturePath>	m_allHdTextureFolders;
	/// <summary>
	/// Index-matched with mHDTextureAssetBundleHints: the folder at position i is loaded with the
	/// hint at position i, so both arrays must keep the same length and order.
	/// </summary>
	private static readonly string[]	mbaseHDTextureFolders = { "/hd_textures/character/", "/hd_textures/character/headsandskins/", "/hd_textures/weapon/" };
	private static readonly AssetBundleHint[] mHDTextureAssetBundleHints = { AssetBundleHint.CharacterHD, AssetBundleHint.CharacterHeadAndSkinHD, AssetBundleHint.WeaponHD };

	[HideInInspector]
	private PersistentData m_persistentBaseAppearance = new PersistentData();

	/// <summary>
	/// Never filled in this class; GetVFXMeshName treats null as having no meshes.
	/// </summary>
	protected Dictionary<EffectMeshType, string> m_vfxMeshes = null;
	protected bool m_hasAppearanceGenerated = false;
	protected bool m_shouldRegenerate = false;
	[HideInInspector]
	public int CharacterLayer = -1;

	//---------------------------------
	#region IPersistentData
	//---------------------------------
	public virtual Guid GetTypeID()		{ return TypeID; }
	public virtual int GetSaveVersion()	{ return SaveVersion; }
	//---------------------------------

	protected float m_extraScaleMultiplier
	{
		get { return m_persistentBaseAppearance.m_extraScaleMultiplier; }
		set { m_persistentBaseAppearance.m_extraScaleMultiplier = value; }
	}

	public virtual void PreSave() {}
	public virtual void PostLoad() {}

	public virtual bool ShouldSave() { return true; }
	/// <summary>
	/// Save writes this single float and LoadVersion1 reads it back, so both must keep the same
	/// order and type for version 1 data to load.
	/// </summary>
	public virtual void Save( BinaryWriter writer )
	{
		PersistentUtils.WriteFloat( writer, m_persistentBaseAppearance.m_extraScaleMultiplier );
	}
	public virtual void SaveJson( StringBuilder writer )
	{
		PersistentUtils.WriteJsonFloat( writer, "m_extraScaleMultiplier", m_persistentBaseAppearance.m_extraScaleMultiplier );
	}

	/// <summary>
	/// Registration happens before reading. Any version other than SaveVersion throws and leaves
	/// m_extraScaleMultiplier at its previous value.
	/// </summary>
	public virtual void Load( BinaryReader reader, int version )
	{
		m_loadVersion = version;

		SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

		switch ( m_loadVersion )
		{
		case SaveVersion:
			LoadVersion1(reader);
			break;
		default:
			throw new Exception("Invalid version number " + version.ToString() + " passed into BaseAppearance.");
		}
	}

	public virtual void LoadJson(JsonTextReader jsonReader)
	{
		SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
	}

	private void LoadVersion1( BinaryReader reader )
	{
		m_persistentBaseAppearance.m_extraScaleMultiplier = PersistentUtils.ReadFloat( reader );
	}

	//---------------------------------
	#endregion // IPersistentData
	//---------------------------------

	//---------------------------------
	private static HdTexturePath[]	AllHdTextureFolders
	{
		// For each non-empty art folder, the getter lowercases it and appends each of the three HD
		// subfolders. For example, "Assets/Art" gives "assets/art/hd_textures/character/" with the
		// CharacterHD hint, and empty entries add nothing.
		get
		{
			m_allHdTextureFolders = new List<HdTexturePath>();

			foreach (string folder in ProductConfiguration.PackageDataArtAssetFolders)
			{
				if (!string.IsNullOrEmpty(folder))
				{
					for (int i = 0; i < mbaseHDTextureFolders.Length; i++)
					{
						string path = folder.ToLower() + mbaseHDTextureFolders[i];
						AssetBundleHint hint = mHDTextureAssetBundleHints[i];
						m_allHdTextureFolders.Add(new HdTexturePath(path, hint));
					}
				}
			}

			return m_allHdTextureFolders.ToArray();
		}
	}

	//---------------------------------
	protected override void OnyxUpdate()
    {
        base.OnyxUpdate();

        // Checked in both Update and LateUpdate so a request made during Update is still handled
        // that frame. Base Generate clears the flag, so once it has run the second check does
        // nothing.
        if (m_shouldRegenerate)
        {
            Regenerate();
        }
    }

    protected override void OnyxLateUpdate()
    {
        base.OnyxLateUpdate();

        if (m_shouldRegenerate)
        {
            Regenerate();
        }
    }
	//---------------------------------
	public void Regenerate()
	{
		// Only an appearance generated at least once is rebuilt, except in edit mode. While
		// playing with nothing generated yet, the call does nothing and m_shouldRegenerate stays
		// set.
		if ( m_hasAppearanceGenerated || !Application.isPlaying )
		{
			Generate();
		}
	}
	//---------------------------------
	public void ForceRegenerate()
	{
		Generate();
	}
	//---------------------------------
	protected virtual void Generate()
	{
		// Overrides must call this base, or m_shouldRegenerate stays set and Regenerate runs again
		// every Update and LateUpdate.
		m_hasAppearanceGenerated = true;
		m_shouldRegenerate = false;
	}
	//---------------------------------
	public virtual void DestroyAppearance() {}
	//---------------------------------
	protected int GetDefaultLayer()
	{
		// -1 means no explicit layer was assigned, so the layer named "Dynamics" is looked up
		// instead.
		if ( CharacterLayer == -1 )
		{
			return LayerUtility.FindLayerValue( "Dynamics" );
		}

		return CharacterLayer;
	}
	//---------------------------------
	public string GetVFXMeshName( EffectMeshType meshType )
	{
		string vfxMesh = string.Empty;
		if ( m_vfxMeshes != null )
		{
			// On a missing key TryGetValue writes null into vfxMesh, so the result is empty when
			// there is no dictionary but null when the type is absent.
			m_vfxMeshes.TryGetValue( meshType, out vfxMesh );
		}
		return vfxMesh;
	}
	//---------------------------------
	public void AddExtraScaleMultiplier( float scale )
	{
		// The value is multiplied rather than replaced, so scales accumulate: from 1, calls with 2
		// then 1.5 leave 3. The product is what Save persists.
		m_extraScaleMultiplier *= scale;
		RefreshScale();
	}
	//---------------------------------
	protected virtual void RefreshScale()
	{
		// Sets a uniform scale from the multiplier alone, replacing whatever scale the transform
		// already had.
		gameObject.transform.localScale = Vector3.one * m_extraScaleMultiplier;
	}
	//---------------------------------

	//-------------------------------------------------------------------------
	private class HdTexturePath
	{
		public HdTexturePath(string path, AssetBundleHint hint)
		{
			Path = path;
			Hint = hint;
		}
		
		public string			Path { get; set; }
        public AssetBundleHint  Hint { get; set; }
	}

	//-------------------------------------------------------------------------
	[Serializable]
	private class PersistentData
	{
		/// <summary>
		/// The attribute keeps it out of serialization; the value persists only through Save,
		/// SaveJson and Load, and a new object starts at 1.
		/// </summary>
		[NonSerialized]	public float								m_extraScaleMultiplier = 1.0f;
	}

	//-------------------------------------------------------------------------
	public static IEnumerator ReplaceTexturesWithHDTexturesRoutine( GameObject gameObject, bool createNewMaterials )
	{
		// Runs as a coroutine and spreads the work over frames, because every HD lookup is
		// followed by a yield.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (renderers == null)
		{
			yield break;
		}

		for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++)
		{
			// safety
			if (renderers[rendererIndex] == null)
			{
				continue;
			}

			Material[] materials = null;
			// Outside edit mode the per-renderer materials array is edited. In edit mode
			// sharedMaterials is used so no material instances are created.
			if (!Application.isEditor || Application.isPlaying)
			{
				materials = renderers[rendererIndex].materials;
			}
			else
			{
				materials = renderers[rendererIndex].sharedMaterials;
			}

			// Process each material on renderer
			for (int materialIndex = 0; materialIndex < materials.Length; materialIndex++)
			{
				Material origMaterial = materials[materialIndex];

				// Process each property
				string[] texturesToLoad = { "_MainTex", "_BumpMap", "_EmissiveMap", "_TintMap" };
				foreach (string textureName in texturesToLoad)
				{
					if (!origMaterial.HasProperty(textureName))
					{
						continue;
					}

					Texture origTexture = null;
					Texture hdTexture = null;

					origTexture = origMaterial.GetTexture(textureName);
					if (origTexture)
					{
						// The clone suffix is stripped so an instanced texture still maps to its
						// HD file name.
						string originalTextureName = GameUtilities.RemoveClone(origTexture.name);
						foreach (HdTexturePath hdFolder in AllHdTextureFolders)
						{
							// Example: folder "assets/art/hd_textures/weapon/" and texture "blade"
							// give "assets/art/hd_textures/weapon/blade_hd.png". Folders are tried
							// in order and the first hit wins.
							string hdTexturePath = hdFolder.Path + originalTextureName + "_hd.png";
							hdTexture = ResourceManager.LoadAsset(hdTexturePath, hdFolder.Hint, false, RootObjectContainer.ContainerType.LocalScene) as Texture;
							// The renderer can be destroyed during this wait, so that is checked
							// right after.
							yield return null;

							if (renderers[rendererIndex] == null)
							{
								break;
							}

							if (hdTexture)
							{
								break;
							}
						}

						// Swap material on renderer when HD texture found.
						if (hdTexture)
						{
							// The HD texture goes on a copy of the material, and the replaced
							// material is destroyed, deferred while playing and immediately in
							// edit mode. If a later property also finds an HD texture, that copy
							// is copied again and the earlier copy destroyed.
							origMaterial = new Material(origMaterial);
							if (Application.isPlaying)
							{
								ResourceManager.DestroyMaterial(materials[materialIndex]);
							}
							else
							{
								ResourceManager.DestroyMaterialImmediate(materials[materialIndex], false);
							}
							materials[materialIndex] = origMaterial;
							origMaterial.SetTexture(textureName, hdTexture);
						}
					}
				}


				// Assign materials to renderer
				if (!Application.isEditor || Application.isPlaying)
				{
					// If the renderer was destroyed while the coroutine waited, its remaining
					// materials are skipped.
					if (renderers[rendererIndex] == null)
					{
						break;
					}

					// The whole array is assigned back after each material, since changing
					// elements of the array obtained from materials does not change the renderer
					// itself.
					renderers[rendererIndex].materials = materials;
				}
				else
				{
					renderers[rendererIndex].sharedMaterials = materials;
				}
			}
		}
	}
}
}
