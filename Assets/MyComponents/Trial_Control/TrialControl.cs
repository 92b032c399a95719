/*
 * Enforces a trial move limit. Once the move count passes nine and changes, a player with no
 * unlock flag and no coins has the saved game chain cleared and is sent to the About scene. A
 * player with coins has one coin charged at exactly move ten. A coroutine asks a server which
 * device the stored key belongs to, matches the reply against local MAC addresses or the device
 * identifier, and then posts a second request before lowering the coin count.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TrialControl : MonoBehaviour
{
	private int prevmoves;
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// Comparing with prevmoves makes this run once per change of the move count rather than
		// every frame.
		if (GUISettingss.moves > 9 && GUISettingss.moves != this.prevmoves)
		{
			if (GUIAbout.unlocked == false && GUIAbout.koins <= 0)
			{
				GUISettingss.moves = 0;
				GUISettingss.gameChain = "";
				PlayerPrefs.SetString("CurrentState", GUISettingss.gameChain);
				Application.LoadLevel("About");
			}
			else
			{
				if (GUIAbout.coincharged == false && GUIAbout.koins > 0 && GUISettingss.moves == 10)
				{
					StartCoroutine(this.checkPPPRegister());
				}
			}
		}

		this.prevmoves = GUISettingss.moves;
	}

	public virtual IEnumerator checkPPPRegister()
	{
		int tempkoins = 0;
		string theresult = "";
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", PlayerPrefs.GetString("KeyCode", ""));
		WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		string[] lines;
		if (string.IsNullOrEmpty(macaddress_post.error) == true)
		{
			theresult = macaddress_post.text;
			if (theresult != null && theresult != "")
			{
				theresult = theresult.Replace("<br", "");
				// Example: reply "a<br>X<br>5" becomes "a>X>5", giving device "X" and 5 coins.
				lines = theresult.Split(">"[0]);
				theresult = lines[1];
				tempkoins = System.Int32.Parse(lines[2]);
			}
		}
		else
		{
			theresult = "Error";
		}

		if (theresult == null)
		{
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			if (string.IsNullOrEmpty(macaddress_post.error) == true)
			{
				theresult = macaddress_post.text;
				if (theresult != null && theresult != "")
				{
					theresult = theresult.Replace("<br", "");
					lines = theresult.Split(">"[0]);
					theresult = lines[1];
					tempkoins = System.Int32.Parse(lines[2]);
				}
			}
			else
			{
				theresult = "Error";
			}
		}

		// A failed first request zeroes the coin count.
		if (theresult == "Error")
		{
			GUIAbout.koins = 0;
		}

		string[] themacaddress = null;
		if (PlayIntroSound.mobile == true)
		{
			// On mobile the array holds a single null entry, so only the device identifier can
			// match.
			themacaddress = new string[1];
		}
		else
		{
			themacaddress = MacFinder.GetMacAddress();
		}

		// The reply is upper-cased before comparison.
		if (this.Containss(themacaddress, theresult.ToUpper()) == true || theresult == SystemInfo.deviceUniqueIdentifier)
		{
			if (tempkoins <= 0)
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
				if (string.IsNullOrEmpty(macaddress_post.error) == true)
				{
					// The coin is deducted and marked charged only after the second post returns
					// no error.
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					this.GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	public virtual bool Containss(string[] arreglo, string palabra)
	{
		bool tt = false;
		for (int y = 0; y < arreglo.Length; y++)
		{
			if (arreglo[y] == palabra)
			{
				tt = true;
			}
		}

		return tt;
	}

	public virtual void Main()
	{
	}
}
