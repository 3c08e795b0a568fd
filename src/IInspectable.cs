using Game;
using UnityEngine;

/// <summary>
/// Anything that can be opened in the inspect window: its stat block for an owner, its type line,
/// its flavor text, and which window size it wants.
/// </summary>
public interface IInspectable
{
	string GetStatBlock(GameObject owner);

	string GetTypeBlock();

	string GetFlavorText();

	StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner);

	InspectWindowType GetInspectWindowType();
}
