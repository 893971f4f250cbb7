/// <summary>
/// Static settings that are shared across scenes. Only widthLimit has an initializer, so every
/// other field starts at its type's default until code sets it.
/// </summary>
public class GUISettingss
{
	static public int widthLimit = 1000;
	static public int moves;
	static public string gameChain;
	static public int pointType;
	static public int tableType;
	static public int diceType;
	static public int checkerType;
	static public int gameMode;
	static public bool showInstructions;
	static public float volumeFX;
	static public float volumeBG;
	static public bool fasterRender;
	static public int defaultLanguage;
	static public string langsVersions;
}
