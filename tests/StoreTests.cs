/*
 * Tests of the About screen in the appstore edition, reached through Play.About. They check that
 * all three purchases are declined and that Cancel reloads About, that empty, non-Base64 and
 * unsigned receipts are refused without unlocking anything or adding tokens, and that the store
 * helper switches itself off when no inventory is found.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void StorePurchasesAreDeclinedAndCancelReloadsAbout()
	{
		Play.About("appstore");
		Assert.True(Play.Shows("button", "Restore"));
		Assert.DoesNotContain(Engine.controls, c => c.kind == "field");
		foreach (string button in new[] { "Buy Now", "Tokens", "Subscribe" })
		{
			Play.Click(button);
			Assert.Equal(Play.Text("IAPPaymentDeclined"), Play.Message());
			Assert.True(Play.Shows("button", "Cancel"));
			Play.Click("Cancel");
			// Index ^1 is the last log line, so reloading About must be the most recent logged
			// action.
			Assert.Equal("load: About", Engine.log[^1]);
			Assert.Equal("", Play.Message());
			Assert.True(Play.Shows("button", "Buy Now"));
		}
		Play.Click("Restore");
		Assert.Equal("", Play.Message());
		Assert.DoesNotContain(Engine.log, line => line.StartsWith("exception"));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void ReceiptsThatAreEmptyNotBase64OrNotSignedAreRefused()
	{
		Play.About("appstore");
		Assert.Equal(3, UnibillHelper.items.Length);
		Unibiller.CompletePurchase(UnibillHelper.items[0], "");
		Assert.Equal(Play.Text("IAPReceiptEmpty"), Play.Message());
		// The first receipt is not valid Base64; the second decodes to four bytes that carry no
		// valid signature.
		foreach (string receipt in new[] { "not base64!", Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) })
		{
			// The message is cleared on each round so that the check sees only the message set by
			// this receipt.
			GUIAbout.messageString = "";
			Unibiller.CompletePurchase(UnibillHelper.items[1], receipt);
			Engine.Run(0.1f);
			Assert.Equal(Play.Text("IAPReceiptInvalid"), Play.Message());
		}
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);
	}

	[Fact]
	public void WithNoInventoryTheStoreHelperSwitchesItselfOff()
	{
		string folder = Resources.folder;
		Play.Start("appstore");
		Engine.Run(6);
		// The folder is swapped for an empty temp directory only after the game has loaded, so
		// only the About load finds no inventory, and finally restores it for the other tests.
		Resources.folder = Directory.CreateTempSubdirectory().FullName;
		try
		{
			GUISettingss.moves = 10;
			Engine.Run(0.1f);
		}
		finally
		{
			Resources.folder = folder;
		}
		Assert.Contains("error: You must define your purchasable inventory within the inventory editor!", Engine.log);
		Assert.False(Engine.objects.Find(o => o.name == "Store").active);
	}
}
