/*
 * Runs the intro scene: it plays the attached audio and loads saved settings from PlayerPrefs into
 * GUISettingss. It then checks the saved email and key code against a subscription, a pay-per-play
 * or a full-game licence before it reads the published version numbers. The InitializeGame
 * coroutine sets GUIAbout.unlocked, GUIAbout.koins, GUIAbout.expiration and messageString, and it
 * raises the static allchecks flag last. Update waits for the sound to end, for allchecks and for
 * LanguageManager.allDone before it loads the Game scene, and it forces that load after a time
 * limit. OnGUI shows messageString and, when the fetched major version differs from the built-in
 * one, a download button.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayIntroSound : MonoBehaviour
{
	public GUIStyle CustomText;
	/// <summary>
	/// Text that OnGUI shows; it stays empty unless a licence check sets a localized message.
	/// </summary>
	string messageString = "";
	/// <summary>
	/// Holds the device identifier parsed from the server reply, "Error" after a network error, or
	/// the empty body; it is null only while no reply text has been read.
	/// </summary>
	string theresult;

	/// <summary>
	/// publishedversion and publmayorversion start equal to the local values and are replaced by
	/// the downloaded text only when a download succeeds, so an offline run shows no download
	/// button.
	/// </summary>
	static public string publishedversion;
	static public string mayorversion;
	static public string publmayorversion;
	/// <summary>
	/// Set false in Start and true only at the end of InitializeGame, so the normal scene change in
	/// Update waits for every check.
	/// </summary>
	static public bool allchecks;

	public GUISkin skinrest;
	public bool appstore;
	/// <summary>
	/// Static so that TrialControl can resend thecode when it charges a coin.
	/// </summary>
	static public string theemail = "";
	static public string thecode = "";
	static public string gameversion = "2.3.1.0";
	
	void Start ()
	{
		gameversion = "2.3.1.0";
		GUIAbout.appstore = appstore;
		allchecks = false;
		StartCoroutine(InitializeGame());
	}
	
	IEnumerator InitializeGame()
	{
		if (!GetComponent<AudioSource>().isPlaying)
			GetComponent<AudioSource>().Play();

		publishedversion = gameversion;
		mayorversion = "4";
		publmayorversion = mayorversion;
		GUIAbout.coincharged = false;
		theemail = "";
		thecode = "";
		
		GUISettingss.pointType 			= PlayerPrefs.GetInt("PointType", 0);
		GUISettingss.tableType 			= PlayerPrefs.GetInt("TableType", 0);
		GUISettingss.diceType 			= PlayerPrefs.GetInt("DiceType", 0);
		GUISettingss.checkerType 		= PlayerPrefs.GetInt("CheckerType", 0);
		GUISettingss.gameMode 			= PlayerPrefs.GetInt("GameMode", 0);
		GUISettingss.showInstructions 	= PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
		GUISettingss.volumeFX 			= PlayerPrefs.GetFloat("VolumeFX", 1.0f);
		GUISettingss.volumeBG 			= PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.fasterRender 		= PlayerPrefs.GetInt("FasterRender", 0) == 1;
		GUISettingss.gameChain 			= PlayerPrefs.GetString("CurrentState", "");
		GUISettingss.defaultLanguage 	= PlayerPrefs.GetInt("Language", 2);
		
		string defaultLangVer = "Arabic"	+ ",2\n" +
      							"Chinese" 	+ ",2\n" +
      							"English" 	+ ",2\n" +
      							"French" 	+ ",2\n" +
      							"German" 	+ ",2\n" +
      							"Hindi" 	+ ",2\n" +
      							"Italian" 	+ ",2\n" +
      							"Japanese" 	+ ",2\n" +
      							"Korean" 	+ ",2\n" +
      							"Portuguese" + ",2\n" +
      							"Russian" 	+ ",2\n" +
      							"Spanish" 	+ ",2";
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", defaultLangVer);
		GUISettingss.langsVersions = defaultLangVer;
		if (GUISettingss.langsVersions.Length < 50)
			GUISettingss.langsVersions = defaultLangVer;
		if (GUISettingss.langsVersions == null)
      		GUISettingss.langsVersions = defaultLangVer;
		
		theemail = PlayerPrefs.GetString("Email", "");
		thecode = PlayerPrefs.GetString("KeyCode", "");
		
		yield return new WaitForSeconds(1.0f);

		// Only emails longer than six characters are checked; otherwise the final else branch
		// leaves the game locked.
		if(theemail.Length > 6)
		{
			// The key code is matched against three products in turn (Subscription, then
			// PayPerPlay, then Backgammon), and the first match decides which server address is
			// asked.
			string thepascode = GUIAbout.generatePassword(theemail, "Subscription");
			if(thepascode == thecode)
			{
				string tempsynakigam = null;
				string tempvalidval = null;
				WWWForm myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", thecode);
				
				WWW macaddress_post = new WWW(GUIAbout.thesaddress, myform);
				yield return macaddress_post;
				if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else
				{
					theresult = macaddress_post.text;
					if(theresult != null && theresult != string.Empty)
					{
						// After every "<br" is removed, the reply is split on '>':
						// "x<br>DEV<br>DATE<br>VALID" becomes x>DEV>DATE>VALID and gives
						// lines[1]=DEV, lines[2]=DATE and lines[3]=VALID, while a reply with fewer
						// than four parts raises IndexOutOfRangeException.
						theresult = theresult.Replace("<br", "");
						string[] lines = theresult.Split('>');
						theresult = lines[1];
						tempsynakigam = lines[2];
						tempvalidval = lines[3];
					}
				}
				// A single retry; it runs only when the reply text itself was null, because an
				// error sets "Error" and an empty body leaves theresult empty.
				if(theresult == null)
				{
					// The new request starts before the two-second wait, so the wait and the
					// download overlap.
					macaddress_post = new WWW(GUIAbout.thesaddress, myform);
					yield return new WaitForSeconds(2.0f);
					yield return macaddress_post;
					if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else
					{
						theresult = macaddress_post.text;
						if(theresult != null && theresult != string.Empty)
						{
							theresult = theresult.Replace("<br", "");
							string[] lineas = theresult.Split('>');
							theresult = lineas[1];
							tempsynakigam = lineas[2];
							tempvalidval = lineas[3];                                   
						}
					}
				}
				
				// Outcomes: an empty reply means not registered and "Error" means the check could
				// not be done. A reply equal to this machine's MAC address or Unity's device ID
				// unlocks the game with VALID and stores the expiry from lines[2], or shows the
				// expired message with EXPIRED. Any other ID except "Unassigned" means the key
				// belongs to another computer.
				if(theresult == string.Empty)
					messageString = LanguageManager.GetText("IntroNotRegistered");
				if(theresult == "Error")
					messageString = LanguageManager.GetText("IntroValidate");
				string themacaddress = GUIAbout.getMacAddress();
				if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
					if (tempvalidval == "EXPIRED")
						messageString = LanguageManager.GetText("IntroExpired");
				if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
					if (tempvalidval == "VALID")
					{
						GUIAbout.unlocked = true;
						GUIAbout.expiration =  tempsynakigam;
					}
				if(theresult != null && theresult != "Error" && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
					messageString = LanguageManager.GetText("IntroComputer");
			}
			else
			{
				// Coins are reset before the pay-per-play check, so a failed check leaves none.
				GUIAbout.koins = 0;
				string thepapascode = GUIAbout.generatePassword(theemail, "PayPerPlay");
				if(thepapascode == thecode)
				{
					int templekoins = 0;
					WWWForm myform = new WWWForm();
					myform.AddField("id", "null");
					myform.AddField("Key", thecode);
					
					WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
					yield return macaddress_post;
					if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else
					{
						theresult = macaddress_post.text;
						if(theresult != null && theresult != string.Empty)
						{
							theresult = theresult.Replace("<br", "");
							string[] lines = theresult.Split('>');
							theresult = lines[1];
							// Pay-per-play replies carry the device ID in lines[1] and the coin
							// count in lines[2]; int.Parse throws on text that is not a number.
							templekoins = int.Parse(lines[2]);
						}
					}
					
					if(theresult == null)
					{
						macaddress_post = new WWW(GUIAbout.thepaddress, myform);
						yield return new WaitForSeconds(2.0f);
						yield return macaddress_post;
						if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else
						{
							theresult = macaddress_post.text;
							if(theresult != null && theresult != string.Empty)
							{
								theresult = theresult.Replace("<br", "");
								string[] lineas = theresult.Split('>');
								theresult = lineas[1];
								templekoins = int.Parse(lineas[2]);
							}
						}
					}
					if(theresult == string.Empty)
						messageString = LanguageManager.GetText("IntroNotRegistered");
					if(theresult == "Error")
						messageString = LanguageManager.GetText("IntroCoinsValidate");
					string themacaddress = GUIAbout.getMacAddress();
					// A matching device takes the server's coin count, and a count of zero or less
					// shows the finished message and keeps koins at 0.
					if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
					{
						GUIAbout.koins = templekoins;
						if (templekoins < 1)
						{
							messageString = LanguageManager.GetText("IntroCoinsFinished");
							GUIAbout.koins = 0;
						}
					}
					if(theresult != null && theresult != "Error" && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
						messageString = LanguageManager.GetText("IntroComputer");
				}
				else
				{
					// For the full-game key, a mismatch locks the game and, outside the app store
					// build, asks for the email and key code.
					thepapascode = GUIAbout.generatePassword(theemail, "Backgammon");
					if(thepapascode != thecode)
					{
						GUIAbout.unlocked = false;
						
						if(!appstore)
							messageString = LanguageManager.GetText("IntroEmailKeyCode");
						
					}
					else
					{
						// On the OS X Dashboard player the matching key alone unlocks the game,
						// with no server request.
						if(Application.platform == RuntimePlatform.OSXDashboardPlayer)
							GUIAbout.unlocked = true;
						else
						{
							WWWForm myform = new WWWForm();
							
							myform.AddField("id", "null");
							myform.AddField("Game", "Backgammon");
							myform.AddField("Key", thecode);
							
							// This server's body is compared whole to the device identifiers, with
							// no splitting.
							WWW macaddress_post = new WWW(GUIAbout.themaddress, myform);
							yield return macaddress_post;
							if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else 
								theresult = macaddress_post.text;                      
							
							if(theresult == null)
							{
								macaddress_post = new WWW(GUIAbout.themaddress, myform);
								yield return new WaitForSeconds(2.0f);
								yield return macaddress_post;
								if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else 
									theresult = macaddress_post.text;
							}
							if(theresult == string.Empty)
							{
								messageString = LanguageManager.GetText("IntroNotRegistered");
								GUIAbout.unlocked = false;
							}
							// A network error unlocks the game when the key matches, while an
							// empty body or another computer's ID locks it.
							if(theresult == "Error")
								GUIAbout.unlocked = true;
							string themacaddress = GUIAbout.getMacAddress();
							if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
								GUIAbout.unlocked = true;
							if(theresult != null && theresult != "Error" && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
							{
								messageString = LanguageManager.GetText("IntroComputer");
								GUIAbout.unlocked = false;
							}                           
						}
					}
				}                   
			}           
		}
		else
		{
			GUIAbout.unlocked = false;
		}
		
		// The version text is taken only when the download has no error; otherwise the values set
		// earlier remain.
		WWW dapost = new WWW("http://www.downloads.example/Backgammon/downloads/version.txt");
		yield return dapost;
		if (string.IsNullOrEmpty(dapost.error))
			publishedversion = dapost.text;
		
		dapost = new WWW("http://www.downloads.example/Backgammon/downloads/mayorversion.txt");
		yield return dapost;
		if (string.IsNullOrEmpty(dapost.error))
			publmayorversion = dapost.text;
		
		// Set last, after every network request, so Update's normal scene change waits for them.
		allchecks = true;
	}

	void Update ()
	{
		if (!GetComponent<AudioSource>().isPlaying && allchecks && LanguageManager.allDone)
			Application.LoadLevel("Game");
			
		// Fallback once Time.time passes 15 times timeScale (15 seconds at timeScale 1): unlock is
		// recomputed only from the local Backgammon key match, which drops any server-based
		// unlock, and Game loads whatever allchecks is.
		if(Time.time > 15*Time.timeScale)
		{
			GUIAbout.unlocked = false;
			
			if(theemail.Length > 6)
			{
				string thepascode = GUIAbout.generatePassword(theemail, "Backgammon");
				if(thepascode == thecode)
				{
					GUIAbout.unlocked = true;
				}
			}
			else
			{
				GUIAbout.unlocked = false;
			}
			
			Application.LoadLevel("Game");
		}

	}

	void  OnGUI ()
	{
		// Scales the GUI so that a virtual width of GUISettingss.widthLimit fills the screen; for
		// example, widthLimit 800 on a 1600-pixel-wide screen gives a scale of 2 on both axes.
		GUI.matrix  =  Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0,1,0)), new Vector3(1.0f * Screen.width / GUISettingss.widthLimit, 1.0f * Screen.width / GUISettingss.widthLimit, 1.0f));
		int screenwidth = GUISettingss.widthLimit;
		// The virtual height keeps the screen's aspect ratio: a 1600x900 screen with widthLimit
		// 800 gives 450.
		int screenheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		GUI.skin = skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(new Rect(screenwidth /2 - 200, screenheight * 0.1f, 400, 50), messageString);
		
		// The button appears when the downloaded major version text differs from the built-in
		// value, and never in the app store build.
		if (publmayorversion != mayorversion && !appstore)
		{
			if(GUI.Button(new Rect(screenwidth /2 - 130, screenheight - 80, 260, 60), LanguageManager.GetText("Download New Version")))
			{
				if (Application.platform == RuntimePlatform.OSXPlayer)
				{
					Application.OpenURL("http://www.downloads.example/Backgammon/downloads/MacOSX/Backgammon.zip");
				}
				if (Application.platform == RuntimePlatform.WindowsPlayer)
				{
					Application.OpenURL("http://www.downloads.example/Backgammon/downloads/Windows/Backgammon.zip");
				}
				if (Application.platform == RuntimePlatform.LinuxPlayer)
				{
					// Linux opens the link with xdg-open through Shell.shell, which blocks until
					// that process exits.
					Shell.shell("xdg-open", "http://www.downloads.example/Backgammon/downloads/Linux/Backgammon.zip");
				}
			}
		}
		
		// Restores the label alignment, because the shared skin is changed in place.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}
}
