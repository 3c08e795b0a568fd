/*
 * Static product settings: version numbers, the package enums, per-package folder and prefix
 * tables, and a registry of available packages with a change event. PackageIndex sets the order
 * that the Package bit flags and the three PackageData arrays are declared in. The static
 * constructor seeds AvailablePackages with one default entry, and the AddAvailablePackage
 * overloads append entries only for packages not yet listed. ActivePackage is initialized lazily:
 * its first read calls GameUtilities.RefreshActivePackges once, and HasPackage tests ownership
 * against it bitwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;

public static class ProductConfiguration
{
	/// <summary>
	/// Describes a package offered to the player; its text comes either from override strings or
	/// from Gui string-table IDs.
	/// </summary>
	public class AvailablePackage
	{
		public AvailablePackage(ProductPackage package, int titleID, int descriptionID)
		{
			m_packageID = package;
			m_titleID = titleID;
			m_descriptionID = descriptionID;
		}

		public AvailablePackage(ProductPackage package, string title, string description)
		{
			m_packageID = package;
			m_overrideTitleString = title;
			m_overrideDescriptionString = description;
		}

		public AvailablePackage(PackageModel model)
		{
			m_packageID = model.Type;
			m_titleID = model.TitleId;
			m_descriptionID = model.DescId;
			m_overrideTitleString = model.TitleOverride;
			m_overrideDescriptionString = model.DescOverride;
		}

		public ProductPackage GetPackage()
		{
			return m_packageID;
		}

		/// <summary>
		/// A non-empty override wins; otherwise m_titleID is looked up, which stays 0 for objects
		/// built with the string constructor.
		/// </summary>
		public string GetTitle()
		{
			if (!string.IsNullOrEmpty(m_overrideTitleString))
			{
				return m_overrideTitleString;
			}

			return StringTableManager.GetText(StringTableType.Gui, m_titleID);
		}

		public string GetDestription()
		{
			if (!string.IsNullOrEmpty(m_overrideDescriptionString))
			{
				return m_overrideDescriptionString;
			}

			return StringTableManager.GetText(StringTableType.Gui, m_descriptionID);
		}

		private ProductPackage	m_packageID;
		private int				m_titleID;
		private int				m_descriptionID;
		private string			m_overrideTitleString;
		private string			m_overrideDescriptionString;
	}

	/// <summary>
	/// Bit positions for Package. Each PackageData array below holds twelve entries in this same
	/// order, and Count is one past the last.
	/// </summary>
	public enum PackageIndex
	{
		BaseGame,
		BackerBeta,
		LAX1,
		LAX2,
		LAX3,
		LAX4,
		LAXA,
		LAXB,
		LAXC,
		LAXD,
		Unused,
		LAXE,
		Count
	};

	[Flags]
	public enum Package
	{
		/// <summary>
		/// Each flag is 1 shifted by its index, for example LAX1 = 1 &lt;&lt; 2 = 4 and LAXE = 1
		/// &lt;&lt; 11 = 2048.
		/// </summary>
		BaseGame    = 1 << (int)PackageIndex.BaseGame,
		BackerBeta  = 1 << (int)PackageIndex.BackerBeta,
		LAX1        = 1 << (int)PackageIndex.LAX1,
		LAX2        = 1 << (int)PackageIndex.LAX2,
		LAX3        = 1 << (int)PackageIndex.LAX3,
		LAX4        = 1 << (int)PackageIndex.LAX4,
		LAXA		= 1 << (int)PackageIndex.LAXA,
		LAXB		= 1 << (int)PackageIndex.LAXB,
		LAXC		= 1 << (int)PackageIndex.LAXC,
		LAXD		= 1 << (int)PackageIndex.LAXD,
		Unused		= 1 << (int)PackageIndex.Unused,
		LAXE		= 1 << (int)PackageIndex.LAXE,
	};

	public static readonly int MajorVersion = 1;
	public static readonly int MinorVersion = 0;
	public static readonly int PatchVersion = 1;

	public static readonly ProductPackage CurrentPackage = ProductPackage.BaseGame;
	
	private static ProductPackage m_activePackage = ProductPackage.BaseGame;
	/// <summary>
	/// Only reading runs the one-time initialization. A value assigned before the first read does
	/// not count as initialization, so that first read still runs it.
	/// </summary>
	public static ProductPackage ActivePackage
	{
		get 
		{
			EnsurePackagesInitialized();
			return m_activePackage;
		}
		set { m_activePackage = value; }
	}

	/// <summary>
	/// Public and mutable. The AddAvailablePackage overloads keep entries unique per package and
	/// raise OnAvailablePackagesChanged, and editing the list directly bypasses both.
	/// </summary>
	public static List<AvailablePackage> AvailablePackages = new List<AvailablePackage>();

	public static OnyxEvent OnAvailablePackagesChanged = new OnyxEvent();

	private static bool m_hasInitializedActivePackage = false;

	public static readonly string[] PackageDataFolders =
		{
			"exported", 
			"bb_exported",
			"lax1_exported",
			"lax2_exported",
			"lax3_exported",
			"lax4_exported",
			"laxa_exported",
			"laxb_exported",
			"laxc_exported",
			"laxd_exported",
			"unused_exported",
			"laxe_exported",
		};
		
		
	/// <summary>
	/// BaseGame has no prefix, so its names are used unchanged.
	/// </summary>
	public static readonly string[] PackageDataPrefixes =
		{
			string.Empty, 
			"bb_",
			"lax1_",
			"lax2_",
			"lax3_",
			"lax4_",
			"laxa_",
			"laxb_",
			"laxc_",
			"laxd_",
			"unused_",
			"laxe_",
		};
		
		/// <summary>
		/// Empty for BackerBeta and Unused; BaseAppearance skips empty entries when building its HD
		/// texture folders.
		/// </summary>
		public static readonly string[] PackageDataArtAssetFolders =
		{
			"Assets/Art", 
			string.Empty,
			// Content stored in package folders:
			"Assets/Art/LAX01",
			"Assets/Art/LAX02",
			"Assets/Art/LAX03",
			"Assets/Art/LAX04",
			"Assets/Art/LAXA",
			"Assets/Art/LAXB",
			"Assets/Art/LAXC",
			"Assets/Art/LAXD",
			string.Empty,
			"Assets/Art/LAXE",
		};
		
		/// <summary>
		/// Maps lowercase path fragments to packages; BaseGame, BackerBeta and Unused have no
		/// entry.
		/// </summary>
		public static readonly Dictionary< string, ProductPackage > PackageDataPairs = new Dictionary< string, ProductPackage > 
	{
		{ "/lax01", ProductPackage.LAX1 },
		{ "/lax02", ProductPackage.LAX2 },
		{ "/lax03", ProductPackage.LAX3 },
		{ "/lax04", ProductPackage.LAX4 },
		{ "/laxa", ProductPackage.LAXA },
		{ "/laxb", ProductPackage.LAXB },
		{ "/laxc", ProductPackage.LAXC },
		{ "/laxd", ProductPackage.LAXD },
		{ "/laxe", ProductPackage.LAXE },
	};

	//-------------------------------------------------------------------------
	static ProductConfiguration()
	{
		// Runs before any static member is first used, so AvailablePackages already holds the
		// default entry before any caller can read it. The change event it raises fires before
		// anything can subscribe.
		SetDefaultAvailablePackages();
	}


	//-------------------------------------------------------------------------
	public static void EnsurePackagesInitialized()
	{
		if (!m_hasInitializedActivePackage)
		{
			// Set before the refresh call so a read of ActivePackage made during that refresh
			// returns the current value instead of starting the refresh again.
			m_hasInitializedActivePackage = true;
			GameUtilities.RefreshActivePackges();
		}
	}

	//-------------------------------------------------------------------------
	public static string GetVersion()
	{
		// Builds "v" plus major, minor and patch, then the build number passed with the format
		// "0000", then a fixed suffix.
		return StringUtility.Format("v{0}.{1}.{2}.{3} (1153)", MajorVersion, MinorVersion, PatchVersion, IntUtils.ToStringLocal(buildnum.BUILD_NUMBER, "0000"));
	}

	//-------------------------------------------------------------------------
	private static void SetDefaultAvailablePackages()
	{
		AddAvailablePackage(ProductPackage.LAXE, "Critical Role Pack", "Everything you need to create Critical Role's Vox Machina adventuring party.");
	}

	//-------------------------------------------------------------------------
	public static void AddAvailablePackage( ProductPackage package, int titleID, int descriptionID )
	{
		// A package already listed is ignored and no change event is raised; the same rule holds
		// in the other two overloads.
		if (GetAvailablePackageData(package) != null)
		{
			return;
		}
		AvailablePackages.Add(new AvailablePackage(package, titleID, descriptionID));
		OnAvailablePackagesChanged.Trigger();
	}

	//-------------------------------------------------------------------------
	public static void AddAvailablePackage(ProductPackage package, string title, string description)
	{
		if (GetAvailablePackageData(package) != null)
		{
			return;
		}
		AvailablePackages.Add(new AvailablePackage(package, title, description));
		OnAvailablePackagesChanged.Trigger();
	}

	//-------------------------------------------------------------------------
	public static void AddAvailablePackage(PackageModel model)
	{
		if (GetAvailablePackageData(model.Type) != null)
		{
			return;
		}
		AvailablePackages.Add(new AvailablePackage(model));
		OnAvailablePackagesChanged.Trigger();
	}

	//-------------------------------------------------------------------------
	public static AvailablePackage GetAvailablePackageData(ProductPackage package)
	{
		// Linear scan that returns the first entry for the package, or null if there is none.
		for (int i = 0; i < AvailablePackages.Count; i++)
		{
			if (AvailablePackages[i].GetPackage() == package)
			{
				return AvailablePackages[i];
			}
		}
		return null;
	}

	//-------------------------------------------------------------------------
	// Note: this might not be currently unlocked in game (check HasPackage for that).
	public static bool IsPackageFree(ProductPackage package)
	{
		// Check if the package is always free:
		switch (package)
		{
			// A fixed list: LAXA through LAXE are free, and every other value, BaseGame included,
			// is not, whether or not it is owned.
			case ProductPackage.LAXA:
			case ProductPackage.LAXB:
			case ProductPackage.LAXC:
			case ProductPackage.LAXD:
			case ProductPackage.LAXE:
				return true;
			default:
				return false;
		}
	}

	//-------------------------------------------------------------------------
	public static bool HasPackage(ProductPackage package)
	{
		// True only if every bit of package is also set in ActivePackage, so a combined value
		// needs all of its parts. Reading ActivePackage triggers the one-time initialization.
		return (ActivePackage & package) == package;
	}
}
