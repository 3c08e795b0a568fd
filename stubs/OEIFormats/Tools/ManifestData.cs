// Stand-in for the maker's data-format library (OEIFormats.Tools): a manifest, the list that maps
// each record's Guid to the bundle file that holds it.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace OEIFormats.Tools
{
	[Serializable]
	public class ManifestData
	{
		[Serializable]
		public class Entry
		{
			public Guid ID { get; set; }
			public string Filename { get; set; } = string.Empty;
		}

		public List<Entry> Entries { get; set; } = new List<Entry>();

		/// <summary>
		/// Reads a manifest written as JSON ({"Entries":[{"ID":..., "Filename":...}]}). A missing
		/// file gives an empty manifest; a malformed one throws.
		/// </summary>
		public static ManifestData LoadJson(string filename)
		{
			if (!File.Exists(filename))
			{
				return new ManifestData();
			}
			using (StreamReader reader = new StreamReader(filename))
			using (JsonTextReader jsonReader = new JsonTextReader(reader))
			{
				ManifestData manifest = new JsonSerializer().Deserialize<ManifestData>(jsonReader);
				return manifest ?? new ManifestData();
			}
		}
	}
}
