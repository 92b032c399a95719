/*
 * Drives the intro scene: Awake copies the inspector appStore setting into GUIAbout, and Start
 * flags mobile players and launches InitializeGame. That coroutine plays the intro audio and loads
 * saved settings from PlayerPrefs into GUISettingss and Analytiks. It then checks the stored email
 * and key code against generated passwords and, for a matching key, posts it to a server and
 * compares the reply with this machine's MAC addresses or device id. It sets allchecks at the end;
 * Update waits for that, for LanguageManager.allDone and for the audio to stop before loading the
 * next scene, and forces a local-only check and scene load on a timeout. OnGUI draws
 * messageString, which the checks fill, and a download button when the fetched major version
 * differs.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PlayIntroSound : MonoBehaviour
{
	public GUIStyle CustomText;
	/// <summary>
	/// Localized status text set by the key checks in InitializeGame and drawn by OnGUI; when no
	/// check sets it, the label shows nothing.
	/// </summary>
	private string messageString = string.Empty;
	/// <summary>
	/// Reply of the current server check; null means no reply has been read yet, which keeps the
	/// retry loops going, and "Error" marks a failed request.
	/// </summary>
	private string theresult;
	
	/// <summary>
	/// Starts equal to gameversion and is replaced by the fetched version text only when that
	/// request succeeds.
	/// </summary>
	[NonSerialized]
	public static String publishedversion;
	[NonSerialized]
	public static String mayorversion;
	/// <summary>
	/// Compared with mayorversion in OnGUI; it is set equal to it at start, so the download button
	/// appears only after a fetch returns different text.
	/// </summary>
	[NonSerialized]
	public static String publmayorversion;
	/// <summary>
	/// Set true only at the end of InitializeGame, so Update cannot leave the scene through the
	/// normal exit before the checks finish.
	/// </summary>
	[NonSerialized]
	public static bool allchecks = false;

	/// <summary>
	/// Loaded from the Email preference; Update reuses it with thecode for the timeout unlock
	/// check.
	/// </summary>
	[NonSerialized]
    public static String theemail = String.Empty;
	[NonSerialized]
    public static String thecode  = String.Empty;
	[NonSerialized]
	public static String gameversion   = "2.5.0.0";
	[NonSerialized]
	public static String gameNameKEY = "Backgammon";
	[NonSerialized]
	public static String gameNameURL = "Backgammon";
    [NonSerialized]
    public static String gameNameZIP = "Backgammon";
    
    public GUISkin skinrest;
    public AppStore appStore;
    /// <summary>
    /// Set in Start for Android and iPhone players; decides whether MAC addresses are read for
    /// matching server replies.
    /// </summary>
    [NonSerialized]
    public static bool mobile = false;
	
 	public virtual void Awake () {
	    // Store values 1 through 5 set GUIAbout.unibill, while 0 and values from 6 up clear it; an
	    // appStore whose integer value is 3 sets it true.
	    if ((int) appStore > 0 && (int) appStore < 6)
	        GUIAbout.unibill = true;
        else
        	GUIAbout.unibill = false;
	    GUIAbout.appStore = appStore;
	}
	
 	public virtual void Start () {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            mobile = true;
		// Static fields keep their values across scene loads, so they are reset here to give each
		// run of this scene the same baseline.
		gameversion = "2.5.0.0";
		mayorversion = "8";
		allchecks = false;
        StartCoroutine (InitializeGame());
        
 	} 
 	
	
	public virtual IEnumerator InitializeGame () {
		 	
		if (!GetComponent<AudioSource>().isPlaying)
			GetComponent<AudioSource>().Play();
        // Copies the local versions as defaults, so OnGUI sees no version difference unless the
        // later download replaces publmayorversion.
        publishedversion = gameversion; 
        publmayorversion = mayorversion; 
	    GUIAbout.coincharged = false;
        theemail = String.Empty; 
        thecode  = String.Empty; 
	    
        // Each setting falls back to the given default when the key was never saved; booleans are
        // stored as 1 or 0 ints.
        GUISettingss.pointType = PlayerPrefs.GetInt("PointType", 0);
       	GUISettingss.tableType = PlayerPrefs.GetInt("TableType", 0);
        GUISettingss.diceType = PlayerPrefs.GetInt("DiceType", 0);
        GUISettingss.checkerType = PlayerPrefs.GetInt("CheckerType", 0);
       	GUISettingss.gameMode  = PlayerPrefs.GetInt("GameMode", 0);
        GUISettingss.showInstructions = (PlayerPrefs.GetInt("ShowInstructions", 1) == 1);
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1.0F);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5F);
        GUISettingss.fasterRender = (PlayerPrefs.GetInt("FasterRender", 0) == 1);
        GUISettingss.gameChain = PlayerPrefs.GetString("CurrentState", string.Empty);
        // The run counter is incremented and written back at once, so every run of this coroutine
        // counts one run.
        Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
        Analytiks.runs = Analytiks.runs + 1;
        PlayerPrefs.SetInt("Runs", Analytiks.runs);
        Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);
        
        // Default language index is 0, or gLanguages.Spanish for TresDm, replaced by the index of
        // the system language name in LanguageManager.langNames; a saved Language preference wins
        // over both. If langNames[4] equals the system language name, the default becomes 4.
        var number = 0;
        if (appStore == AppStore.TresDm)
            number = gLanguages.Spanish;
            
        var name = Application.systemLanguage.ToString();
        for (var i = 0; i < LanguageManager.langNames.Length; i++)
            if (LanguageManager.langNames[i] == name)
                number = i;

        GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", number);
        // Fallback list with one "name,version" line per language.
        string samples = "Arabic,2\nChinese,2\nEnglish,2\nFrench,2\nGerman,2\nHindi,2\nItalian,2\nJapanese,2\nKorean,2\nPortuguese,2\nRussian,2\nSpanish,2";
        GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", samples);

		// A saved list shorter than 50 characters is replaced by the sample list.
		if (GUISettingss.langsVersions.Length < 50)
			GUISettingss.langsVersions = samples;
		if (GUISettingss.langsVersions == null)
			GUISettingss.langsVersions = samples;

        theemail = PlayerPrefs.GetString("Email", String.Empty);
        thecode = PlayerPrefs.GetString("KeyCode", String.Empty);
        
        // Pauses for 1 * Time.timeScale seconds of game time before the key checks.
        yield return new WaitForSeconds (1 * Time.timeScale);
        
        // An email of six characters or fewer skips every key check and leaves the game locked.
        if (theemail.Length > 6)
        {
            // Three key kinds are tried in order: Subscription, then PayPerPlay, then the game key
            // from gameNameKEY. A code is sent to a server only for the first kind whose generated
            // password equals it.
            var thepassword = GUIAbout.generatePassword(theemail, "Subscription");
            
            WWW www;
            String[] aux = null;
            String aux2 = null;
            String fechatopee = null;

	        // On mobile, mactest holds one null entry, which never equals a reply, so only
	        // SystemInfo.deviceUniqueIdentifier can match.
	        String[] mactest;
	        if (!mobile)
	        	mactest = MacFinder.GetMacAddress();
	        else
	        	mactest = new String[1];
	
	        if (thepassword == thecode)
	        {
	            var wwwForm = new WWWForm();
                wwwForm.AddField("id", "null");
	            wwwForm.AddField("Key", thecode);
              	yield return www = new WWW(GUIAbout.thesaddress, wwwForm);
	
	    	    if (!String.IsNullOrEmpty(www.error))
	                theresult = "Error";
	            else
	            {
	                theresult = www.text;
	                if (theresult != null &&  theresult != string.Empty)
	                {
	                    // After "<br" is removed, the reply is split on '>': field 1 is the id the
	                    // key is bound to, field 2 the expiry value and field 3 the status. For
	                    // example, "<br>ABC>X>VALID" becomes "", "ABC", "X", "VALID".
	                    theresult = theresult.Replace("<br", string.Empty);
	                	aux = theresult.Split(">"[0]);
	                    theresult = aux[1];
	                    fechatopee = aux[2];
	                	aux2 = aux[3];
	                }
	            }
	
	            // Retries every two scaled seconds while no reply has been read; an empty body
	            // leaves theresult as the empty string, which ends the loop.
	            while (theresult == null)
	            {
	                www = new WWW(GUIAbout.thesaddress, wwwForm);
	                yield return new WaitForSeconds (2 * Time.timeScale);
	                yield return www;
	
	                if (!String.IsNullOrEmpty(www.error))
	                    theresult = "Error";
	                else
	                {
	                theresult = www.text;
                        if (theresult != null &&  theresult != string.Empty)
	                    {
	                        theresult = theresult.Replace("<br", string.Empty);
	                	    aux = theresult.Split(">"[0]);
	                        theresult = aux[1];
	                        fechatopee = aux[2];
	                	    aux2 = aux[3];
	                    }
	                }
	            }
	
	            if (theresult == string.Empty)
	                messageString = LanguageManager.GetText("IntroNotRegistered");
				if (theresult == "Error")
	                messageString = LanguageManager.GetText("IntroValidate");
	            // The status is acted on only when the bound id matches this machine: EXPIRED
	            // shows a message, and VALID unlocks and stores the expiry field in
	            // GUIAbout.expiration.
	            if (Containss(mactest, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
	                if (aux2 == "EXPIRED")
	                   	messageString = LanguageManager.GetText("IntroExpired");
	            if (Containss(mactest, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
	                if (aux2 == "VALID")
	                {
	                    GUIAbout.unlocked = true;
	                    GUIAbout.expiration = fechatopee;
	                }
	         
	            // Any non-empty reply that is not "Error" or "Unassigned" and matches no id of
	            // this machine means the key is bound to another computer.
	            if (theresult != null && theresult != "Error" && !Containss(mactest, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
	                messageString = LanguageManager.GetText("IntroComputer");
	            
                Debug.Log("Subscription Unlocked: " + GUIAbout.unlocked);
	        }
	        else
	        {
                // Coins are cleared first, so a mismatched or failed check leaves zero coins.
                GUIAbout.koins = 0;
                var thepassword2 = GUIAbout.generatePassword(theemail, "PayPerPlay");
                int koinscontrol = 0;
	
	            if (thepassword2 == thecode)
	            {
	                var wwwForm = new WWWForm();
                    wwwForm.AddField("id", "null");
	                wwwForm.AddField("Key", thecode);
	                yield return www = new WWW(GUIAbout.thepaddress, wwwForm);
	
	                if (!String.IsNullOrEmpty(www.error))
	                    theresult = "Error";
	                else
	                {
	                    theresult = www.text;
	                    if (theresult != null &&  theresult != string.Empty)
	                    {
	                        theresult = theresult.Replace("<br", string.Empty);
	                        // Pay-per-play replies carry the bound id in field 1 and the coin
	                        // count in field 2, parsed as an integer.
	                        aux = theresult.Split(">"[0]);
	                        theresult = aux[1];
	                        koinscontrol = int.Parse(aux[2]);
	                    }   
	                }
	                
	                while (theresult == null)
	                {
	                    www = new WWW(GUIAbout.thepaddress, wwwForm);             
	                    yield return new WaitForSeconds (2 * Time.timeScale);
	                    yield return www;
	
	                    if (!String.IsNullOrEmpty(www.error))
	                        theresult = "Error";
	                    else
	                    {
	                    theresult = www.text;
	                    if (theresult != null &&  theresult != string.Empty)
	                    {
	                        theresult = theresult.Replace("<br", string.Empty);
	                	        aux = theresult.Split(">"[0]);
	                    		theresult = aux[1];
	                    		koinscontrol = int.Parse(aux[2]);
	                    	}
	                    }    
	                }
	                
	                if (theresult == string.Empty)
	                    messageString = LanguageManager.GetText("IntroNotRegistered");
	                if (theresult == "Error")
	                    messageString = LanguageManager.GetText("IntroCoinsValidate");
	                // Coins are granted only to the bound machine; a count below 1 shows the
	                // finished message and keeps zero coins.
	                if (Containss(mactest, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
	                {
	                    GUIAbout.koins = koinscontrol;
	                    if (koinscontrol < 1)
	                    {
	                        messageString = LanguageManager.GetText("IntroCoinsFinished");
	                        GUIAbout.koins = 0;
	                    }
	                }
	                if (theresult != null && theresult != "Error" && !Containss(mactest, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
	                    messageString = LanguageManager.GetText("IntroComputer");            
	            
                    Debug.Log("Koins Unlocked: " + GUIAbout.koins);
	            }
	            else
	            {
	                // For the game key, a mismatched code locks the game and shows a message only
	                // when unibill is off, while OSXDashboardPlayer unlocks without a server call.
	                var key2 = GUIAbout.generatePassword(theemail, gameNameKEY);
	
	                if (key2 != thecode)
	                {
	                    GUIAbout.unlocked = false;
	                    if (!GUIAbout.unibill)
		                    messageString = LanguageManager.GetText("IntroEmailKeyCode");
	                }
	                else if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
	                    GUIAbout.unlocked = true;
	                else
	                {
	                    var wwwForm = new WWWForm();
                        wwwForm.AddField("id", "null");
	                    wwwForm.AddField("Game", gameNameKEY);
	                    wwwForm.AddField("Key", thecode);
	
	                    yield return www = new WWW(GUIAbout.themaddress, wwwForm);
	
	                    if (!String.IsNullOrEmpty(www.error))
	                        theresult = "Error";
	                    else
	                        theresult = www.text;
	                                   
	                    // This reply is used as raw text with no '>' splitting and is compared
	                    // whole with this machine's ids.
	                    while (theresult == null)
	                    {
	                        www = new WWW(GUIAbout.themaddress, wwwForm);
	                        yield return new WaitForSeconds (2 * Time.timeScale);
	                        yield return www;
	
	                        if (!String.IsNullOrEmpty(www.error))
	                            theresult = "Error";
	                        else
	                            theresult = www.text;
	                    }
	
	                    if (theresult == string.Empty)
	                    {
	                        messageString = LanguageManager.GetText("IntroNotRegistered");
	                        GUIAbout.unlocked = false;
	                    }
	                    // Here a request error unlocks, while an empty reply or one bound to
	                    // another computer locks.
	                    if (theresult == "Error")
	                        GUIAbout.unlocked = true;
	                    if (Containss(mactest, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
	                        GUIAbout.unlocked = true;
	                    if (theresult != null && theresult != "Error" && !Containss(mactest, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
	                    {
	                        messageString = LanguageManager.GetText("IntroComputer");
	                        GUIAbout.unlocked = false;
	                    }
	                }
	            }
	        }
	    }
	    else
	        GUIAbout.unlocked = false;
		
        // Only for this store value, fetches the published version and major version text; each
        // one is kept only when its request has no error.
        if (appStore == AppStore.quabetix)
        {
            var www = new WWW("http://www.gamestudio.example/" + gameNameURL + "/downloads/version.txt");
            yield return www;

	        if (String.IsNullOrEmpty(www.error))
	            publishedversion = www.text;

            www = new WWW("http://www.gamestudio.example/" + gameNameURL + "/downloads/mayorversion.txt");
            yield return www;

	        if (String.IsNullOrEmpty(www.error))
	            publmayorversion = www.text;
        }
	
	    // Marks the checks as finished, so Update may change scenes.
	    allchecks = true;
	    
	}
	
	
	
	public virtual void OnGUI()
	{
		var correctx = Screen.width;
		var correcty = Screen.height;
		
		// Below widthLimit, the GUI is scaled by Screen.width/widthLimit and laid out on a virtual
		// width of widthLimit with the aspect ratio kept. If widthLimit were 800 on a 400x300
		// screen, the scale is 0.5 and the layout is 800x600.
		if (Screen.width < GUISettingss.widthLimit)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0F*Screen.width/GUISettingss.widthLimit, 1.0F*Screen.width/GUISettingss.widthLimit, 1)); 
			correctx = GUISettingss.widthLimit;
			correcty = GUISettingss.widthLimit*Screen.height/Screen.width;
		}

		GUI.skin = skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		// A 400-wide label centred horizontally at 10% of the layout height.
		GUI.Label(new Rect((correctx/2) - 200, correcty * 0.1f, 400, 50), messageString);
        // Each desktop platform opens its own archive; Linux goes through Shell running xdg-open.
        if (appStore == AppStore.quabetix && publmayorversion != mayorversion)
            if (GUI.Button(new Rect((correctx/2) - 130, correcty - 80, 260, 60), LanguageManager.GetText("Download New Version")))
            {
                if (Application.platform == RuntimePlatform.OSXPlayer)
					Application.OpenURL("https://www.gamestudio.example/" + gameNameURL + "/downloads/MacOSX/" + gameNameZIP + ".zip");
				if (Application.platform == RuntimePlatform.WindowsPlayer)
					Application.OpenURL("https://www.gamestudio.example/" + gameNameURL + "/downloads/Windows/" + gameNameZIP + ".zip");
				if (Application.platform == RuntimePlatform.LinuxPlayer)
					Shell.shell("xdg-open", "https://www.gamestudio.example/" + gameNameURL + "/downloads/Linux/" + gameNameZIP + ".zip");
			}
		// Restores the alignment that was changed above on the skin's label style.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}
	
 	public virtual void Update () {
        // Normal exit: once the audio has stopped, the checks are done and the languages are
        // loaded, a locked TresDm build goes to About and every other case goes to Game.
        if (!GetComponent<AudioSource>().isPlaying && allchecks && LanguageManager.allDone)
            if (appStore == AppStore.TresDm && !GUIAbout.unlocked)
                Application.LoadLevel("About");
            else
				Application.LoadLevel("Game");
		// Timeout exit: once Time.time exceeds 15 times Time.timeScale, unlock is recomputed from
		// the game key alone with no server call, dropping any subscription result, and then the
		// same scene choice is made.
		if (Time.time > (15 * Time.timeScale))
		{
            GUIAbout.unlocked = false;
            if (theemail.Length > 6)
            {
                var key = GUIAbout.generatePassword(theemail, gameNameKEY);
                if (key == thecode)
                    GUIAbout.unlocked = true;
            }
	        else
	            GUIAbout.unlocked = false;
			if (appStore == AppStore.TresDm && !GUIAbout.unlocked)
                Application.LoadLevel("About");
            else
				Application.LoadLevel("Game");
		}
 	}
	
    /// <summary>
    /// Linear scan that reports whether any entry equals palabra by ordinal string equality; an
    /// empty array gives false.
    /// </summary>
    public virtual bool Containss(String[] arreglo, String palabra)
    {
        var ismac = false;
        for (var i = 0; i < arreglo.Length; i++)
            if (arreglo[i] == palabra)
                ismac = true;
        return ismac;
    }
}
