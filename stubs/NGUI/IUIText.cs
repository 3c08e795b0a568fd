// Stand-in for the NGUI UI toolkit as the game extends it: IUIText, a drawn element that shows a
// text, whichever text component it is.

public interface IUIText : IUIWidget
{
	string text { get; set; }
}
