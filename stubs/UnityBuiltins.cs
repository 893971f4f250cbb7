// Stand-in for UnityScript's built-in functions (UnityScript.Lang.UnityBuiltins): parseInt only.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(int value) => value;

		public static int parseInt(string value) => int.Parse(value.Trim());
	}
}
