// Stand-in for ArabicSupport's ArabicFixer. In Unity it reshapes Arabic letters for a renderer that
// cannot join and order them; here the GUI stand-in's text goes to a terminal that does that itself, so
// Fix hands the text on as it is.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string text) => text;
	}
}
