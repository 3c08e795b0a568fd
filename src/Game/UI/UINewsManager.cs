using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The package news of the main menu: the entries of the news file (one Package element
	/// each, read from the streaming assets), newest first. Entries the player has closed are
	/// remembered as read in the player preferences; the newest unread one is shown in the package
	/// popup.
	/// </summary>
	public class UINewsManager : SingletonBehavior<UINewsManager>
	{
		public const string ReadPackagesKey = "NewsReadPackages";

		[Tooltip("The news file, relative to the streaming assets.")]
		public string NewsFile = "news.xml";

		private readonly List<PackageModel> m_packages = new List<PackageModel>();

		private readonly HashSet<int> m_readPackages = new HashSet<int>();

		public IList<PackageModel> Packages
		{
			get { return m_packages; }
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			Load();
			ShowNewestUnread();
		}

		/// <summary>
		/// Reads the news file and the read entries.
		/// </summary>
		public void Load()
		{
			m_packages.Clear();
			m_readPackages.Clear();
			string path = Path.Combine(Application.streamingAssetsPath, NewsFile);
			if (File.Exists(path))
			{
				XDocument document = XDocument.Load(path);
				foreach (XElement element in document.Root.Elements("Package"))
				{
					m_packages.Add(new PackageModel(element));
				}
				m_packages.Sort();
			}
			string read = PlayerPrefs.GetString(ReadPackagesKey, string.Empty);
			foreach (string id in read.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				int value;
				if (int.TryParse(id, out value))
				{
					m_readPackages.Add(value);
				}
			}
		}

		public bool IsRead(PackageModel package)
		{
			return m_readPackages.Contains(package.ID);
		}

		/// <summary>
		/// Shows the newest unread entry in the popup, if there is one.
		/// </summary>
		public bool ShowNewestUnread()
		{
			for (int i = 0; i < m_packages.Count; i++)
			{
				if (!IsRead(m_packages[i]) && UIPackagePopup.Instance != null)
				{
					UIPackagePopup.Instance.Show(m_packages[i]);
					return true;
				}
			}
			return false;
		}

		public void MarkAllPackagesAsReadAndSave()
		{
			for (int i = 0; i < m_packages.Count; i++)
			{
				m_readPackages.Add(m_packages[i].ID);
			}
			PlayerPrefs.SetString(ReadPackagesKey, string.Join(",", m_readPackages));
			PlayerPrefs.Save();
		}
	}
}
