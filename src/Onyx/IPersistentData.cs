using System;
using System.IO;

namespace Onyx
{
	/// <summary>
	/// An object that the save system writes and reads in binary form. TypeID names the type in a
	/// save (see SaveLoadManager.GetObjectTypeForIPersistentGuid), and the save version is written
	/// before the data so that Load can read each older layout.
	/// </summary>
	public interface IPersistentData
	{
		Guid GetTypeID();

		int GetSaveVersion();

		/// <summary>
		/// Prepares the data just before Save or SaveJson.
		/// </summary>
		void PreSave();

		/// <summary>
		/// Runs after the whole save has been read.
		/// </summary>
		void PostLoad();

		bool ShouldSave();

		void Save(BinaryWriter writer);

		void Load(BinaryReader reader, int version);
	}
}
