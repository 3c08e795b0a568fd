using Game.GameData;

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
		/// Rebuilds the active packages: the base game and the packages that are free for every
		/// player. A paid package becomes active only when the store reports it owned; no store
		/// reports any here, so none is added.
		/// </summary>
		public static void RefreshActivePackges()
		{
			ProductPackage active = ProductPackage.BaseGame;
			foreach (ProductPackage package in ProductConfiguration.PackageDataPairs.Values)
			{
				if (ProductConfiguration.IsPackageFree(package))
				{
					active |= package;
				}
			}
			ProductConfiguration.ActivePackage = active;
			ProductConfiguration.OnAvailablePackagesChanged.Trigger();
		}
	}
}
