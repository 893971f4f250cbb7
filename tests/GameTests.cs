/*
 * Tests of the game scene: each test boots the full edition through Play.Start and runs six
 * seconds of engine time until the game scene is loaded, then changes static state and advances
 * time to see how the game reacts. They cover the ten-move trial limit, the token request when no
 * server answers, the language of the rules text, and the Shell helper.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Six seconds covers the whole full-edition splash, which in SplashTests reaches the game by
	/// 5.7 seconds; prefs are passed through, so a test can pick the language.
	/// </summary>
	static void Game(string prefs = "")
	{
		Play.Start("full", prefs);
		Engine.Run(6);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void TheTenthMoveInTheTrialOpensAbout()
	{
		Game();
		GUISettingss.gameChain = "chain";
		GUISettingss.moves = 9;
		Engine.Run(0.1f);
		Assert.Equal("Game", Application.loadedLevelName);
		// Nine moves leave the game running, while ten switch to About and reset both the move
		// counter and the chain.
		GUISettingss.moves = 10;
		Engine.Run(0.1f);
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal(0, GUISettingss.moves);
		Assert.Equal("", GUISettingss.gameChain);
	}

	[Fact]
	public void WithTokensTheTenthMoveAsksTheTokenServerAndOfflineDropsTheTokens()
	{
		Game();
		GUIAbout.koins = 3;
		// ClosedPort yields an address with nothing listening, so the token request cannot be
		// answered and the tokens drop to zero.
		GUIAbout.thepaddress = Play.ClosedPort();
		GUISettingss.moves = 10;
		Engine.Run(0.1f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Contains("log: ASDASDASDASDASDASD", Engine.log);
		Assert.Equal(0, GUIAbout.koins);
		Assert.False(GUIAbout.coincharged);
	}

	[Fact]
	public void RulesShowInTheSelectedLanguage()
	{
		Game();
		// Control 1 holds the rules text, and its right flag marks right-to-left layout, which
		// among the three checks here is set only for Language=0.
		Control rules = Engine.controls[1];
		Assert.StartsWith("Backgammon is a game for two players", rules.text);
		Assert.False(rules.right);

		Game("Language=0");
		rules = Engine.controls[1];
		Assert.StartsWith("لعبة لطاولة", rules.text);
		Assert.True(rules.right);

		Game("Language=5");
		rules = Engine.controls[1];
		Assert.Equal(File.ReadAllText(Path.Combine(Resources.folder, "hindi.txt")), rules.text);
		Assert.False(rules.right);
	}

	[Fact]
	public void ShellRunsAProgramAndReturnsItsOutput()
	{
		Assert.Equal("hello\n", Shell.shell("echo", "hello"));
	}
}
