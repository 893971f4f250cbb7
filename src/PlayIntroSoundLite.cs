/*
 * Lite intro: it plays the attached audio and loads saved settings from PlayerPrefs into
 * GUISettingss without any licence or network checks. After one second it sets GUIAbout.unlocked
 * to the opposite of lite. Update loads the Game scene once the sound has stopped, allchecks is
 * true and LanguageManager reports allDone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayIntroSoundLite : MonoBehaviour
{
	public bool lite;
	
	static public bool allchecks;
	
	void Start()
	{
		allchecks = false;
		GUIAbout.appstore = true;
		StartCoroutine(InitializeGame());
	}
	
	IEnumerator InitializeGame()
	{
		if (!GetComponent<AudioSource>().isPlaying)GetComponent<AudioSource>().Play();

		GUISettingss.pointType 			= PlayerPrefs.GetInt("PointType", 0);
		GUISettingss.tableType 			= PlayerPrefs.GetInt("TableType", 0);
		GUISettingss.diceType 			= PlayerPrefs.GetInt("DiceType", 0);
		GUISettingss.checkerType 		= PlayerPrefs.GetInt("CheckerType", 0);
		GUISettingss.gameMode 			= PlayerPrefs.GetInt("GameMode", 0);
		GUISettingss.showInstructions 	= PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
		GUISettingss.volumeFX 			= PlayerPrefs.GetFloat("VolumeFX", 1.0f);
		GUISettingss.volumeBG 			= PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.fasterRender 		= PlayerPrefs.GetInt("FasterRender", 0) == 1;
		GUISettingss.gameChain 			= PlayerPrefs.GetString("CurrentState");
		GUISettingss.defaultLanguage 	= PlayerPrefs.GetInt("Language", 2);

		string defaultLangVer = "Arabic" 	+ ",1\n" +
      						 "Chinese" 	+ ",1\n" +
      						 "English" 	+ ",1\n" +
      						 "French" 	+ ",1\n" +
      						 "German" 	+ ",1\n" +
      						 "Hindi" 	+ ",1\n" +
      						 "Italian" 	+ ",1\n" +
      						 "Japanese" + ",1\n" +
      						 "Korean" 	+ ",1\n" +
      						 "Portuguese" + ",1\n" +
      						 "Russian" 	+ ",1\n" +
      						 "Spanish" 	+ ",1";
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", defaultLangVer);
		// Only an empty stored value falls back to the built-in language list, whose entries are
		// all set to 1 here.
		if(GUISettingss.langsVersions == string.Empty)
      		GUISettingss.langsVersions = defaultLangVer;
      		
		yield return new WaitForSeconds(1.0f);
		GUIAbout.unlocked = !lite;
		
		// Set last, so that Update cannot change the scene before unlocked is decided.
		allchecks = true;
		
	}

	void Update ()
	{
		if (!GetComponent<AudioSource>().isPlaying && allchecks && LanguageManager.allDone) Application.LoadLevel("Game");
	}
}
