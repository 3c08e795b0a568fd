using Game.GameData;
using Steamworks;

namespace Game
{
	public partial class GameUtilities
	{
		private static readonly ProductPackage[] s_laxPackages = new ProductPackage[]
		{
			ProductPackage.LAX1,
			ProductPackage.LAX2,
			ProductPackage.LAX3,
			ProductPackage.LAX4
		};

		/// <summary>
		/// True for a Mac App Store build; this build is not one.
		/// </summary>
		public static bool IsMacStore
		{
			get { return false; }
		}

		public static bool HasPackage(ProductPackage package)
		{
			return ProductConfiguration.HasPackage(package);
		}

		/// <summary>
		/// True when any of the paid expansions (LAX1-4) is active.
		/// </summary>
		public static bool HasAnyLAX()
		{
			for (int i = 0; i < s_laxPackages.Length; ++i)
			{
				if (HasPackage(s_laxPackages[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the active packages: the base game, and a package (paid or free) only when a store
		/// reports it owned and installed. A free package is offered to every player but still has
		/// to be unlocked (ProductConfiguration.IsPackageFree). The stores know a package by its flag
		/// value.
		/// </summary>
		public static void RefreshActivePackges()
		{
			ProductPackage active = ProductPackage.BaseGame;
			for (int i = (int)ProductConfiguration.PackageIndex.BaseGame + 1; i < (int)ProductConfiguration.PackageIndex.Count; ++i)
			{
				ProductPackage package = (ProductPackage)(1 << i);
				if (SteamApps.BIsDlcInstalled(new AppId_t((uint)package)) || GOGManager.IsDlcInstalled((ulong)package))
				{
					active |= package;
				}
			}
			ProductConfiguration.ActivePackage = active;
			ProductConfiguration.OnAvailablePackagesChanged.Trigger();
		}
	}
}
