/*
 * Tests of the splash scene and the language loader: each sets prefs, advances engine time in
 * steps and checks which settings were read, which edition flags were set, and when the scene
 * turns into Game. Times add up across steps, so each assertion refers to the total elapsed time.
 * The camera test follows the splash camera and its logo pieces over the same timeline.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SplashTests
{
	[Fact]
	public void FullSplashReadsSettingsStartsTheTrialAndGoesOnToTheGame()
	{
		Play.Start("full", "TableType=3\nVolumeBG=0.25\nCurrentState=chain");
		Engine.Run(1.2f);
		Assert.Equal(3, GUISettingss.tableType);
		Assert.Equal(0.25f, GUISettingss.volumeBG);
		Assert.Equal("chain", GUISettingss.gameChain);
		Assert.False(GUIAbout.appstore);
		Assert.False(GUIAbout.unlocked);
		Assert.True(PlayIntroSound.allchecks);
		Assert.Equal(PlayIntroSound.gameversion, PlayIntroSound.publishedversion);
		// After 1.2 + 3.5 = 4.7 seconds the splash is still showing, and after one more second
		// (5.7 in all) the game is loaded.
		Engine.Run(3.5f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Engine.Run(1);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void SplashWithAWrongSavedKeyTellsSoAndAfterFifteenSecondsGoesOnWhateverPlays()
	{
		Play.Start("full", "Email=someone@mail.com\nKeyCode=0123456789abcdef0123456789abcdef");
		// A 60-second clip on the splash audio shows that the switch does not wait for the sound:
		// it is still Splash at 1.2 + 13.6 = 14.8 seconds and Game at 15.2.
		Engine.objects.Single(o => o.name == "Splash").GetComponent<AudioSource>().clip = new AudioClip("long", 60);
		Engine.Run(1.2f);
		Assert.True(Play.Shows("label", Play.Text("IntroEmailKeyCode")));
		Assert.False(GUIAbout.unlocked);
		Engine.Run(13.6f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Engine.Run(0.4f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void LiteSplashIsTheStoreEditionInTrialAndGoesOnToTheGame()
	{
		// Play.Start does not reset appstore, so clearing it first proves that the lite splash is
		// what sets it.
		GUIAbout.appstore = false;
		Play.Start("lite", "GameMode=1\nShowInstructions=0");
		Engine.Run(1.2f);
		Assert.True(GUIAbout.appstore);
		Assert.Equal(1, GUISettingss.gameMode);
		Assert.False(GUISettingss.showInstructions);
		Assert.True(PlayIntroSoundLite.allchecks);
		Assert.False(GUIAbout.unlocked);
		Engine.Run(4);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void CameraFollowsItsPathThenDropsTheLogoPieces()
	{
		Play.Start("full");
		// Positions at 0.5 and 0.6 seconds differ; the logo pieces are kinematic then and no
		// longer at 4.2 seconds, and by 5.1 seconds the camera lies within 0.5 of (0, -1, -1.5).
		Engine.Run(0.5f);
		Vector3 before = Scenes.camera.transform.position;
		Engine.Run(0.1f);
		Assert.NotEqual(before, Scenes.camera.transform.position);
		Assert.All(Scenes.camera.quabetix.Cast<Transform>(), piece => Assert.True(piece.GetComponent<Rigidbody>().isKinematic));
		Engine.Run(3.6f);
		Assert.All(Scenes.camera.quabetix.Cast<Transform>(), piece => Assert.False(piece.GetComponent<Rigidbody>().isKinematic));
		Engine.Run(0.9f);
		Assert.True(Vector3.Distance(Scenes.camera.transform.position, new Vector3(0, -1, -1.5f)) < 0.5f);
	}

	[Fact]
	public void LanguageManagerLoadsTheSelectedLanguagesTexts()
	{
		Play.Start("full");
		Engine.Run(0.1f);
		Assert.True(LanguageManager.allDone);
		Assert.Equal("English", LanguageManager.langNames[LanguageManager.loadedLang]);
		Assert.Equal(12, LanguageManager.langNames.Length);
		Assert.Equal("Please enter a valid email address.", LanguageManager.GetText("AboutValidAddress"));
		// An unknown key comes back unchanged as its own text.
		Assert.Equal("NoSuchKey", LanguageManager.GetText("NoSuchKey"));
	}

	[Fact]
	public void LanguageManagerLoadsEnglishForALanguageWithNoFile()
	{
		Play.Start("full", "Language=7");
		Engine.Run(0.1f);
		Assert.True(LanguageManager.allDone);
		// Language 7 has no file, so index 2 is loaded instead, which the test name calls English.
		Assert.Equal(2, LanguageManager.loadedLang);
		Assert.Equal("Unlock", LanguageManager.GetText("Unlock"));
	}
}
