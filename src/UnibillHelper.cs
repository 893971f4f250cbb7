/*
 * Checks in-app purchases on the Mac and iOS players through Unibiller events and keeps the unlock
 * state in GUIAbout. Start subscribes the handlers, and onBillerReady fills the static items
 * array, which the later handlers index as 0 (gameName), 1 (PayPerPlay) and 2 (Subscription). A
 * purchase or a restore starts DoubleValidate, which checks the receipt locally with Validate and
 * then posts it to a server whose reply sets GUIAbout.unlocked, koins or expiration. A refreshed
 * app receipt that fails Validate only raises doDeactivate, and Update applies it.
 */
using System.Security.Cryptography;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Security.Cryptography.Xml;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class UnibillHelper : MonoBehaviour
{
	/// <summary>
	/// The lists and the server address are set here rather than in Start, so they exist before any
	/// callback runs Validate or DoubleValidate.
	/// </summary>
	public UnibillHelper () {
		iapurchases = new List<string>();
		timestamps = new List<string>();
		macvaladdress = "https://www.receipts.example/validate/ValidateReceipt.php";
	}
			
	[System.NonSerialized]
	public static string gameName = "Backgammon";
			
	[System.NonSerialized]
	public static PurchasableItem[] items;
			
	[System.NonSerialized]
	public static bool IAPready;
			
	/// <summary>
	/// Validate appends one entry for each in-app purchase record it finds in a receipt, so the
	/// list keeps growing across calls.
	/// </summary>
	private List<string> iapurchases;
			
	/// <summary>
	/// Filled alongside iapurchases from the same records, so index n in both lists refers to the
	/// same record.
	/// </summary>
	private List<string> timestamps;
			
	private string macvaladdress;
			
	/// <summary>
	/// Raised by onAppReceiptRefreshed and consumed by Update, which clears it again after
	/// resetting the unlock state.
	/// </summary>
	[System.NonSerialized]
	public static bool doDeactivate;
			
	private int savedKoins;
			
	// Use this for initialization
	public virtual void Start ()
	{
		// Nothing is set up unless GUIAbout.appstore is on. A missing inventory resource disables
		// this object, so no handler is ever attached.
		if (GUIAbout.appstore)		
			if (Resources.Load("unibillInventory.json") == null) {
				Debug.LogError("You must define your purchasable inventory within the inventory editor!");
				gameObject.SetActive(false);
			} else {
				// The handlers are attached before Initialise is called, so any event raised from
				// that call already has a handler.
				Unibiller.onBillerReady += onBillerReady;
				Unibiller.onTransactionsRestored += onTransactionsRestored;
				Unibiller.onPurchaseFailed += onFailed;
				Unibiller.onPurchaseCompleteEvent += onPurchased;
				Unibiller.onPurchaseDeferred += onDeferred;
		
				Unibiller.Initialise();
		
				// Receipt refresh events exist only through the Apple extensions, so they are
				// hooked only on the OSX and iPhone players.
				if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
					var appleExtensions = Unibiller.getAppleExtensions();
					appleExtensions.onAppReceiptRefreshed += onAppReceiptRefreshed;
					appleExtensions.onAppReceiptRefreshFailed += onAppReceiptRefreshFailed;
				}
			}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (doDeactivate)
			if (Application.loadedLevelName != "Splash") {
				Debug.Log("Invalid Receipt. Full version deactivated.");
				GUIAbout.unlocked = false;
				GUIAbout.koins = 0;
				doDeactivate = false;
			}
	}

	public virtual void onAppReceiptRefreshed (string refReceipt)
	{

				if (!Validate (refReceipt))
						doDeactivate = true;
		
	}

	public virtual void onAppReceiptRefreshFailed ()
	{
	}

	public virtual void onBillerReady (UnibillState state)
	{
		// On CRITICAL_ERROR, items keeps its previous value, which may be null, and any later
		// index into it depends on that.
		if (state != UnibillState.CRITICAL_ERROR)
			items = Unibiller.AllPurchasableItems;

	}

	public virtual void onTransactionsRestored (bool success)
	{

		// A restore runs only while nothing is unlocked and koins is zero. Items 1, 2 and 0 are
		// checked in that order, and each one with a purchase count above zero starts its own
		// DoubleValidate with restore set to true.
		if (success)
			if (!GUIAbout.unlocked && GUIAbout.koins == 0) {
				if (Unibiller.GetPurchaseCount (items [1]) > 0)
					StartCoroutine (DoubleValidate (items [1].receipt, items [1].Id, true));
				if (Unibiller.GetPurchaseCount (items [2]) > 0)
					StartCoroutine (DoubleValidate (items [2].receipt, items [2].Id, true));
				if (Unibiller.GetPurchaseCount (items [0]) > 0)
					StartCoroutine (DoubleValidate (items [0].receipt, items [0].Id, true));
			} else
				GUIAbout.messageString = LanguageManager.GetText ("UnibillRestoreNotNecessary");
		else
			GUIAbout.messageString = LanguageManager.GetText ("UnibillRestoreError");

	}

	public virtual void onPurchased (Unibill.PurchaseEvent e)
	{
		
		StartCoroutine (DoubleValidate (e.Receipt, e.PurchasedItem.Id, false));
		
	}

	public virtual void onCancelled (PurchasableItem item)
	{
		
		GUIAbout.messageString = "Purchase Cancelled";
		
	}

	public virtual void onDeferred (PurchasableItem item)
	{
		
		GUIAbout.messageString = "Purchase Deferred";
		
	}

	public virtual void onFailed (Unibill.PurchaseFailedEvent e)
	{

		// Reason is compared as an integer from 0 to 7, each mapped to one localized message. Any
		// other value leaves messageString unchanged.
		if (UnityBuiltins.parseInt ((int) e.Reason) == 0)
			GUIAbout.messageString = LanguageManager.GetText ("IAPSystemNotReady");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 1)
			GUIAbout.messageString = LanguageManager.GetText ("IAPSystemNotAvailable");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 2)
			GUIAbout.messageString = LanguageManager.GetText ("IAPPressRestore");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 3)
			GUIAbout.messageString = LanguageManager.GetText ("IAPItemNotAvailable");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 4)
			GUIAbout.messageString = LanguageManager.GetText ("IAPInvalidReceipt");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 5)
			GUIAbout.messageString = LanguageManager.GetText ("IAPPurchaseCancelled");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 6)
			GUIAbout.messageString = LanguageManager.GetText ("IAPPaymentDeclined");
		if (UnityBuiltins.parseInt ((int) e.Reason) == 7)
			GUIAbout.messageString = LanguageManager.GetText ("IAPUnknownError");
		
	}

	public virtual IEnumerator DoubleValidate (string preReceipt, string theItem, bool restore)
	{

		// Both the empty and the null receipt fall to the IAPReceiptEmpty message. The yield
		// return null delays the local check by one frame.
		if ((preReceipt != string.Empty) && (preReceipt != null)) {
			yield return null;
			if (Validate (preReceipt)) {
				
				GUIAbout.messageString = LanguageManager.GetText ("IAPValidReceipt");
				
				var thePurch = string.Empty;
				
				if (theItem == items [0].Id)
					thePurch = gameName;
				if (theItem == items [1].Id)
					thePurch = "PayPerPlay";
				if (theItem == items [2].Id)
					thePurch = "Subscription";
				
				// An Id that matches none of the three items ends the coroutine after the
				// valid-receipt message, and nothing is posted.
				if (thePurch == string.Empty)
					yield break;
				
				// Line breaks are removed so the receipt goes into the form field as a single
				// line.
				var tempReceipt = preReceipt.Replace ("\n", string.Empty);
				tempReceipt = tempReceipt.Replace ("\r", string.Empty);
				
				var myform = new WWWForm ();
				myform.AddField ("restore", restore.ToString ());
				myform.AddField ("purchase", thePurch);
				myform.AddField ("purchaseid", theItem);
				myform.AddField ("deviceid", SystemInfo.deviceUniqueIdentifier);
				myform.AddField ("store", "MacAppStore");
				myform.AddField ("receipt", tempReceipt);
				// The hash is the MD5 of the device identifier followed by a fixed suffix, paired
				// with the deviceid field sent above.
				myform.AddField ("hash", Md5.Md5Sum (SystemInfo.deviceUniqueIdentifier + "YOUR_HASH_SALT"));
				
				var post = new WWW (macvaladdress, myform);			
				yield return post;
				
				if (!String.IsNullOrEmpty (post.error)) {
					GUIAbout.messageString = "Error. " + post.error;
					yield break;
				}
				
				// The reply is read line by line. For example, "Valid\n25" for item 1 sets koins
				// to 25, and for item 2 the second line becomes the expiration.
				var lines = post.text.Split ("\n" [0]);
				
				if (lines [0] == "Valid") {
					if (theItem == items [0].Id)
						GUIAbout.unlocked = true;
					if (theItem == items [1].Id)
						GUIAbout.koins = UnityBuiltins.parseInt (lines [1]);
					if (theItem == items [2].Id) {
						GUIAbout.unlocked = true;
						GUIAbout.expiration = lines [1];
					}
					
					var doubleKey = SystemInfo.deviceUniqueIdentifier;
					
					// The device identifier and a password made from the purchase name are written
					// and saved, so the unlock persists beyond this session.
					PlayerPrefs.SetString ("Email", doubleKey);
					PlayerPrefs.SetString ("KeyCode", GUIAbout.generatePassword (thePurch, doubleKey));
					PlayerPrefs.Save ();
					
					GUIAbout.messageString = string.Empty;
					
				} else
					GUIAbout.messageString = LanguageManager.GetText ("IAPReceiptRejected");
			} else
				GUIAbout.messageString = LanguageManager.GetText ("IAPReceiptInvalid");
		} else
			GUIAbout.messageString = LanguageManager.GetText ("IAPReceiptEmpty");
		
	}

	public virtual bool Validate (string encReceipt)
	{
		byte[] buffer;
		try {
			// Each decoding step that throws is logged and returns false: the base64 decode, the
			// PKCS#7 decode, and the signature check. CheckSignature(false) validates the
			// certificates as well as the signature.
			buffer = Convert.FromBase64String (encReceipt);
		} catch (Exception e) {
			Debug.Log (e.Message);
			return false;
		}
		SignedCms cms = new SignedCms ();
		//decode pkcs7 signedCms
		try {
			cms.Decode (buffer);
		} catch (Exception e) {
			Debug.Log (e.Message);
			return false;
		}
		//check the signature
		try {
			cms.CheckSignature (false);
		} catch (Exception e) {
			Debug.Log (e.Message);
			return false;
		}
		X509IssuerSerial issuer = (X509IssuerSerial)cms.SignerInfos [0].SignerIdentifier.Value;
		string IssuerName = issuer.IssuerName;
		// Only a signer whose issuer name contains "Apple" is accepted. Any other signer returns
		// false without the content being parsed.
		if (IssuerName.Contains ("Apple")) {
			var Content = cms.ContentInfo.Content;
			string Bundle = string.Empty;
			string Version = string.Empty;
			byte[] BundleBytes = null;
			byte[] OpaqueValue = null;
			byte[] Hash = null;
			int MatchValues = 0;
			// The content bytes are scanned for 0x30 headers. The byte four positions ahead
			// selects the field that is read into Bundle, Version, OpaqueValue, Hash or the
			// purchase lists. Any other header skips ahead by the length byte that follows it.
			for (int i = 0; i < Content.Length; i++) {
				if (Content [i] == 0x30) {
					if (Content [i + 4] == 2 || Content [i + 4] == 3 || Content [i + 4] == 4 || Content [i + 4] == 5 || Content [i + 4] == 1) {
						i += 4;
						var enc = new UTF8Encoding ();
						if (Content [i] == 2) {
							i += 5;
							var lenght = Content [i];
							BundleBytes = new byte[lenght];
							for (int m = 0; m < lenght; m++) {
								i += 1;
								BundleBytes [m] = Content [i];
							}
							// The first two bytes of BundleBytes are dropped for the string. For
							// example, 12 stored bytes give a 10-byte Bundle, while the whole 12
							// bytes go into the hash.
							var data = new byte[lenght - 2];
							for (int m = 0; m < lenght - 2; m++) {
								data [m] = BundleBytes [m + 2];
							}
							Bundle = enc.GetString (data);
							MatchValues += 1;
						}
						if (Content [i] == 3) {
							i += 7;
							var lenght = Content [i];
							var bytebuffer = new byte[lenght];
							for (int m = 0; m < lenght; m++) {
								i += 1;
								bytebuffer [m] = Content [i];
							}
							Version = enc.GetString (bytebuffer);
							MatchValues += 1;
						}
						if (Content [i] == 4) {
							i += 5;
							var lenght = Content [i];
							OpaqueValue = new byte[lenght];
							for (int m = 0; m < lenght; m++) {
								i += 1;
								OpaqueValue [m] = Content [i];
							}
							MatchValues += 1;
						}
						if (Content [i] == 5) {
							i += 5;
							var lenght = Content [i];
							Hash = new byte[lenght];
							for (int m = 0; m < lenght; m++) {
								i += 1;
								Hash [m] = Content [i];
							}
							MatchValues += 1;
						}
						if (Content [i] == 0x01 && Content [i + 1] == 0x11) {
							i += 134;
							var lenght = (byte)((int)Content [i] - 0x01);
							var bytebuffer = new byte[lenght];
							i += 1;
							for (int m = 0; m < lenght; m++) {
								i += 1;
								bytebuffer [m] = Content [i];
							}
							timestamps.Add (enc.GetString (bytebuffer));
							i += 45;
							lenght = (byte)((int)Content [i]);
							var bytebufferAdress = new byte[lenght];
							for (int m = 0; m < lenght; m++) {
								i += 1;
								bytebufferAdress [m] = Content [i];
							}
							iapurchases.Add (enc.GetString (bytebufferAdress));
							MatchValues += 1;
						}
					} else {
						i += 1 + (int)Content [i + 1];
					}
				}
			}

			byte[] macAdress = getMacAddress ();

			// The receipt is accepted only if the stored Hash equals the SHA-1 of the MAC address,
			// then OpaqueValue, then BundleBytes, concatenated in that order.
			byte[] hashingData = macAdress.Concat (OpaqueValue).Concat (BundleBytes).ToArray ();
			SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider ();
			byte[] hashTest = sha.ComputeHash (hashingData);
			return Hash != null && Hash.SequenceEqual (hashTest);
		} else
			return false;
	}

	public virtual byte[] getMacAddress ()
	{
		// Takes the 17 characters after "ether " in the ifconfig output for en0. For example,
		// "a1:b2:c3:d4:e5:f6" splits into six hex parts, and "a1" becomes byte 161.
		string cmdOutput = Shell.shell ("/sbin/ifconfig", "en0");
		cmdOutput = cmdOutput.Substring (cmdOutput.IndexOf ("ether") + 6, 17);

		string[] macParts = cmdOutput.Split (":" [0]);

		byte[] macBytes = new byte[6];
		for (int i = 0; i < 6; ++i)
			macBytes [i] = (byte)(int.Parse (macParts [i], NumberStyles.AllowHexSpecifier) & 255);
		return macBytes;
	}

	
}
