/*
 * Caches the color palettes read from the NPC appearance game data: one major list, hair and skin
 * lists for each subrace, and a tattoo list. GetColorList loads everything the first time it is
 * called while the application is playing, then picks a list by color type. Major and Minor share
 * a single list, and Skin2 falls through to the skin lookup. Calling Load again refreshes the
 * data: each ColorList that already exists is updated in place with Set, so callers holding an
 * earlier reference keep the same object.
 */
using Game;
using Game.GameData;

public static class ColorListManager
{
	private static bool s_loaded = false;
	private static ColorList s_majorColorList = null;
	/// <summary>
	/// Indexed by (int)Subrace. Load fills slots 1 through 21 and leaves slot 0 null.
	/// </summary>
	private static ColorList[] s_hairColorLists = new ColorList[22];
	private static ColorList[] s_skinColorLists = new ColorList[22];
	private static ColorList s_tattooColorList = null;

	public static ColorList GetMinorColorList()
	{
		return GetColorList(CharacterColorType.Minor, Subrace.None);
	}

	public static ColorList GetMajorColorList()
	{
		return GetColorList(CharacterColorType.Major, Subrace.None);
	}

	public static ColorList GetColorList(CharacterColorType pickerType, Subrace subrace)
	{
		// Outside play mode nothing is loaded, so the hair and skin lookups log an error and
		// return null, and Major and Minor return null.
		if (UnityEngine.Application.isPlaying && !s_loaded)
		{
			Load();
			s_loaded = true;
		}

		switch (pickerType)
		{
			case CharacterColorType.Hair:
			case CharacterColorType.Hair2:
			{
				int subraceIdx = (int)subrace;
				// A subrace past the array, a slot that was never filled, or a list with zero
				// colors all log an error and return null.
				if (subraceIdx < s_hairColorLists.Length &&
					s_hairColorLists[subraceIdx] != null &&
					s_hairColorLists[subraceIdx].GetNumColors() > 0)
				{ 
					return s_hairColorLists[(int)subrace];
				}
				else
				{
					UnityEngine.Debug.LogError("Failed to find hair colors for " + subrace);
					return null;
				}
			}
			case CharacterColorType.Skin:
			{
				int subraceIdx = (int)subrace;
				if (subraceIdx < s_skinColorLists.Length &&
					s_skinColorLists[subraceIdx] != null &&
					s_skinColorLists[subraceIdx].GetNumColors() > 0)
				{
					return s_skinColorLists[(int)subrace];
				}
				else
				{
					UnityEngine.Debug.LogError("Failed to find skin colors for " + subrace);
					return null;
				}
			}
			// Minor has no list of its own and returns the major list.
			case CharacterColorType.Major:
			case CharacterColorType.Minor:
				return s_majorColorList;
			case CharacterColorType.Skin2:
				// Skin2 recurses once with the same subrace and gets the same result as Skin.
				return GetColorList(CharacterColorType.Skin, subrace);
			default:
				return null;
		}
	}

	public static void Load()
	{
		NPCAppearanceOptionsGameData npcDb = NPCAppearanceOptionsGameData.Instance;

		// On a reload the existing instance is refilled rather than replaced, so lists handed out
		// earlier see the new colors.
		if( s_majorColorList == null )
		{
			s_majorColorList = new ColorList( npcDb.MajorColorList );
		}
		else
		{
			s_majorColorList.Set( npcDb.MajorColorList );
		}

		// The first subrace is invalid.
		for (int subraceIdx = 1; subraceIdx < s_hairColorLists.Length; ++subraceIdx)
		{
			SubraceAppearanceData appearnanceData = npcDb.GetSubraceAppearanceData((Subrace)subraceIdx);
			// Each subrace is looked up separately for hair here and again for skin in the next
			// loop.
			if (s_hairColorLists[subraceIdx] == null)
			{
				s_hairColorLists[subraceIdx] = new ColorList(appearnanceData.HairColors);
			}
			else
			{
				s_hairColorLists[subraceIdx].Set(appearnanceData.HairColors);
			}
		}

		// The first subrace is invalid.
		for (int subraceIdx = 1; subraceIdx < s_skinColorLists.Length; ++subraceIdx)
		{
			SubraceAppearanceData appearnanceData = npcDb.GetSubraceAppearanceData((Subrace)subraceIdx);
			if (s_skinColorLists[subraceIdx] == null)
			{
				s_skinColorLists[subraceIdx] = new ColorList(appearnanceData.SkinColors);
			}
			else
			{
				s_skinColorLists[subraceIdx].Set(appearnanceData.SkinColors);
			}
		}

		if( s_tattooColorList == null )
		{
			s_tattooColorList = new ColorList( npcDb.TattooColorList );
		}
		else
		{
			s_tattooColorList.Set( npcDb.TattooColorList );
		}
	}
}
