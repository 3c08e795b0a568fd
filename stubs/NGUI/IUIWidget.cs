// Stand-in for the NGUI UI toolkit as the game extends it: IUIWidget, what every drawn element
// (an NGUI widget or a TextMeshPro text) offers, so code can fade or switch one without knowing
// its kind.

public interface IUIWidget
{
	float alpha { get; set; }

	bool enabled { get; set; }
}
