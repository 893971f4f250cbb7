/*
 * Enforces the trial limit as GUISettingss.moves counts up. Each time the count changes to a value
 * above 9, a locked game with no coins clears its saved state and returns to the About scene. With
 * coins and none charged yet, reaching exactly 10 starts checkPPPRegister. That coroutine asks the
 * pay-per-play server for this device's coin count using PlayIntroSound.thecode, and on a positive
 * count posts to a second address, then stores one coin fewer, sets coincharged and plays the
 * sound.
 */
using UnityEngine;
using System.Collections;

public class TrialControl : MonoBehaviour
{
	/// <summary>
	/// Move count from the previous frame; the check runs only on frames where the count changed.
	/// </summary>
	int prevmoves = 0;
	
	void Start ()
	{
		bool temp = true;
	}

	void Update ()
	{
		if(GUISettingss.moves > 9 && GUISettingss.moves != prevmoves)
		{
			if(!GUIAbout.unlocked && GUIAbout.koins < 1)
			{
				GUISettingss.moves = 0;
				GUISettingss.gameChain = "";
				Application.LoadLevel("About");
			}
			else
			{
				if(!GUIAbout.coincharged)
				{
					if(GUIAbout.koins > 0)
					{
						if(GUISettingss.moves == 10)
						{
							StartCoroutine(checkPPPRegister());
						}
					}
				}
			}
		}
		prevmoves = GUISettingss.moves;
	}

	IEnumerator checkPPPRegister()
	{
		Debug.Log("ASDASDASDASDASDASD");
		int tempkoins = 0;
		string theresult = null;
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayIntroSound.thecode);
		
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
				tempkoins = int.Parse(lines[2]);
			}
		}
		
		if(theresult == null)
		{
			yield return new WaitForSeconds(2.0f);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error"; else
			{
				theresult = macaddress_post.text;
				if(theresult != null && theresult != string.Empty)
				{
					theresult = theresult.Replace("<br", "");
					string[] lines = theresult.Split('>');
					theresult = lines[1];
					tempkoins = int.Parse(lines[2]);
				}
			}
		}
		// A network error zeroes koins, so the next move above 9 sends a locked game to About.
		if(theresult == "Error")
			GUIAbout.koins = 0;
		string themacaddress = GUIAbout.getMacAddress();
		// Coins are charged only when the reply names this machine and the count is at least 1;
		// koins drops only after the second post succeeds.
		if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
			if (tempkoins < 1)
			{
				GUIAbout.koins = 0;
			}
			else
			{
				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", PlayIntroSound.thecode);
				
				macaddress_post = new WWW(GUIAbout.theppaddress, myform);
				yield return macaddress_post;
				if (string.IsNullOrEmpty(macaddress_post.error))
					{
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					GetComponent<AudioSource>().Play();
				}
			}
	}
}
