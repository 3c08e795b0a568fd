/*
 * Pulls character details and story variables out of an older game's save archives and stages the
 * variables for the running game's GlobalVariables. GetGameCompleteLegacySaveGameInfos scans the
 * legacy save folders and keeps the headers of saves marked complete.
 * ExtractValuesFromLegacySaveGame then unzips one save's MobileObjects.save and reads it as
 * Latin-1 text. It finds each value by searching for a name and reading the four bytes that follow
 * it. Results sit in static fields until CopyImportedValuesToCurrentGame writes them out and calls
 * Reset, so extraction has to come before copying, and the debug region shows the staged values on
 * screen while toggled on.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;
using UnityEngine;
using Onyx;
using Game;
using Game.UI;
using System.Text;
using Game.GameData;

namespace Game
{
	public static class LegacySaveGameImporter
	{
		#region Legacy Save Game Values
		// Determines if all of the legacy values have been extracted and are valid
		public static bool LegacyValuesValid = false;

		// Legacy Character Details
		// These should ALWAYS be filled out if the values are valid
		static Game.GameData.Gender LegacyGender = GameData.Gender.Neuter;
		static Game.GameData.Race LegacyRace = GameData.Race.None;
		static Game.GameData.Subrace LegacySubrace = GameData.Subrace.None;
		static Game.GameData.Race LegacyRacialBodyType = GameData.Race.None;
		static LegacyCulture LegacyCulture = LegacyCulture.None;
		static Game.GameData.CharacterClass LegacyClass = GameData.CharacterClass.None;
		static Game.GameData.DeityGameData LegacyDeity = null;
		static Game.GameData.PaladinOrderGameData LegacyPaladinOrder = null;
		static Game.GameData.Background LegacyBackground = GameData.Background.None;
		static int LegacyMight = 0;
		static int LegacyConstitution = 0;
		static int LegacyDexterity = 0;
		static int LegacyPerception = 0;
		static int LegacyIntellect = 0;
		static int LegacyResolve = 0;

		// Extracted Variables (these are from "Global Variables" and "Companion Approvals")
		// These should ALWAYS be filled out if the values are valid
		private class ExtractedLegacyVariableData
		{
			public ExtractedLegacyVariableData(string varName, int val)
			{
				LegacyVarName = varName;
				Value = val;
			}

			public string LegacyVarName;
			public int Value;
		}
		/// <summary>
		/// Staged writes in the order they were found: global variables first, then talent flags.
		/// CopyImportedValuesToCurrentGame applies them in this order, so a later entry with the
		/// same name overwrites an earlier one.
		/// </summary>
		static List<ExtractedLegacyVariableData> ExtractedVariables = new List<ExtractedLegacyVariableData>();
		#endregion

		#region Reseting/Copying to Current Game
		/// <summary>
		/// Puts every staged field back to its starting value and assigns a new list instead of
		/// clearing the old one.
		/// </summary>
		public static void Reset()
		{
			LegacyValuesValid = false;
			LegacyGender = GameData.Gender.Neuter;
			LegacyRace = GameData.Race.None;
			LegacySubrace = GameData.Subrace.None;
			LegacyRacialBodyType = GameData.Race.None;
			LegacyCulture = LegacyCulture.None;
			LegacyClass = GameData.CharacterClass.None;
			LegacyDeity = null;
			LegacyPaladinOrder = null;
			LegacyBackground = GameData.Background.None;
			LegacyMight = 0;
			LegacyConstitution = 0;
			LegacyDexterity = 0;
			LegacyPerception = 0;
			LegacyIntellect = 0;
			LegacyResolve = 0;

			ExtractedVariables = new List<ExtractedLegacyVariableData>();
		}

		/// <summary>
		/// Writes each staged value into the current game's globals, logs and skips any name the
		/// current game lacks (the code treats -1 from GetVariable as absent), then calls Reset.
		/// Staged data is therefore applied once, and a second call without a new extraction does
		/// nothing.
		/// </summary>
		public static void CopyImportedValuesToCurrentGame()
		{
			if(!LegacyValuesValid)
				return;

			for(int i = 0; i < ExtractedVariables.Count; i++)
			{
				if(GlobalVariables.Instance.GetVariable(ExtractedVariables[i].LegacyVarName) != -1)
				{
					GlobalVariables.Instance.SetVariable(ExtractedVariables[i].LegacyVarName, ExtractedVariables[i].Value);
				}
				else
				{
					Debug.LogError("Global variable: " + ExtractedVariables[i].LegacyVarName + " not found in current game to transfer legacy save game data into.");
				}
			}

			Reset();
		}

		public static void ExtractValuesFromLegacySaveGame(SaveGameInfo legacySave)
		{
			// Reset runs first so values from an earlier save never mix with this one.
			Reset();

			// Don't need to extract any character details at this time since we are extracting them from the save game info object itself

			// Load the MobileObjects.save
			string saveFileText = LoadMobileObjectsFromSaveFile(legacySave);

			// Need to get values for all global variables with pillars 1 namespace
			foreach(string pair in GlobalVariables.Metadata.Keys)
			{
				// Each metadata key is used both as the text searched for in the save and as the
				// name later passed to SetVariable.
				string legacyNameLookup = pair;

				// We only need pillars 1, not pillars 1 and 2.
				if(!GlobalVariables.IsPillars1Variable(pair))
					continue;

				// Now look for variable in the save file text
				int value = GetGlobalVariableValue(legacyNameLookup, saveFileText);
				// -1 is the not-found result, so a name absent from the text is dropped, and so is
				// a variable whose four stored bytes read as -1.
				if(value != -1)
				{
					ExtractedVariables.Add(new ExtractedLegacyVariableData(pair, value));
				}
			}

			// Need to check for these specific abilities and talents
			for(int i = 0; i < SaveGameImportDataGameData.Instance.AbilitiesOrTalentsToSearchFor.Length; i++)
			{
				// Each entry pairs the text searched for in the save with the current-game
				// variable to set. Only presence counts: a found entry is staged with the value 1,
				// and a missing one stages nothing.
				string legacyNameLookup = SaveGameImportDataGameData.Instance.AbilitiesOrTalentsToSearchFor[i].LegacyVariableName;
				string toPillarsVariableName = SaveGameImportDataGameData.Instance.AbilitiesOrTalentsToSearchFor[i].CurrentGameVariableName;

				if(DoesTalentOrAbilityExist(legacyNameLookup, saveFileText))
				{
					ExtractedVariables.Add(new ExtractedLegacyVariableData(toPillarsVariableName, 1));
				}
			}

			// Set even when no names matched, so an empty ExtractedVariables list still counts as
			// valid.
			LegacyValuesValid = true;
		}
		#endregion

		#region Save Game Parsing

		public static List<SaveGameInfo> AllLegacyCompleteSaveGameInfos
		{
			// This will block until the save games have all been loaded so that we always access a stable/non-changing dataset
			get 
			{
				SaveGameInfo.WaitUntilSafeToSaveLoad();
				return SaveGameInfo.CachedSaveGameInfo;
			}
		}

		/// <summary>
		/// Lists every *.savegame in each existing legacy folder, then opens each one from a
		/// temporary zip copy and extracts only its header XML and images. Returns only the saves
		/// whose header reports GameComplete. A file that fails to unzip or deserialize is logged
		/// and skipped. Setting abort makes the method return null at the next check instead of a
		/// partial array.
		/// </summary>
		public static SaveGameInfo[] GetGameCompleteLegacySaveGameInfos(SaveGameInfo.SizeStyle sizeStyle, ref bool abort)
		{
			string[] legacySavePaths = SaveLoadUtils.LegacySaveGamePaths;

			List<string> saveGamePaths = new List<string>();

			for(int i = 0; i < legacySavePaths.Length; i++)
			{

				if(Directory.Exists(legacySavePaths[i]))
				{					
					string[] saveGameFiles = Directory.GetFiles(legacySavePaths[i], "*.savegame");

					for(int s = 0; s < saveGameFiles.Length; s++)
					{
						// abort is passed by ref, so it is re-read here and in the second loop to
						// pick up a change made while the scan is running.
						if(abort)
							return null;

						saveGamePaths.Add(FileUtility.CombinePath(legacySavePaths[i], saveGameFiles[s]));
					}
				}
			}

			List<SaveGameInfo> completeSaveGames = new List<SaveGameInfo>();

			// LoadMobileObjectsFromSaveFile wipes and reuses these same two paths, so the two
			// methods must not run at the same time.
			string temporarySaveGamePath = FileUtility.CombinePath(SaveLoadUtils.TemporaryCachePath, "TempSaveData");
			string loadedSaveGameZip = FileUtility.CombinePath(SaveLoadUtils.TemporaryCachePath, "loadedSave.zip");

			foreach(string s in saveGamePaths)
			{
				if(abort)
					return null;

				string filePath = s;

				// The folder is emptied before each save so that files left by the previous save
				// are not read as part of this one.
				if(Directory.Exists(temporarySaveGamePath))
				{
					FileUtility.DeleteDirectory(temporarySaveGamePath, true);
				}

				Directory.CreateDirectory(temporarySaveGamePath);

				try
				{
					if(File.Exists(loadedSaveGameZip))
						File.Delete(loadedSaveGameZip);

					// The old copy is deleted first because File.Copy without overwrite throws
					// when the target already exists.
					File.Copy(filePath, loadedSaveGameZip);

					using(ZipFile zf = new ZipFile(loadedSaveGameZip, Encoding.UTF8))
					{
						// only want this information about the save game (pull out a few small files..we don't want to extract thousands of header files unless we have to)
						zf.ExtractSelectedEntries("name = saveinfo.xml OR name = *.png", null, temporarySaveGamePath);
					}
				}
				catch(Exception ex)
				{
					Debug.LogException(ex);
					Debug.LogError("ZIP FILE WAS CORRUPT! " + filePath);
					continue;
				}

				try
				{
					// Load reads the header extracted into the temporary folder. The path fields
					// are then set from the original save path rather than the temporary copy, so
					// LoadMobileObjectsFromSaveFile later opens the real file.
					SaveGameInfo info = SaveGameInfo.Load(temporarySaveGamePath, sizeStyle);

					if(info == null)
					{
						continue;
					}
					else
					{
						info.FileName = Path.GetFileName(s);
						info.FullPath = s;

						if(info != null && info.GameComplete)
						{
							completeSaveGames.Add(info);
						}
					}
				}
				catch(Exception ex)
				{
					Debug.LogException(ex);
					Debug.LogError("Error deserializing save game. Skipping.");
				}
			}

			return completeSaveGames.ToArray();
		}

		/// <summary>
		/// Finds the first occurrence of characterName, then reads each detail from the text after
		/// it and maps each stored code to a game value. A missing key or an unknown code returns
		/// false at once, and fields set by earlier steps keep their values. For example, a Gender
		/// code of 1 sets Female, while a CharacterRace code of 6 has no case and fails.
		/// </summary>
		private static bool ExtractCharacterDetails(string characterName, string saveGameText)
		{
			// Going to the character details for a character
			int idx = saveGameText.IndexOf(characterName);

			if(idx == -1)
				return false;

			// Every GetCharacterDetailValue call searches from the start of this tail, so each key
			// matches its first occurrence after the name, not after the previous key.
			string playerInfoStart = saveGameText.Substring(idx + characterName.Length);

			int val = 0;

			// Grab the gender
			val = GetCharacterDetailValue(playerInfoStart, "Gender");

			if(val == -1)
				return false;

			switch (val)
			{
				case 0: LegacyGender = Game.GameData.Gender.Male; break;
				case 1: LegacyGender = Game.GameData.Gender.Female; break;
				case 2: LegacyGender = Game.GameData.Gender.Neuter; break;
				default: { Debug.LogError("Invalid gender parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the race
			val = GetCharacterDetailValue(playerInfoStart, "CharacterRace");

			if(val == -1)
				return false;

			// Codes 1 to 5 and 7 are accepted. Any other code, including 6, fails the whole
			// extraction.
			switch (val)
			{
				case 1: LegacyRace = Game.GameData.Race.Human; break;
				case 2: LegacyRace = Game.GameData.Race.Elf; break;
				case 3: LegacyRace = Game.GameData.Race.Dwarf; break;
				case 4: LegacyRace = Game.GameData.Race.Godlike; break;
				case 5: LegacyRace = Game.GameData.Race.Orlan; break;
				case 7: LegacyRace = Game.GameData.Race.Aumaua; break;
				default: { Debug.LogError("Invalid race parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the sub race
			val = GetCharacterDetailValue(playerInfoStart, "CharacterSubrace");

			if(val == -1)
				return false;

			switch (val)
			{
				case 1: LegacySubrace = Game.GameData.Subrace.Meadow_Human; break;
				case 2: LegacySubrace = Game.GameData.Subrace.Ocean_Human; break;
				case 3: LegacySubrace = Game.GameData.Subrace.Savannah_Human; break;
				case 4: LegacySubrace = Game.GameData.Subrace.Wood_Elf; break;
				case 5: LegacySubrace = Game.GameData.Subrace.Snow_Elf; break;
				case 6: LegacySubrace = Game.GameData.Subrace.Mountain_Dwarf; break;
				case 7: LegacySubrace = Game.GameData.Subrace.Boreal_Dwarf; break;
				case 8: LegacySubrace = Game.GameData.Subrace.Death_Godlike; break;
				case 9: LegacySubrace = Game.GameData.Subrace.Fire_Godlike; break;
				case 10: LegacySubrace = Game.GameData.Subrace.Nature_Godlike; break;
				case 11: LegacySubrace = Game.GameData.Subrace.Moon_Godlike; break;
				case 12: LegacySubrace = Game.GameData.Subrace.Hearth_Orlan; break;
				case 13: LegacySubrace = Game.GameData.Subrace.Wild_Orlan; break;
				case 14: LegacySubrace = Game.GameData.Subrace.Coastal_Aumaua; break;
				case 15: LegacySubrace = Game.GameData.Subrace.Island_Aumaua; break;
				default: { Debug.LogError("Invalid subrace parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the paper doll type
			val = GetCharacterDetailValue(playerInfoStart, "RacialBodyType");

			if(val == -1)
				return false;

			// Accepts the same codes as the race switch.
			switch (val)
			{
				case 1: LegacyRacialBodyType = Game.GameData.Race.Human; break;
				case 2: LegacyRacialBodyType = Game.GameData.Race.Elf; break;
				case 3: LegacyRacialBodyType = Game.GameData.Race.Dwarf; break;
				case 4: LegacyRacialBodyType = Game.GameData.Race.Godlike; break;
				case 5: LegacyRacialBodyType = Game.GameData.Race.Orlan; break;
				case 7: LegacyRacialBodyType = Game.GameData.Race.Aumaua; break;
				default: { Debug.LogError("Invalid RacialBodyType parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the culture
			val = GetCharacterDetailValue(playerInfoStart, "CharacterCulture");

			if(val == -1)
				return false;

			switch (val)
			{
				case 1: LegacyCulture = LegacyCulture.Aedyr; break;
				case 2: LegacyCulture = LegacyCulture.DeadfireArchipelago; break;
				case 3: LegacyCulture = LegacyCulture.IxamitlPlains; break;
				case 4: LegacyCulture = LegacyCulture.OldVailia; break;
				case 5: LegacyCulture = LegacyCulture.Rauatai; break;
				case 6: LegacyCulture = LegacyCulture.TheLivingLands; break;
				case 7: LegacyCulture = LegacyCulture.TheWhiteThatWends; break;
				case 8: LegacyCulture = LegacyCulture.TheDyrwood; break;
				case 9: LegacyCulture = LegacyCulture.TheVailianRepublics; break;
				case 10: LegacyCulture = LegacyCulture.Naasitaq; break;
				default: { Debug.LogError("Invalid Culture parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the class
			val = GetCharacterDetailValue(playerInfoStart, "CharacterClass");

			if(val == -1)
				return false;

			switch (val)
			{
				case 1:  LegacyClass = Game.GameData.CharacterClass.Fighter; break;
				case 2:  LegacyClass = Game.GameData.CharacterClass.Rogue; break;
				case 3:  LegacyClass = Game.GameData.CharacterClass.Priest; break;
				case 4:  LegacyClass = Game.GameData.CharacterClass.Wizard; break;
				case 5:  LegacyClass = Game.GameData.CharacterClass.Barbarian; break;
				case 6:  LegacyClass = Game.GameData.CharacterClass.Ranger; break;
				case 7:  LegacyClass = Game.GameData.CharacterClass.Druid; break;
				case 8:  LegacyClass = Game.GameData.CharacterClass.Paladin; break;
				case 9:  LegacyClass = Game.GameData.CharacterClass.Monk; break;
				case 10: LegacyClass = Game.GameData.CharacterClass.Cipher; break;
				case 11: LegacyClass = Game.GameData.CharacterClass.Chanter; break;
				default: { Debug.LogError("Invalid Class parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the deity
			val = GetCharacterDetailValue(playerInfoStart, "Deity");

			if(val == -1)
				return false;

			// Code 0 leaves the name empty, which skips the lookup below and leaves LegacyDeity
			// null. This still counts as success.
			string deityName = string.Empty;
			
			switch (val)
			{
				case 0:  deityName = string.Empty; break;
				case 1:  deityName = "Berath"; break;
				case 2:  deityName = "Eothas"; break;
				case 3:  deityName = "Magran"; break;
				case 4:  deityName = "Skaen"; break;
				case 5:  deityName = "Wael"; break;
				default: { Debug.LogError("Invalid Deity parsed from Legacy Save Game!"); return false; }
			}

			// Time to find deity by lookup (ugly)
			if(!string.IsNullOrEmpty(deityName))
			{
				// Compares DebugName against every loaded DeityGameData and keeps the first match.
				// If none matches, the null check below fails the extraction.
				List<GameData.DeityGameData> allDeities = new List<GameData.DeityGameData>();
				ResourceManager.GetGameDataObjects<GameData.DeityGameData>(allDeities);

				for(int i = 0; i < allDeities.Count; i++)
				{
					if(allDeities[i].DebugName == deityName)
					{
						LegacyDeity = allDeities[i];
						break;
					}
				}

				if(LegacyDeity == null)
				{
					 Debug.LogError("Invalid Deity parsed from Legacy Save Game!"); return false;
				}
			}

			// Now grab the PaladinOrder
			val = GetCharacterDetailValue(playerInfoStart, "PaladinOrder");

			if(val == -1)
				return false;

			// Follows the same pattern as the deity: code 0 means no order, and LegacyPaladinOrder
			// stays null.
			string povName = string.Empty;


			switch (val)
			{
				case 0:  povName = string.Empty; break;
				case 1:  povName = "Bleak_Walkers"; break;
				case 2:  povName = "Darcozzi_Paladini"; break;
				case 3:  povName = "Goldpact_Knights"; break;
				case 4:  povName = "KindWay_farers"; break;
				case 5:  povName = "Shieldbearers_Of_St_Elcga"; break;
				case 6:  povName = "Frermas_Mes_Canc_Suolias"; break;
				default: { Debug.LogError("Invalid PaladinOrder parsed from Legacy Save Game!"); return false; }
			}

			// Time to find paladin order by lookup (ugly)
			if(!string.IsNullOrEmpty(povName))
			{
				List<GameData.PaladinOrderGameData> allPalOrders = new List<GameData.PaladinOrderGameData>();
				ResourceManager.GetGameDataObjects<GameData.PaladinOrderGameData>(allPalOrders);

				for(int i = 0; i < allPalOrders.Count; i++)
				{
					if(allPalOrders[i].DebugName == povName)
					{
						LegacyPaladinOrder = allPalOrders[i];
						break;
					}
				}

				if(LegacyPaladinOrder == null)
				{
					 Debug.LogError("Invalid PaladinOrder parsed from Legacy Save Game!"); return false;
				}
			}

			// Now grab the Background
			val = GetCharacterDetailValue(playerInfoStart, "CharacterBackground");

			if(val == -1)
				return false;

			switch (val)
			{
				case 1:  LegacyBackground = GameData.Background.Aristocrat; break;
				case 2:  LegacyBackground = GameData.Background.Artist; break;
				case 3:  LegacyBackground = GameData.Background.Colonist; break;
				case 4:  LegacyBackground = GameData.Background.Dissident; break;
				case 5:  LegacyBackground = GameData.Background.Drifter; break;
				case 6:  LegacyBackground = GameData.Background.Explorer; break;
				case 7:  LegacyBackground = GameData.Background.Hunter; break;
				case 8:  LegacyBackground = GameData.Background.Laborer; break;
				case 9:  LegacyBackground = GameData.Background.Mercenary; break;
				case 10: LegacyBackground = GameData.Background.Merchant; break;
				case 11: LegacyBackground = GameData.Background.Mystic; break;
				case 12: LegacyBackground = GameData.Background.Philosopher; break;
				case 13: LegacyBackground = GameData.Background.Clergy; break;
				case 14: LegacyBackground = GameData.Background.Raider; break;
				case 15: LegacyBackground = GameData.Background.Slave; break;
				case 16: LegacyBackground = GameData.Background.Scholar; break;
				case 17: LegacyBackground = GameData.Background.Scientist; break;
				case 18: LegacyBackground = GameData.Background.Farmer; break;
				case 19: LegacyBackground = GameData.Background.Soldier; break;
				case 20: LegacyBackground = GameData.Background.Midwife; break;
				case 21: LegacyBackground = GameData.Background.Gentry; break;
				case 22: LegacyBackground = GameData.Background.Trapper; break;
				default: { Debug.LogError("Invalid Background parsed from Legacy Save Game!"); return false; }
			}

			// Now grab the stats
			val = GetCharacterDetailValue(playerInfoStart, "BaseMight");

			if(val == -1)
				return false;

			// Stats are stored as read with no range check. Only -1, the not-found result, rejects
			// them.
			LegacyMight = val;

			val = GetCharacterDetailValue(playerInfoStart, "BaseConstitution");

			if(val == -1)
				return false;

			LegacyConstitution = val;

			val = GetCharacterDetailValue(playerInfoStart, "BaseDexterity");

			if(val == -1)
				return false;

			LegacyDexterity = val;

			val = GetCharacterDetailValue(playerInfoStart, "BasePerception");

			if(val == -1)
				return false;

			LegacyPerception = val;

			val = GetCharacterDetailValue(playerInfoStart, "BaseIntellect");

			if(val == -1)
				return false;

			LegacyIntellect = val;

			val = GetCharacterDetailValue(playerInfoStart, "BaseResolve");

			if(val == -1)
				return false;

			LegacyResolve = val;

			return true;
		}

		/// <summary>
		/// Finds the first occurrence of the name anywhere in the text, which may be inside a
		/// longer name. It then skips 6 characters past the end of the name and takes the next 4.
		/// Because the text was read as Latin-1, those 4 characters convert back into the original
		/// 4 bytes for BitConverter. For example, a 10-character name at index 200 gives the
		/// characters at indexes 216 to 219.
		/// </summary>
		private static int GetGlobalVariableValue(string globalVariableName, string saveFileText)
		{
			int idx = saveFileText.IndexOf(globalVariableName);

			if(idx == -1)
				return -1;

			// Grab the value (valid 4 bytes after var name and + 2 bytes after)
			var varInfo = saveFileText.Substring(idx + globalVariableName.Length + 6, 4);

			// Latin-1 maps each character back to the single byte it was read from, so every byte
			// value 0x00-0xFF is kept. For example, bytes 05 00 00 00 give 5, and C8 00 00 00 give 200.
			var bytes = System.Text.Encoding.GetEncoding(28591).GetBytes(varInfo);

			// BitConverter reads the bytes in the machine's byte order.
			return System.BitConverter.ToInt32(bytes, 0);
		}

		/// <summary>
		/// A presence test only: any occurrence of the name counts, including one inside a longer
		/// name.
		/// </summary>
		private static bool DoesTalentOrAbilityExist(string talentOrAbilityName, string saveFileText)
		{
			int idx = saveFileText.IndexOf(talentOrAbilityName);

			if(idx == -1)
				return false;

			return true;
		}

		/// <summary>
		/// Uses the same skip-6, read-4 layout as GetGlobalVariableValue, but over the text after
		/// the character's name. A key that isn't found and a stored value of -1 both return -1.
		/// </summary>
		private static int GetCharacterDetailValue(string saveFileTextStartingAtPlayerInfo, string nameType)
		{
			// Going to the character details for a character
			int idx = saveFileTextStartingAtPlayerInfo.IndexOf(nameType);

			if(idx == -1)
				return -1;

			// Grab the value (valid 4 bytes after var name and + 2 bytes after)
			var varInfo = saveFileTextStartingAtPlayerInfo.Substring(idx + nameType.Length + 6, 4);


			var bytes = System.Text.Encoding.GetEncoding(28591).GetBytes(varInfo);

			return System.BitConverter.ToInt32(bytes, 0);
		}

		/// <summary>
		/// Copies the save to the shared temporary zip, extracts only MobileObjects.save, and
		/// returns its whole content as one string. Returns null when the save file is missing or
		/// the zip can't be opened or extracted.
		/// </summary>
		private static string LoadMobileObjectsFromSaveFile(SaveGameInfo saveGameInfo)
		{
			// Now grab the entire save game (expensive)
			string saveGameFilePath = saveGameInfo.FullPath;

			if(!File.Exists(saveGameFilePath))
				return null;

			string temporarySaveGamePath = FileUtility.CombinePath(SaveLoadUtils.TemporaryCachePath, "TempSaveData");
			string loadedSaveGameZip = FileUtility.CombinePath(SaveLoadUtils.TemporaryCachePath, "loadedSave.zip");

			if(Directory.Exists(temporarySaveGamePath))
			{
				FileUtility.DeleteDirectory(temporarySaveGamePath, true);
			}

			Directory.CreateDirectory(temporarySaveGamePath);

			try
			{
				if(File.Exists(loadedSaveGameZip))
					File.Delete(loadedSaveGameZip);

				File.Copy(saveGameFilePath, loadedSaveGameZip);

				using(ZipFile zf = new ZipFile(loadedSaveGameZip, Encoding.UTF8))
				{
					// only want mobile objects (the big file)
					zf.ExtractSelectedEntries("name = MobileObjects.save", null, temporarySaveGamePath);
				}
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				Debug.LogError(saveGameFilePath + " ZIP FILE IS CORRUPT!");
				return null;
			}
			
			string mobileObjectsPath = FileUtility.CombinePath(temporarySaveGamePath, "MobileObjects.save");

			// Now need to search this file for the variables we need
			StringBuilder sb = new StringBuilder();

			// Latin-1 turns each byte into exactly one char, so the binary values stored after
			// names survive intact for the byte conversion later. Reading in large blocks keeps
			// the number of appends small.
			using(StreamReader sr = new StreamReader(File.OpenText(mobileObjectsPath).BaseStream, Encoding.GetEncoding(28591), true, 262144))
			{
				char[] readBuffer = new char[262144];

				while(!sr.EndOfStream)
				{
					int numberOfCharsRead = sr.Read(readBuffer, 0, 262144);

					if(numberOfCharsRead > 0)
					{
						sb.Append(readBuffer, 0, numberOfCharsRead);
					}
				}
			}

			return sb.ToString();
		}
		#endregion

		#region Debug Output

		/// <summary>
		/// Shared by both debug-string builders, and each one clears it before use.
		/// </summary>
		static StringBuilder s_stringBuilder = new StringBuilder();
		static bool s_displayingDebug = false;

		/// <summary>
		/// While toggled on, DisplayDebugInfo is subscribed to run on every game update. Toggling
		/// off unsubscribes it and removes the on-screen text stored under the same key.
		/// </summary>
		public static void ToggleDisplayDebug()
		{
			s_displayingDebug = !s_displayingDebug;

			if(s_displayingDebug)
			{
				GameState.OnUpdate.Subscribe(DisplayDebugInfo);
			}
			else
			{
				GameState.OnUpdate.Unsubscribe(DisplayDebugInfo);
				UIDebug.Instance.RemoveText("LegacySaveDebug");
			}
		}

		public static void DisplayDebugInfo()
		{
			// Runs every update while subscribed and overwrites the same text key each time.
			UIDebug.Instance.SetText("LegacySaveDebug", GetDebugOutput(), Color.green);
			UIDebug.Instance.SetTextPosition("LegacySaveDebug", 0.025f, 0.975f, IUIWidgetPivot.TopLeft);
		}

		/// <summary>
		/// The character-details string is produced before GetGlobalVariablesDebugString clears the
		/// shared builder, because concatenation evaluates left to right.
		/// </summary>
		public static string GetDebugOutput()
		{
			if(LegacyValuesValid)
				return "-- Legacy Save Debug --\n" + GetCharacterDetailsDebugString() + "\n" + GetGlobalVariablesDebugString();
			else
				return "-- Legacy Save Debug --\n\nNo Values Imported";
		}

		public static string GetCharacterDetailsDebugString()
		{
			s_stringBuilder.Remove(0, s_stringBuilder.Length);
			s_stringBuilder.Append("Gender: ");
			s_stringBuilder.Append(LegacyGender.ToString());
			s_stringBuilder.Append("\nRace: ");
			s_stringBuilder.Append(LegacyRace.ToString());
			s_stringBuilder.Append("\nSubRace: ");
			s_stringBuilder.Append(LegacySubrace.ToString());
			s_stringBuilder.Append("\nRacialBodyType: ");
			s_stringBuilder.Append(LegacyRacialBodyType.ToString());
			s_stringBuilder.Append("\nCulture: ");
			s_stringBuilder.Append(LegacyCulture.ToString());
			s_stringBuilder.Append("\nClass: ");
			s_stringBuilder.Append(LegacyClass.ToString());
			s_stringBuilder.Append("\nDeity: ");
			// The deity and paladin order lines stay blank when none was set.
			if(LegacyDeity != null)
				s_stringBuilder.Append(LegacyDeity.DebugName.ToString());
			s_stringBuilder.Append("\nPaladinOrder: ");
			if(LegacyPaladinOrder != null)
				s_stringBuilder.Append(LegacyPaladinOrder.DebugName.ToString());
			s_stringBuilder.Append("\nBackground: ");
			s_stringBuilder.Append(LegacyBackground.ToString());
			s_stringBuilder.Append("\nMight: ");
			s_stringBuilder.Append(LegacyMight.ToString());
			s_stringBuilder.Append("\nConstitution: ");
			s_stringBuilder.Append(LegacyConstitution.ToString());
			s_stringBuilder.Append("\nDexterity: ");
			s_stringBuilder.Append(LegacyDexterity.ToString());
			s_stringBuilder.Append("\nPerception: ");
			s_stringBuilder.Append(LegacyPerception.ToString());
			s_stringBuilder.Append("\nIntellect: ");
			s_stringBuilder.Append(LegacyIntellect.ToString());
			s_stringBuilder.Append("\nResolve: ");
			s_stringBuilder.Append(LegacyResolve.ToString());

			return s_stringBuilder.ToString();
		}

		/// <summary>
		/// Lists the staged entries by current-game name with their values, in the order they will
		/// be written.
		/// </summary>
		public static string GetGlobalVariablesDebugString()
		{
			s_stringBuilder.Remove(0, s_stringBuilder.Length);
			s_stringBuilder.Append("\nGlobal Variables:\n");

			for(int i = 0; i < ExtractedVariables.Count; i++)
			{
				s_stringBuilder.Append("\n");
				s_stringBuilder.Append(ExtractedVariables[i].LegacyVarName);
				s_stringBuilder.Append(" : ");
				s_stringBuilder.Append(ExtractedVariables[i].Value);
			}

			return s_stringBuilder.ToString();
		}

		#endregion
	}
}
