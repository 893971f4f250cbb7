/*
 * Runs the game's About and licensing screen. OnGUI draws the license status, an email and
 * key-code dialog, and buttons for buying a license, a token pack or a monthly subscription. The
 * Buy coroutines open a PayPal Express Checkout or hosted-button page in the browser.
 * DelayedVerification polls PayPal until payment is confirmed, then VerifyPurchase asks a server
 * for the key that matches the payer's email. Pressing Unlock runs checkRegister, which finds out
 * which product the key belongs to, binds it to this machine and sets the shared static unlocked,
 * koins and expiration. Store builds (appstore) buy through Unibiller instead of PayPal.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public partial class GUIAbout : MonoBehaviour {
    /// <summary>
    /// Bound to the email text field each OnGUI pass. It is also filled from the PayPal payer
    /// address after a confirmed express checkout, and it is the input for every generatePassword
    /// call.
    /// </summary>
    private string emailString = String.Empty;
    /// <summary>
    /// Typed by the user or filled by VerifyPurchase once the server's hash matches a locally
    /// generated key. checkRegister compares it against the three product keys.
    /// </summary>
    private string keycodeString = String.Empty;

    /// <summary>
    /// Status line shared with other code. While it is non-empty, OnGUI shows it in place of the
    /// about text, the bottom purchase rows and the Buy Now button, so setting it also hides those
    /// controls.
    /// </summary>
    [NonSerialized]
    public static string messageString = String.Empty;

    [NonSerialized]
    public static string AsciiChars =
        @"                                 ! #$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[ ]^_`abcdefghijklmnopqrstuvwxyz{|}~ ";

    /// <summary>
    /// Its alignment is changed during OnGUI (centered for the version line, right-aligned for
    /// Arabic) and set back to UpperLeft later in the same pass.
    /// </summary>
    public GUIStyle CustomText;
    public GUIStyle TitleText;

    public Texture2D blackBox;

    /// <summary>
    /// True for a full license or an active subscription. OnGUI treats unlocked or koins &gt; 0 as
    /// licensed and then hides all purchase controls.
    /// </summary>
    [NonSerialized]
    public static bool unlocked;

    /// <summary>
    /// Chooses the store flow: purchases go through Unibiller, the PayPal registration dialog is
    /// skipped, and getMacAddress returns the device identifier.
    /// </summary>
    [NonSerialized]
    public static bool appstore;

    /// <summary>
    /// Set only when Unlock is pressed on one of four desktop platforms. It is sent as the OS field
    /// at registration and appended to the support email subject, and stays null until then.
    /// </summary>
    [NonSerialized]
    public static string theplatform;

    /// <summary>
    /// Endpoint checkRegister uses for plain game-license keys. Its plain-text reply is the machine
    /// id bound to the key, "Unassigned", or empty.
    /// </summary>
    [NonSerialized]
    public static string themaddress = "https://www.quabetix.com/pppelmfhustyeurmnv/SQLCheck.php";

    /// <summary>
    /// Filled by getMacAddress just before checkRegister starts. A server reply equal to it, or to
    /// the device identifier, counts as this machine.
    /// </summary>
    [NonSerialized]
    public static string themacaddress;

    /// <summary>
    /// Remaining pay-per-play tokens. Any positive value grants access like unlocked, and
    /// checkRegister sets it from the token server's count.
    /// </summary>
    [NonSerialized]
    public static int koins;

    [NonSerialized]
    public static bool coincharged;


    /// <summary>
    /// Endpoint for token keys. Its reply carries the bound machine id and the token count.
    /// </summary>
    [NonSerialized]
    public static string thepaddress = "https://www.quabetix.com/pppelmfhustyeurmnv/PPPCheck.php";

    [NonSerialized]
    public static string theppaddress = "https://www.quabetix.com/pppelmfhustyeurmnv/PPPSubs.php";

    /// <summary>
    /// Endpoint for subscription keys. Its reply carries the bound machine id, the expiry date text
    /// and a validity flag.
    /// </summary>
    [NonSerialized]
    public static string thesaddress = "https://www.quabetix.com/pppelmfhustyeurmnv/MSSCheck.php";

    /// <summary>
    /// Expiry date text from the subscription server. While it is empty, OnGUI shows the game title
    /// and version instead of the expiry line.
    /// </summary>
    [NonSerialized]
    public static string expiration = "";

    /// <summary>
    /// VerifyPurchase posts the email here to get back a hash of the key for that purchase.
    /// </summary>
    [NonSerialized]
    public static string datesaddress = "http://www.quabetix.com/pppelmfhustyeurmnv/SQLCheckDates2.php";

    /// <summary>
    /// Body text drawn in the message area when no status message, cancel button or verified
    /// checkout is active.
    /// </summary>
    private String theabouttext;
    /// <summary>
    /// Upward shift, in GUI units, for the about-text label; it is 30 in the registration dialog
    /// and 0 when licensed.
    /// </summary>
    private int textposition;

    /// <summary>
    /// Last server reply. checkRegister and the three *Registration coroutines share it, and
    /// "Error" marks a failed request.
    /// </summary>
    private String theresult;

    public GUISkin skinrest;

    /// <summary>
    /// Start runs once as a coroutine. It resets the stored VT counter to 0, so verifyTries starts
    /// at 0 every session. It builds the PayPal caller, then fetches a remote text flag that
    /// decides whether express checkout is used.
    /// </summary>
    public IEnumerator Start() {
        messageString = String.Empty;
        PlayerPrefs.SetInt("VT", 0);
        verifyTries = PlayerPrefs.GetInt("VT", 0);

        // PayPalAPI is assigned before the first yield, so it exists by the time any Buy button
        // can be pressed. A press before the flag download finishes sees useXC still false and
        // takes the hosted-button path.
        PayPalAPI = new PayPalLibrary.PayPalAPICaller();
        PayPalAPI.ReturnMessage = string.Empty;
        PayPalAPI.Sandbox = false;
        PayPalAPI.SetCredentials("YOUR_PAYPAL_API_USERNAME", "YOUR_PAYPAL_API_PASSWORD",
                                 "YOUR_PAYPAL_API_SIGNATURE");

        WWW urlUseXC = new WWW("http://www.quabetix.com/Payment/UseExpressCheckout.txt");
        yield return urlUseXC;
        // useXC becomes true only when the download succeeds and its text is exactly "true". An
        // error or any other text leaves it false.
        if (!String.IsNullOrEmpty(urlUseXC.error)) useXC = false;
        else if (urlUseXC.text == "true") useXC = true;

        // Linux always uses the hosted-button flow, whatever the remote flag says.
        if (Application.platform == RuntimePlatform.LinuxPlayer) useXC = false;
    }

    private PayPalLibrary.PayPalAPICaller PayPalAPI;
    private string buyURL;

    /// <summary>
    /// Email plus key code as of the previous Update, used to notice when both fields have just
    /// been emptied.
    /// </summary>
    private string prevCredentials = String.Empty;
    /// <summary>
    /// True when purchases should use Express Checkout. A failed checkout sets it to false for the
    /// rest of the session.
    /// </summary>
    private bool useXC;
    /// <summary>
    /// True from the start of an express checkout until it is confirmed or fails. While it is set,
    /// Update neither clears the message nor shows the Verify button.
    /// </summary>
    private bool XCstarted;
    private bool showXCVerify;
    /// <summary>
    /// Shows the Verify button next to the email field and narrows that field so the button fits.
    /// </summary>
    private bool showRegVerify;
    /// <summary>
    /// Number of VerifyPurchase requests this session. A request is refused once it exceeds 9, so
    /// at most 10 go out.
    /// </summary>
    private int verifyTries;
    /// <summary>
    /// Set by VerifyXCPurchase on confirmed payment. It ends DelayedVerification's polling loop and
    /// hides the Buy Now button and about text.
    /// </summary>
    private bool XCverified;

    /// <summary>
    /// Field widths drop from 480 to 350 while a button sits to their right.
    /// </summary>
    private int emailFieldWidth = 480;
    private int keycodeFieldWidth = 480;

    /// <summary>
    /// Buys the game license. With useXC it clears the fields and shows a "please return" message,
    /// then yields one frame so the message renders before ExpressCheckout runs inline in this
    /// coroutine.
    /// </summary>
    public IEnumerator BuyNow() {
        if (useXC) {
            XCstarted = true;

            emailString = String.Empty;
            keycodeString = String.Empty;
            XCverified = false;

            messageString = LanguageManager.GetText("AboutPleaseReturn");
            yield return null;

            PayPalAPI.ReturnMessage = string.Empty;
            bool success = false;

            // An exception from the PayPal call is logged and treated like a false result, with a
            // connectivity message shown.
            try {

                success = PayPalAPI.ExpressCheckout("http://www.quabetix.com/ThankYou/XCthankyou.php",
                                                                  "http://www.quabetix.com/ThankYou/cancel.html", "Backgammon Game", "4.95", "USD", true);

            }
            catch (Exception e) {
                Debug.Log(e);
                success = false;
                messageString = LanguageManager.GetText("AboutConnectivityError");

            }

            if (success) {
                // On success, ReturnMessage holds the PayPal redirect URL, and the commit action
                // parameter is appended before opening it.
                buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
            }
            else {
                // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the pause
                // near 2 real seconds. At timeScale 0.5 it waits 1 scaled second, which is 2 real
                // seconds. After the pause the error is cleared and the hosted-button page is used
                // instead.
                yield return new WaitForSeconds(2 * Time.timeScale);
                messageString = string.Empty;
                buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_LICENSE_BUTTON_ID";
                useXC = false;
                XCstarted = false;
            }
        }
        else buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_LICENSE_BUTTON_ID";

        // Linux opens the URL through Shell with xdg-open; other platforms use
        // Application.OpenURL.
        if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", buyURL); else Application.OpenURL(buyURL);

        // Polling starts only if express checkout is still active. The amount string must match
        // the one passed to ExpressCheckout because ConfirmPayment is called with it.
        if (useXC) StartCoroutine(DelayedVerification("4.95"));
    }

    /// <summary>
    /// Same flow as BuyNow for the 10-token pack at 0.99 USD, with its own hosted-button fallback.
    /// </summary>
    public IEnumerator BuyTokens() {
        if (useXC) {
            XCstarted = true;

            emailString = String.Empty;
            keycodeString = String.Empty;
            XCverified = false;


            messageString = LanguageManager.GetText("AboutPleaseReturn");
            yield return null;

           PayPalAPI.ReturnMessage = string.Empty;
           bool success = false;

            try {

                success = PayPalAPI.ExpressCheckout("http://www.quabetix.com/ThankYou/XCthankyou.php",
                                                                  "http://www.quabetix.com/ThankYou/cancel.html", "10 Tokens Package", "0.99", "USD", true);

            }
            catch (Exception e) {
                Debug.Log(e);
                success = false;
                messageString = LanguageManager.GetText("AboutConnectivityError");

            }

            if (success) {
                buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
            }
            else {
                yield return new WaitForSeconds(2 * Time.timeScale);
                messageString = string.Empty;
                buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_TOKENS_BUTTON_ID";
                useXC = false;
                XCstarted = false;
            }

        }
        else buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_TOKENS_BUTTON_ID";

        if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", buyURL); else Application.OpenURL(buyURL);

        if (useXC) StartCoroutine(DelayedVerification("0.99"));
    }

    /// <summary>
    /// Same flow as BuyNow for the monthly subscription at 9.95 USD.
    /// </summary>
    public IEnumerator BuySubscription() {
        if (useXC) {
            XCstarted = true;

            emailString = String.Empty;
            keycodeString = String.Empty;
            XCverified = false;


            messageString = LanguageManager.GetText("AboutPleaseReturn");
            yield return null;

            PayPalAPI.ReturnMessage = string.Empty;
            bool success = false;

            try {

                success = PayPalAPI.ExpressCheckout("http://www.quabetix.com/ThankYou/XCthankyou.php",
                                                                  "http://www.quabetix.com/ThankYou/cancel.html", "Monthly Subscription", "9.95", "USD", true);

            }
            catch (Exception e) {
                Debug.Log(e);
                success = false;
                messageString = LanguageManager.GetText("AboutConnectivityError");

            }

            if (success) {
                buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
            }
            else {
                yield return new WaitForSeconds(2 * Time.timeScale);
                messageString = string.Empty;
                buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_SUBSCRIPTION_BUTTON_ID";
                useXC = false;
                XCstarted = false;
            }

        }
        else buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_SUBSCRIPTION_BUTTON_ID";

        if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", buyURL); else Application.OpenURL(buyURL);

        if (useXC) StartCoroutine(DelayedVerification("9.95"));
    }

    /// <summary>
    /// Tracks whether the game window has focus. DelayedVerification uses it to tell that the
    /// player came back before paying.
    /// </summary>
    private bool appFocus;

    public void OnApplicationFocus(bool focus) {
        appFocus = focus;
    }

    /// <summary>
    /// Waits 8 scaled seconds for the browser checkout, then calls VerifyXCPurchase every 2
    /// seconds. The loop exits only when VerifyXCPurchase sets XCverified; pressing Cancel reloads
    /// the About level and ends it.
    /// </summary>
    public IEnumerator DelayedVerification(string value) {
        yield return new WaitForSeconds(8 * Time.timeScale);

        while (!XCverified) {
            yield return new WaitForSeconds(2 * Time.timeScale);
            VerifyXCPurchase(value);

            // If the game has focus again while payment is still unconfirmed, the player is told
            // the purchase is unfinished and a Cancel button is offered.
            if (appFocus) {
                messageString = LanguageManager.GetText("AboutUnfinishedPurchase");
                showCancel = true;
            }
        }

        if (XCverified) {
            // After confirmation it waits 8 more seconds, then copies the PayPal payer address
            // into the email field and runs VerifyPurchase so the server can return the key for
            // that email.
            messageString = LanguageManager.GetText("AboutVerifyingEmail");
            yield return new WaitForSeconds(8 * Time.timeScale);
            emailString = PayPalAPI.Address;

            StartCoroutine(VerifyPurchase());
            showRegVerify = true;
        }
    }

    /// <summary>
    /// Makes synchronous PayPal calls. GetShippingDetails fills Address; while Address is empty it
    /// returns with no change, so the caller keeps polling.
    /// </summary>
    public void VerifyXCPurchase(string value) {
        PayPalAPI.ReturnMessage = string.Empty;
        if (PayPalAPI.GetShippingDetails()) {
            if (String.IsNullOrEmpty(PayPalAPI.Address)) return;

            PayPalAPI.ReturnMessage = string.Empty;
            // ConfirmPayment must succeed for the given amount before XCverified is set. A refusal
            // clears emailString and polling continues.
            if (PayPalAPI.ConfirmPayment(value, "USD")) {
                showXCVerify = false;
                XCstarted = false;
                XCverified = true;
            }
            else {
                emailString = string.Empty;
            }
        }
    }

    /// <summary>
    /// Asks the server for the key tied to emailString and fills keycodeString only when the
    /// returned hash matches a key generated locally.
    /// </summary>
    public IEnumerator VerifyPurchase() {
        if (verifyTries > 9) {
            messageString = LanguageManager.GetText("AboutManyAttempts");
            yield break;
        }

        // "Verifying..." is appended only when a message is already shown. With an empty message
        // nothing is displayed during the request.
        if (messageString != String.Empty)
            messageString += "\n" + LanguageManager.GetText("AboutVerifying") + "...";

        verifyTries++;

        // Guards against integer wrap-around, resetting the counter to 1 if the increment
        // overflowed.
        if (verifyTries < 0) verifyTries = 1;

        PlayerPrefs.SetInt("VT", verifyTries);

        WWWForm myform = new WWWForm();
        myform.AddField("id", "null");
        myform.AddField("Game", "Backgammon");
        myform.AddField("Email", emailString);
        // The Hash field is Md5.Md5Sum of the email joined with a fixed string, sent with the
        // email in the same form.
        myform.AddField("Hash", Md5.Md5Sum(emailString + "YOUR_HASH_SALT"));
        WWW check_post = new WWW(datesaddress, myform);
        yield return check_post;

        if (!String.IsNullOrEmpty(check_post.error)) {
            messageString = LanguageManager.GetText("AboutInternetVerify");
        }
        else {
            // Error replies start with "Error. ", so Substring(7) removes those 7 characters.
            // "Error. Your subscription has expired" becomes "Your subscription has expired",
            // which the checks below map to localized text.
            if (check_post.text.Contains("Error.")) {
                messageString = check_post.text.Substring(7);

                if (messageString.Contains("There is no purchase from this email address")) {
                    messageString = LanguageManager.GetText("AboutEarlyVerification");
                    // A "no purchase yet" reply usually means the payment is not recorded yet, so
                    // this attempt is given back and not counted against the limit.
                    verifyTries--;
                }
                if (messageString.Contains("A purchase from this email address was not made today"))
                    messageString = LanguageManager.GetText("AboutLateVerification");
                if (messageString.Contains("Your subscription has expired"))
                    messageString = LanguageManager.GetText("AboutSubExpired");
                if (messageString.Contains("Tokens for this email address were not added today"))
                    messageString = LanguageManager.GetText("AboutTokensLateVerification");
                if (messageString.Contains("There is no purchase from this email address"))
                    messageString = LanguageManager.GetText("AboutNoPurchaseVerification");
                if (messageString.Contains("There was an error verifying your purchase"))
                    messageString = LanguageManager.GetText("AboutError001");

            }
            else {
                string keytemp;

                // "License Verified." plus a space is 18 characters, so Substring(18) is the hash
                // that follows. The key is accepted only if it equals Md5.Md5Sum of
                // generatePassword(email, "Backgammon").
                if (check_post.text.Contains("License Verified.")) {
                    keytemp = generatePassword(emailString, "Backgammon");

                    if (check_post.text.Substring(18) == Md5.Md5Sum(keytemp)) {
                        keycodeString = keytemp;
                        messageString = LanguageManager.GetText("AboutThanksUnlock");
                    }
                    else messageString = LanguageManager.GetText("AboutError001");
                }
                else if (check_post.text.Contains("Subscription Verified.")) {
                    keytemp = generatePassword(emailString, "Subscription");

                    // "Subscription Verified." is 22 characters plus a space, so the hash starts
                    // at index 23.
                    if (check_post.text.Substring(23) == Md5.Md5Sum(keytemp)) {
                        keycodeString = keytemp;
                        messageString = LanguageManager.GetText("AboutThanksUnlock");
                    }
                    else messageString = LanguageManager.GetText("AboutError001");
                }
                else if (check_post.text.Contains("Tokens Verified.")) {
                    keytemp = generatePassword(emailString, "PayPerPlay");

                    // "Tokens Verified." is 16 characters plus a space, so the hash starts at
                    // index 17.
                    if (check_post.text.Substring(17) == Md5.Md5Sum(keytemp)) {
                        keycodeString = keytemp;
                        messageString = LanguageManager.GetText("AboutThanksUnlock");
                    }
                    else messageString = LanguageManager.GetText("AboutError001");
                }
                else messageString = LanguageManager.GetText("AboutError002");

            }
        }
    }

    /// <summary>
    /// Command+L clears unlocked and koins for this session.
    /// </summary>
    public void Update() {
        if (Input.GetKeyDown("l")) {
            if (Input.GetKey("left cmd") || Input.GetKey("right cmd")) {
                unlocked = false;
                koins = 0;
            }
        }

        // When both fields go from non-empty to empty outside an express checkout, the message and
        // the Verify button are cleared.
        if (prevCredentials != string.Empty && (emailString + keycodeString) == string.Empty && !XCstarted) {
            messageString = string.Empty;
            if (showRegVerify) showRegVerify = false;
        }

        // Shows Verify once the email looks like an address (more than 6 characters, with "@" and
        // ".") while no key is entered.
        if (!showRegVerify && emailString.Length > 6 && emailString.Contains("@") && emailString.Contains(".") &&
            keycodeString == string.Empty && !XCstarted) showRegVerify = true;

        // Stored last so the next frame compares against this frame's field contents.
        prevCredentials = emailString + keycodeString;
    }

    /// <summary>
    /// Layout width and height in GUI units, either the real screen size or the scaled virtual size
    /// set in OnGUI.
    /// </summary>
    int maxwidth;
    int maxheight;

    /// <summary>
    /// Set when a purchase starts or a checkout stalls. It swaps Buy Now for Cancel and hides the
    /// about text.
    /// </summary>
    private bool showCancel;

    /// <summary>
    /// Draws the whole About screen each GUI pass. Licensed players see their status; others get
    /// the store buttons or the email/key dialog, then the message or purchase rows, then contact
    /// links.
    /// </summary>
    public void OnGUI() {
        maxwidth = Screen.width;
        maxheight = Screen.height;

        if (Screen.width < GUISettingss.widthLimit ||
            (Application.platform == RuntimePlatform.IPhonePlayer ||
             Application.platform == RuntimePlatform.Android)) {
            // On narrow screens and on mobile, the GUI is scaled uniformly by Screen.width /
            // widthLimit, so layout code always works in a widthLimit-wide space. For a limit of
            // 1024 and a 512x384 screen, the scale is 0.5, maxwidth 1024 and maxheight 768.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)),
                                       new Vector3(1f * Screen.width / GUISettingss.widthLimit,
                                                   1f * Screen.width / GUISettingss.widthLimit, 1));

            maxwidth = GUISettingss.widthLimit;
            maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
        }

        GUI.skin = skinrest;

        // Licensed view. The token count or subscription expiry is shown only when the camera
        // aspect is below 2, and expiry only when there are no tokens.
        if (unlocked || koins > 0) {
            textposition = 0;

            if (Camera.main.aspect < 2f) {
                if (koins > 0)
                    GUI.Label(new Rect(maxwidth / 2 - 200, 80, 400, 50), koins + " " + LanguageManager.GetText("Tokens"),
                              TitleText);
                if (koins == 0 && unlocked && expiration != string.Empty)
                    GUI.Label(
                        new Rect(maxwidth / 2 - 300, 80, 600, 50),
                        LanguageManager.GetText("Subscription expires on") + " " + expiration, TitleText);
            }

            theabouttext = LanguageManager.GetText("AboutThankYou");
        }
        else {
            #region In App Purchases

            // Store Cancel button. Reloading the About level restarts this component and drops any
            // pending purchase message.
            if (appstore && messageString != String.Empty &&
                showCancel) {
                if (GUI.Button(new Rect(maxwidth / 2 - 60, maxheight / 2 - 30, 120, 60),
                               LanguageManager.GetText("Cancel"))) Application.LoadLevel("About");
            }

            // Store view with no message: offers the license through Unibiller item 0. The English
            // message it sets hides this button on the next pass.
            if (appstore && !unlocked && messageString == String.Empty) {
                textposition = 10;
                theabouttext = LanguageManager.GetText("AboutPurchaseLicense");

                if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 - 30, 120, 60),
                               LanguageManager.GetText("Buy Now"))) {
                    showCancel = true;
                    messageString =
                        "Purchasing a game license.\nPlease wait while the transaction is processed.";
                    Unibiller.initiatePurchase(UnibillHelper.items[0], string.Empty);
                }
            }
            else {
                #region RegDialog

                // Registration dialog, used only outside the store build.
                if (!appstore) {
                    #region Backdrop

                    GUI.DrawTexture(new Rect(maxwidth / 2 - 400, maxheight / 2 - 500, 800, 800), blackBox,
                                    ScaleMode.ScaleToFit, false, 0);

                    #endregion

                    #region Email Field

                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 - 250, 140, 60),
                              LanguageManager.GetText("Email"), CustomText);
                    GUI.SetNextControlName("email");
                    // GUI.TextField returns the edited text every pass, so typing rewrites
                    // emailString directly.
                    emailString = GUI.TextField(new Rect(maxwidth / 2 - 240, maxheight / 2 - 220, emailFieldWidth, 60),
                                                emailString);

                    #endregion

                    #region KeyCode Field

                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 - 150, 180, 60),
                              LanguageManager.GetText("Key Code"), CustomText);
                    GUI.SetNextControlName("keycode");

                    keycodeString = GUI.TextField(
                        new Rect(maxwidth / 2 - 240, maxheight / 2 - 120, keycodeFieldWidth, 60), keycodeString);

                    #endregion

                    #region Verify Button

                    if (showRegVerify) {
                        emailFieldWidth = 350;

                        // Verify repeats a lighter email check (at least 7 characters and an "@")
                        // before starting VerifyPurchase.
                        if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 - 220, 120, 60),
                                       LanguageManager.GetText("Verify"))) {
                            if (emailString == String.Empty || emailString.Length < 7 || !emailString.Contains("@"))
                                messageString = LanguageManager.GetText("AboutValidAddress");
                            else StartCoroutine(VerifyPurchase());
                        }
                    } else {
                        emailFieldWidth = 480;
                    }

                    #endregion
                    
                    #region Unlock Button
                    

                    // Unlock is offered only when both fields have text.
                    if (emailString != String.Empty && keycodeString != String.Empty) {
                        keycodeFieldWidth = 350;

                        if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 - 120, 120, 60),
                                       LanguageManager.GetText("Unlock"))) {
                            messageString = String.Empty;
                            // Spaces and newlines are removed from both fields, so pasted keys and
                            // addresses still compare equal to generated ones.
                            emailString = emailString.Trim();
                            emailString = emailString.Replace(" ", String.Empty);
                            emailString = emailString.Replace("\n", String.Empty);
                            keycodeString = keycodeString.Trim();
                            keycodeString = keycodeString.Replace(" ", String.Empty);
                            keycodeString = keycodeString.Replace("\n", String.Empty);

                            // A key shorter than 30 characters, or an email shorter than 7
                            // characters or without "@", is rejected before any key is generated.
                            if (emailString.Length < 7 || !emailString.Contains("@") || keycodeString.Length < 30)
                                messageString = LanguageManager.GetText("AboutFillFields");
                            else {
                                // Only these four platforms set theplatform; on any other it keeps
                                // its previous value.
                                if (Application.platform == RuntimePlatform.OSXEditor)
                                    theplatform = "Mac OS X - Editor";
                                if (Application.platform == RuntimePlatform.OSXPlayer) theplatform = "Mac OS X";
                                if (Application.platform == RuntimePlatform.WindowsPlayer)
                                    theplatform = "Windows";
                                if (Application.platform == RuntimePlatform.LinuxPlayer) theplatform = "Linux";

                                #region Verify Code

                                // The key is first checked locally against all three product keys
                                // for this email. Only a match leads to a network call.
                                string subsKeyTemp = generatePassword(emailString, "Subscription");
                                string theKey1 = generatePassword(emailString, "Backgammon");
                                string tokensKeyTemp = generatePassword(emailString, "PayPerPlay");

                                if (theKey1 != keycodeString && tokensKeyTemp != keycodeString && subsKeyTemp != keycodeString)
                                {
                                    messageString = LanguageManager.GetText("AboutInvalidCredentials");
                                    unlocked = false;
                                }
                                else {
                                    // The machine id is read before checkRegister runs, because
                                    // checkRegister compares server replies against it.
                                    themacaddress = getMacAddress();

                                    StartCoroutine(checkRegister());
                                }

                                #endregion
                            }
                        }
                    }
                    else {
                        keycodeFieldWidth = 480;
                    }

                    #endregion

                    #region Cancel and Buy Now Buttons

                    textposition = 30;
                    theabouttext = LanguageManager.GetText("AboutPurchaseLicense");

                    // While showCancel is set, Cancel takes Buy Now's place. Buy Now is also
                    // hidden once checkout is verified or a message is showing.
                    if (showCancel) {
                        if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 - 30, 120, 60),
                                    LanguageManager.GetText("Cancel"))) Application.LoadLevel("About");
                    } else if (!XCverified && messageString == String.Empty) {
                        if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 - 30, 120, 60),
                                   LanguageManager.GetText("Buy Now"))) StartCoroutine(BuyNow());
                    }

                    #endregion
                }

                #endregion
            }

            #endregion
        }


        #region Version

        // The title and version appear only without a subscription expiry or tokens, and the
        // aspect thresholds drop them on wider screens.
        if (expiration == string.Empty && koins < 1) {
            if (Camera.main.aspect < 1.9f)
                GUI.Label(new Rect(maxwidth / 2 - 100, 80, 200, 40), "Backgammon", TitleText);
            if (Camera.main.aspect < 1.8f) {
                // Centered just for the version label, then set back to UpperLeft.
                CustomText.alignment = TextAnchor.UpperCenter;

                if (!unlocked)
                    GUI.Label(new Rect(maxwidth / 2 - 100, 110, 200, 40),
                              LanguageManager.GetText("Trial Version") + " " + PlayIntroSound.gameversion, CustomText);
                else
                    GUI.Label(new Rect(maxwidth / 2 - 100, 110, 200, 40),
                              LanguageManager.GetText("Version") + " " + PlayIntroSound.gameversion, CustomText);

                CustomText.alignment = TextAnchor.UpperLeft;
            }
        }

        #endregion

        #region Message

        // Arabic text is right-aligned; UpperLeft is restored at the end of the bottom-section
        // branch.
        if (LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic")
            CustomText.alignment = TextAnchor.UpperRight;

        if (!showCancel && !XCverified && messageString == String.Empty)
            GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 - 0 - textposition, 340, 300), theabouttext,
                      CustomText);

        #endregion

        #region Unlock Button, Restore Purchases and Text on the Bottom

        // A non-empty message takes the place of every bottom row.
        if (messageString != String.Empty)
            GUI.Label(new Rect(maxwidth / 2 - 400, maxheight / 2 + 100, 800, 60), messageString, TitleText);
        else {
            // Licensed players have no purchase rows, so the contact, website and support rows
            // move up 140 units. The contact row then sits at maxheight/2 + 60, where the token
            // row would be.
            int extrapos = 140;

            if (!unlocked && koins == 0) {
                extrapos = 0;

                // Token purchase goes through Unibiller item 1 in the store build and through
                // BuyTokens otherwise.
                if (appstore) {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 60, 340, 40),
                              LanguageManager.GetText("AboutPurchaseTokensStore"), CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 40, 120, 60),
                                   LanguageManager.GetText("Tokens"))) {
                        showCancel = true;
                        messageString =
                            "Purchasing 10 Tokens (10 game sessions). \nPlease wait while the transaction is processed.";
                        Unibiller.initiatePurchase(UnibillHelper.items[1], string.Empty);
                    }
                }
                else {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 60, 340, 40),
                              LanguageManager.GetText("AboutPurchaseTokens"), CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 40, 120, 60),
                                   LanguageManager.GetText("Tokens"))) StartCoroutine(BuyTokens());
                }

                // Subscription purchase goes through Unibiller item 2 in the store build and
                // through BuySubscription otherwise.
                if (appstore) {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 130, 340, 40),
                              LanguageManager.GetText("AboutPurchaseSubscriptionStore"), CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 110, 120, 60),
                                   LanguageManager.GetText("Subscribe"))) {
                        showCancel = true;
                        messageString =
                            "Purchasing a non-renewable subscription for one month. \nPlease wait while the transaction is processed.";
                        Unibiller.initiatePurchase(UnibillHelper.items[2], string.Empty);
                    }
                }
                else {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 130, 340, 40),
                              LanguageManager.GetText("AboutPurchaseSubscription"), CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 110, 120, 60),
                                   LanguageManager.GetText("Subscribe"))) StartCoroutine(BuySubscription());
                }

            }

            // Restore Purchases replaces the contact row only in the unlicensed store view.
            if (appstore && !unlocked && koins == 0) {
                GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 200, 340, 60),
                          LanguageManager.GetText("AboutRestorePurchases"), CustomText);
                if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 180, 120, 60),
                               LanguageManager.GetText("Restore"))) Unibiller.restoreTransactions();
            }
            else {
                GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 200 - extrapos, 340, 40),
                          LanguageManager.GetText("AboutSendEmail") + " info@quabetix.com.", CustomText);
                if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 180 - extrapos, 120, 60),
                               LanguageManager.GetText("Email"))) {
                    // The mail subject carries theplatform, which is null unless Unlock was
                    // pressed.
                    if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", "mailto:info@quabetix.com?subject=Backgammon-" + theplatform); else Application.OpenURL("mailto:info@quabetix.com?subject=Backgammon-" + theplatform);
                }
            }

            // The website and support rows are drawn only for licensed players (unlocked or
            // tokens).
            if (Camera.main.aspect < 2f || extrapos > 0) {
                if (unlocked || koins > 0) {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 270 - extrapos, 340, 40),
                              LanguageManager.GetText("AboutMoreGames") + " www.quabetix.com.", CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 250 - extrapos, 120, 60),
                                   LanguageManager.GetText("Website"))) {
                        if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", "http://www.quabetix.com/"); else Application.OpenURL("http://www.quabetix.com/");
                    }
                }
            }
            if (Camera.main.aspect < 1.65f || extrapos > 0) {
                if (unlocked || koins > 0) {
                    GUI.Label(new Rect(maxwidth / 2 - 240, maxheight / 2 + 340 - extrapos, 340, 40),
                              LanguageManager.GetText("AboutSupport"), CustomText);
                    if (GUI.Button(new Rect(maxwidth / 2 + 120, maxheight / 2 + 320 - extrapos, 120, 60),
                                   LanguageManager.GetText("Support"))) {
                        if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", "http://www.quabetix.com/Support/index.html"); else Application.OpenURL("http://www.quabetix.com/Support/index.html");
                    }
                }
            }

            CustomText.alignment = TextAnchor.UpperLeft;
        }

        #endregion
    }

    /// <summary>
    /// Binds a game-license key to this device by posting the key, OS and
    /// SystemInfo.deviceUniqueIdentifier. It stores the reply in theresult, or "Error" if the
    /// request fails.
    /// </summary>
    public IEnumerator gameRegistration() {
        WWWForm myform = new WWWForm();
        myform.AddField("id", "null");
        myform.AddField("Game", "Backgammon");
        myform.AddField("OS", theplatform);
        myform.AddField("Key", keycodeString);
        myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);

        WWW registration_post = new WWW("http://www.quabetix.com/pppelmfhustyeurmnv/SQLMod.php", myform);

        yield return registration_post;

        if (!String.IsNullOrEmpty(registration_post.error)) {
            messageString = LanguageManager.GetText("AboutInternetRegister");
            theresult = "Error";
        }
        else theresult = registration_post.text;
    }

    /// <summary>
    /// Same binding request for token keys, sent to the pay-per-play endpoint without a Game field.
    /// </summary>
    public IEnumerator PPPRegistration() {
        WWWForm myform = new WWWForm();
        myform.AddField("id", "null");
        myform.AddField("OS", theplatform);
        myform.AddField("Key", keycodeString);
        myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);

        WWW registration_post = new WWW("http://www.quabetix.com/pppelmfhustyeurmnv/PPPMod.php", myform);

        yield return registration_post;

        if (!String.IsNullOrEmpty(registration_post.error)) {
            messageString = "AboutInternetFinish";
            theresult = "Error";
        }
        else theresult = registration_post.text;
    }

    /// <summary>
    /// Same binding request for subscription keys, sent to the subscription endpoint.
    /// </summary>
    public IEnumerator MSSRegistration() {
        WWWForm myform = new WWWForm();
        myform.AddField("id", "null");
        myform.AddField("OS", theplatform);
        myform.AddField("Key", keycodeString);
        myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);

        WWW registration_post = new WWW("http://www.quabetix.com/pppelmfhustyeurmnv/MSSMod.php", myform);

        yield return registration_post;

        if (!String.IsNullOrEmpty(registration_post.error)) {
            messageString = "AboutInternetFinish";
            theresult = "Error";
        }
        else theresult = registration_post.text;
    }

    /// <summary>
    /// Chooses the server by which generated key equals keycodeString: subscription, then tokens,
    /// otherwise the game license. Each branch reads the machine id bound to the key and unlocks
    /// when it is this machine or "Unassigned".
    /// </summary>
    public IEnumerator  checkRegister(){
            string subsKeyTemp = generatePassword(emailString, "Subscription");

            if (subsKeyTemp == keycodeString) {
                WWWForm subsform = new WWWForm();
                subsform.AddField("id", "null");
                subsform.AddField("Key", keycodeString);

                WWW macaddress_post = new WWW(thesaddress, subsform);

                yield return macaddress_post;
                string tempdate = null;
                string validity = null;

                if (!String.IsNullOrEmpty(macaddress_post.error)) {
                    messageString = LanguageManager.GetText("AboutInternetRegister");
                    theresult = "Error";
                }
                else {
                    theresult = macaddress_post.text;

                    // The reply is split into fields by removing "<br" and splitting on '>'.
                    // "<br>id<br>d<br>v" becomes ">id>d>v", giving ["", "id", "d", "v"]: machine
                    // id, expiry text and validity.
                    if (theresult != null && theresult != string.Empty) {
                        theresult = theresult.Replace("<br", string.Empty);
                        string[] subslines = theresult.Split(">"[0]);
                        theresult = subslines[1];
                        tempdate = subslines[2];
                        validity = subslines[3];
                    }
                }

                // If no reply was stored, the request is retried once after 2 seconds.
                if (theresult == null) {
                    yield return new WaitForSeconds(2);
                    macaddress_post = new WWW(thesaddress, subsform); yield return macaddress_post;

                    if (!String.IsNullOrEmpty(macaddress_post.error)) {
                        messageString = LanguageManager.GetText("AboutInternetRegister");
                        theresult = "Error";
                    }
                    else {
                        theresult = macaddress_post.text;

                        if (theresult != null && theresult != string.Empty) {
                            theresult = theresult.Replace("<br", string.Empty);
                            string[] subslines = theresult.Split(">"[0]);
                            theresult = subslines[1];
                            tempdate = subslines[2];
                            validity = subslines[3];
                        }
                    }
                }

                if (theresult == null) messageString = LanguageManager.GetText("AboutPleaseWait");

                if (theresult == string.Empty) messageString = LanguageManager.GetText("AboutNotRegistered");

                // An "EXPIRED" validity flag overrides every other outcome for a subscription.
                if (validity == "EXPIRED") messageString = LanguageManager.GetText("AboutSubExpired");
                else {
                    if (theresult == "Unassigned") {
                        // StartCoroutine runs MSSRegistration only up to its first yield, so the
                        // check below still sees this method's reply. Unlocking goes ahead while
                        // the binding request is still in flight.
                        StartCoroutine(MSSRegistration());

                        if (theresult != "Error") {
                            unlocked = true;
                            expiration = tempdate;

                            // Email and key are saved to PlayerPrefs under "Email" and "KeyCode"
                            // whenever access is granted.
                            PlayerPrefs.SetString("Email", emailString);
                            PlayerPrefs.SetString("KeyCode", keycodeString);
                            PlayerPrefs.Save();
                        }
                    }

                    if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier) {
                        unlocked = true;
                        expiration = tempdate;

                        PlayerPrefs.SetString("Email", emailString);
                        PlayerPrefs.SetString("KeyCode", keycodeString);
                        PlayerPrefs.Save();
                    }
                }

                // Any other non-empty reply is another machine's id, meaning the key is already
                // bound elsewhere.
                if (theresult != "Error" && theresult != null && theresult != themacaddress &&
                    theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty &&
                    theresult != "Unassigned")
                    messageString = LanguageManager.GetText("AboutAnotherComputer");
            }
            else {
                string kointemp = generatePassword(emailString, "PayPerPlay");

                if (kointemp == keycodeString) {
                    // Tokens are zeroed first, so a failed lookup leaves none.
                    koins = 0;
                    int tempkoins = 0;

                    WWWForm pppform = new WWWForm();
                    pppform.AddField("id", "null");
                    pppform.AddField("Key", keycodeString);

                    WWW macaddress_post = new WWW(thepaddress, pppform);

                    yield return macaddress_post;

                    if (!String.IsNullOrEmpty(macaddress_post.error)) {
                        messageString = LanguageManager.GetText("AboutInternetRegister");
                        theresult = "Error";
                    }
                    else {
                        theresult = macaddress_post.text;
                        if (theresult != null && theresult != string.Empty) {
                            theresult = theresult.Replace("<br", string.Empty);
                            string[] lines = theresult.Split(">"[0]);
                            theresult = lines[1];
                            // The second field is the remaining token count. Int32.Parse throws on
                            // non-numeric text, which ends the coroutine.
                            tempkoins = Int32.Parse(lines[2]);
                        }
                    }

                    if (theresult == null) {
                        yield return new WaitForSeconds(2);
                            macaddress_post = new WWW(thepaddress, pppform); yield return macaddress_post;

                            if (!String.IsNullOrEmpty(macaddress_post.error)) {
                                messageString = LanguageManager.GetText("AboutInternetRegister");
                                theresult = "Error";
                            }
                            else {
                                theresult = macaddress_post.text;
                                if (theresult != null && theresult != string.Empty) {
                                    theresult = theresult.Replace("<br", string.Empty);
                                    string[] lines = theresult.Split(">"[0]);
                                    theresult = lines[1];
                                    tempkoins = Int32.Parse(lines[2]);
                                }
                            }
                        }

                        if (theresult == null) {
                            print(theresult);
                            messageString = LanguageManager.GetText("AboutPleaseWait");
                        }

                        if (theresult == string.Empty) messageString = LanguageManager.GetText("AboutNotRegistered");

                        if (theresult == "Unassigned") {
                            StartCoroutine(PPPRegistration());

                            if (theresult != "Error") {
                                // Token keys never set unlocked; access comes only from koins > 0,
                                // and a count below 1 shows the tokens-finished message.
                                unlocked = false;
                                koins = tempkoins;

                                PlayerPrefs.SetString("Email", emailString);
                                PlayerPrefs.SetString("KeyCode", keycodeString);
                                PlayerPrefs.Save();

                                if (tempkoins < 1) {
                                    messageString = LanguageManager.GetText("AboutCoinsFinished");
                                    koins = 0;
                                }
                            }
                        }

                        if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier) {
                            unlocked = false;
                            koins = tempkoins;

                            PlayerPrefs.SetString("Email", emailString);
                            PlayerPrefs.SetString("KeyCode", keycodeString);
                            PlayerPrefs.Save();

                            if (tempkoins < 1) {
                                messageString = LanguageManager.GetText("AboutCoinsFinished");
                                koins = 0;
                            }
                        }

                        if (theresult != "Error" && theresult != null && theresult != themacaddress &&
                            theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty &&
                            theresult != "Unassigned")
                            messageString = LanguageManager.GetText("AboutAnotherComputer");
                }
                else {
                    // Game-license path. The reply is used as plain text with no field splitting.
                    WWWForm myform = new WWWForm();
                    myform.AddField("id", "null");
                    myform.AddField("Game", "Backgammon");
                    myform.AddField("Key", keycodeString);
                    WWW macaddress_post = new WWW(themaddress, myform); yield return macaddress_post;

                    if (!String.IsNullOrEmpty(macaddress_post.error)) {
                        messageString = LanguageManager.GetText("AboutInternetRegister");
                        theresult = "Error";
                    }
                    else theresult = macaddress_post.text;

                    if (theresult == null) {
                        yield return new WaitForSeconds(2);
                        macaddress_post = new WWW(themaddress, myform);
                        yield return macaddress_post;

                        if (!String.IsNullOrEmpty(macaddress_post.error)) {
                            messageString = LanguageManager.GetText("AboutInternetRegister");
                            theresult = "Error";
                        }
                        else theresult = macaddress_post.text;
                    }

                    if (theresult == null) {
                        print(theresult);
                        messageString = LanguageManager.GetText("AboutPleaseWait");
                    }

                    if (theresult == string.Empty) messageString = LanguageManager.GetText("AboutNotRegistered");

                    if (theresult == "Unassigned") {
                        StartCoroutine(gameRegistration());

                        if (theresult != "Error") {
                            unlocked = true;

                            PlayerPrefs.SetString("Email", emailString);
                            PlayerPrefs.SetString("KeyCode", keycodeString);
                            PlayerPrefs.Save();
                        }
                    }

                    if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier) {
                        unlocked = true;

                        PlayerPrefs.SetString("Email", emailString);
                        PlayerPrefs.SetString("KeyCode", keycodeString);
                        PlayerPrefs.Save();
                    }

                    if (theresult != "Error" && theresult != null && theresult != themacaddress &&
                        theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty &&
                        theresult != "Unassigned")
                        messageString = LanguageManager.GetText("AboutAnotherComputer");
                }
            }
        }

        /// <summary>
        /// Returns the identifier that server replies are compared with: the device id in store
        /// builds, otherwise a hardware address. On any other platform it returns null.
        /// </summary>
        public static string getMacAddress() {
            string theResultString;
            if (appstore) {
                theResultString = SystemInfo.deviceUniqueIdentifier;
            } else {
                string macAddress = null;

                if (Application.platform == RuntimePlatform.WindowsPlayer)
                    macAddress = MacFinder.GetMacAddress();

                if (Application.platform == RuntimePlatform.OSXPlayer ||
                     Application.platform == RuntimePlatform.OSXEditor) {
                    // In ifconfig output for en0 the address follows "ether " (6 characters) and
                    // is 17 characters long in colon form, such as aa:bb:cc:dd:ee:ff.
                    macAddress = Shell.shell("/sbin/ifconfig", "en0");
                    macAddress = macAddress.Substring(macAddress.IndexOf("ether") + 6, 17);
                }

                if (Application.platform == RuntimePlatform.LinuxPlayer) {
                    macAddress = Shell.shell("ifconfig", "-a");
                    // Takes 17 characters that end two characters before the first newline. This
                    // expects the first line of ifconfig -a output to end with the hardware
                    // address.
                    macAddress = macAddress.Substring(macAddress.IndexOf("\n") - 19, 17);
                }
                theResultString = macAddress;
            }
            return theResultString;
        }
}
