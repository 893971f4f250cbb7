/*
 * xUnit tests that load the About scene through Play and drive it with Engine input. They check
 * the trial screen's labels, fields and buttons, and the Unlock and Verify flows with their
 * messages and attempt limit. They also check the PayPal and mail links logged as opened and the
 * cmd+L relock.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AboutTests
{
	[Fact]
	public void AboutShowsTheTrialScreen()
	{
		Play.About();
		Assert.Equal("About", Application.loadedLevelName);
		Assert.True(Play.Shows("label", "Backgammon"));
		Assert.True(Play.Shows("label", "Trial Version 2.3.1.0"));
		Assert.True(Play.Shows("label", Play.Text("AboutPurchaseLicense")));
		// The fields are found by the names given with GUI.SetNextControlName, which are the names
		// Engine.Type targets.
		Assert.Contains(Engine.controls, c => c.kind == "field" && c.name == "email");
		Assert.Contains(Engine.controls, c => c.kind == "field" && c.name == "keycode");
		foreach (string button in new[] { "Buy Now", "Tokens", "Subscribe", "Email" })
			Assert.True(Play.Shows("button", button), button);
		Assert.False(Play.Shows("button", "Unlock"));
		Assert.False(Play.Shows("button", "Website"));
		Assert.False(Play.Shows("button", "Support"));
		Assert.DoesNotContain(Engine.controls, c => c.text.StartsWith("About"));
	}

	static void Credentials(string email, string keycode)
	{
		Engine.Type("email", email);
		Engine.Type("keycode", keycode);
		// Typed text is taken by the named field during an OnGUI pass, so frames must run before
		// Unlock is clicked.
		Engine.Run(0.1f);
		Play.Click("Unlock");
	}

	[Fact]
	public void UnlockChecksTheFieldsThenTheKey()
	{
		Play.About();
		// A short address and a 16-character key both get AboutFillFields. Only the full address
		// with a 32-character key reaches the key check, which then fails.
		Credentials("a@b.co", "0123456789abcdef0123456789abcdef");
		Assert.Equal(Play.Text("AboutFillFields"), Play.Message());
		Credentials("someone@mail.com", "0123456789abcdef");
		Assert.Equal(Play.Text("AboutFillFields"), Play.Message());
		Credentials("someone@mail.com", "0123456789abcdef0123456789abcdef");
		Assert.Equal(Play.Text("AboutInvalidCredentials"), Play.Message());
		Assert.True(Play.Shows("label", Play.Text("AboutInvalidCredentials")));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void VerifyShowsForAnAddressAndTellsWhenOffline()
	{
		Play.About();
		// Nothing answers at this address, so the request fails and Verify gives
		// AboutInternetVerify.
		GUIAbout.datesaddress = Play.ClosedPort();
		Engine.Type("email", "someone@mail.com");
		Engine.Run(0.1f);
		Play.Click("Verify");
		Assert.Equal(Play.Text("AboutInternetVerify"), Play.Message());
	}

	[Fact]
	public void VerifyChecksTheAddressMapsTheServersAnswersAndLimitsTheAttempts()
	{
		using Server server = new Server();
		Play.About();
		GUIAbout.datesaddress = server.url;
		Engine.Type("email", "someone@mail.com");
		Engine.Run(0.1f);
		// "nobody" replaces the address that was typed earlier, just before the click, so Verify
		// sees an address with no @.
		Engine.Type("email", "nobody");
		Play.Click("Verify");
		Assert.Equal(Play.Text("AboutValidAddress"), Play.Message());

		Engine.Type("email", "someone@mail.com");
		// Each answer is set on the server before a click, paired with the message key expected
		// for it.
		var answers = new (string answer, string key)[]
		{
			("Error. There is no purchase from this email address", "AboutEarlyVerification"),
			("Error. A purchase from this email address was not made today", "AboutLateVerification"),
			("Error. Your subscription has expired", "AboutSubExpired"),
			("Error. Tokens for this email address were not added today", "AboutTokensLateVerification"),
			("Error. There was an error verifying your purchase", "AboutError001"),
			("License Verified. 0123456789abcdef0123456789abcdef", "AboutError001"),
			("Subscription Verified. 0123456789abcdef0123456789abcdef", "AboutError001"),
			("Tokens Verified. 0123456789abcdef0123456789abcdef", "AboutError001"),
			("Hello", "AboutError002"),
		};
		foreach (var (answer, key) in answers)
		{
			server.answer = answer;
			Play.Click("Verify");
			Assert.Equal(Play.Text(key), Play.Message());
		}
		// Two more clicks still get AboutError002. The next click gets AboutManyAttempts, and the
		// count stored under VT is then 10.
		Play.Click("Verify");
		Play.Click("Verify");
		Assert.Equal(Play.Text("AboutError002"), Play.Message());
		Play.Click("Verify");
		Assert.Equal(Play.Text("AboutManyAttempts"), Play.Message());
		Assert.Equal(10, PlayerPrefs.GetInt("VT"));
	}

	[Fact]
	public void BuyingOutsideAStoreOpensThePayPalPages()
	{
		Play.About();
		foreach (var (button, id) in new[] { ("Buy Now", "LICENSE"), ("Tokens", "TOKENS"), ("Subscribe", "SUBSCRIPTION") })
		{
			Play.Click(button);
			// The log's "open: " lines come from Application.OpenURL.
			Assert.Contains("open: https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_" + id + "_BUTTON_ID", Engine.log);
		}
	}

	[Fact]
	public void EmailOpensAMailToThePublisher()
	{
		Play.About();
		Play.Click("Email");
		Assert.Contains(Engine.log, line => line.StartsWith("open: mailto:info@quabetix.com?subject=Backgammon-"));
	}

	[Fact]
	public void CmdLLocksAgainAndFromATrialStaysLocked()
	{
		Play.About();
		// Pressing l while left cmd is held leaves a trial locked and still shows the trial label.
		Engine.Key("l", "left cmd");
		Engine.Run(0.1f);
		Assert.False(GUIAbout.unlocked);
		Assert.True(Play.Shows("label", "Trial Version 2.3.1.0"));

		GUIAbout.koins = 3;
		Engine.Run(0.1f);
		Assert.True(Play.Shows("label", "3 Tokens"));
		// Pressing l alone keeps the tokens. With right cmd held, they drop to 0 and the trial
		// label returns.
		Engine.Key("l");
		Engine.Run(0.1f);
		Assert.Equal(3, GUIAbout.koins);
		Engine.Key("l", "right cmd");
		Engine.Run(0.1f);
		Assert.Equal(0, GUIAbout.koins);
		Assert.True(Play.Shows("label", "Trial Version 2.3.1.0"));
	}
}
