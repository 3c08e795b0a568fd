/*
 * Holds one public integer, Start, that Unity serializes and shows in the inspector.
 */
using UnityEngine;

public class UIFontLNums : MonoBehaviour
{
	public int Start;
}
