// The engine's part for each scene: makes the scene's objects and sets what Unity's inspector would.
using UnityEngine;

/// <summary>
/// Builds the objects of the scene Engine is loading. Any scene name other than Splash, Game or
/// About builds nothing.
/// </summary>
public static class Scenes
{
	/// <summary>full: PlayIntroSound; appstore: PlayIntroSound with appstore on; lite: PlayIntroSoundLite (the trial edition).</summary>
	public static string edition = "full";
	/// <summary>
	/// This is kept so that Program can print the splash camera's position after each command.
	/// </summary>
	public static RandomCamera camera;

	public static void Build(string scene)
	{
		// Engine clears its object list just before calling Build, and each GameObject made here
		// adds itself to that list.
		if (scene == "Splash") Splash();
		if (scene == "Game") Game();
		if (scene == "About") About();
	}

	static void Splash()
	{
		GameObject splash = new GameObject("Splash");
		splash.AddComponent<AudioSource>().clip = new AudioClip("intro", 5);
		// Only the lite edition gets PlayIntroSoundLite. Full and appstore share PlayIntroSound
		// and differ only in its appstore flag.
		if (edition == "lite")
			splash.AddComponent<PlayIntroSoundLite>().lite = true;
		else
		{
			PlayIntroSound intro = splash.AddComponent<PlayIntroSound>();
			intro.appstore = edition == "appstore";
			intro.CustomText = new GUIStyle();
			intro.skinrest = new GUISkin();
		}
		splash.AddComponent<LanguageManager>();

		// Logo, Logo Pieces and Cubes are placed at the origin, while Game Logo and Games sit one
		// unit below it.
		camera = new GameObject("Camera").AddComponent<RandomCamera>();
		camera._target = new GameObject("Target").transform;
		camera.quabetixLogo = Place("Logo", new Vector3(0, 0, 0));
		camera.gameLogo = Place("Game Logo", new Vector3(0, -1, 0));
		camera.quabetix = Place("Logo Pieces", new Vector3(0, 0, 0));
		camera.cubes = Place("Cubes", new Vector3(0, 0, 0));
		camera.games = Place("Games", new Vector3(0, -1, 0));
		// This makes four pieces at x = -0.3, -0.1, 0.1 and 0.3 (i * 0.2 - 0.3). Each has a
		// Rigidbody and is a child of Logo Pieces, so enumerating that transform yields them.
		for (int i = 0; i < 4; i++)
		{
			Transform piece = Place("Piece " + i, new Vector3(i * 0.2f - 0.3f, 0, 0));
			piece.gameObject.AddComponent<Rigidbody>();
			piece.parent = camera.quabetix;
		}
	}

	static Transform Place(string name, Vector3 position)
	{
		Transform transform = new GameObject(name).transform;
		transform.position = position;
		return transform;
	}

	static void Game()
	{
		GameObject game = new GameObject("Game");
		game.AddComponent<AudioSource>().clip = new AudioClip("token", 1);
		game.AddComponent<TrialControl>();
		GUIInstructions rules = game.AddComponent<GUIInstructions>();
		// Load reads Resources/hindi.txt. When that file is missing, hindi is null.
		rules.hindi = Resources.Load("hindi") as TextAsset;
		rules.CustomTextBox = new GUIStyle();
		rules.skinrest = new GUISkin();
	}

	static void About()
	{
		GUIAbout about = new GameObject("About").AddComponent<GUIAbout>();
		about.blackBox = new Texture2D(800, 800);
		about.CustomText = new GUIStyle();
		about.TitleText = new GUIStyle();
		about.skinrest = new GUISkin();
		// The About scene's store object carries UnibillHelper, separate from the About screen.
		new GameObject("Store").AddComponent<UnibillHelper>();
	}
}
