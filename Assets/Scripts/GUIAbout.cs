/*
 * Runs the About and registration screen: it shows the title and version, sells a license, a token
 * pack or a subscription, and unlocks the game from an email and key code. Purchases go through
 * Unibiller in-app billing, through PayPal Express Checkout started by BuyNow, BuyTokens or
 * BuySubscription and then polled by DelayedVerification and VerifyXCPurchase, or through a hosted
 * PayPal button page. VerifyPurchase asks the server for the key that belongs to an email, and the
 * Unlock button leads to checkRegister, which binds that key to this machine. The static fields
 * unlocked, koins, expiration and messageString carry the outcome, and OnGUI reads them every
 * frame to choose its layout.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public partial class GUIAbout : MonoBehaviour {
/// <summary>
/// Prepares the screen before the first frame and then waits for a remote flag that decides whether
/// Express Checkout is offered. Because it is a coroutine, the checks that follow the download run
/// only after the request finishes.
/// </summary>
public virtual IEnumerator Start(){
	// For this store build the component is disabled, so Unity stops calling Update and OnGUI for
	// it.
	if (appStore==AppStore.TresDm) enabled=false;
	showCancel=false;
	showOK=false;
	messageString="";
	// The attempt counter is written as zero and then read back, so each visit to this screen
	// starts counting verification attempts from zero.
	PlayerPrefs.SetInt("VT",0);
	verifyTries=PlayerPrefs.GetInt("VT",0);
	// The PayPal caller is created here and reused by every purchase and verification method, so
	// they all share its ReturnMessage and Address.
	PayPalAPI= new PayPalLibrary.PayPalAPICaller();
	PayPalAPI.ReturnMessage="";
	PayPalAPI.Sandbox = false;
	PayPalAPI.SetCredentials("PAYPAL_API_USERNAME","PAYPAL_API_PASSWORD","PAYPAL_API_SIGNATURE");
	var urlUseXC = new WWW("http://www.gamestudio.example/Payment/UseExpressCheckout.txt");
	yield return urlUseXC;
	// useXC only becomes true when the fetched text is exactly "true". A failed request, or any
	// other reply, leaves the hosted-button flow in use.
	if (!string.IsNullOrEmpty(urlUseXC.error)) useXC=false;
	else if (urlUseXC.text=="true") useXC=true;
	// Linux never uses Express Checkout, whatever the remote flag says.
	if (Application.platform==RuntimePlatform.LinuxPlayer) useXC=false;
	// Maps the runtime platform to the label that is sent in registration forms and in the support
	// email subject. On platforms not listed here, theplatform keeps its previous value.
	if (Application.platform==RuntimePlatform.OSXEditor) theplatform="Mac OS X - Editor";
	if (Application.platform==RuntimePlatform.OSXPlayer) theplatform="Mac OS X";
	if (Application.platform==RuntimePlatform.WindowsPlayer) theplatform="Windows";
	if (Application.platform==RuntimePlatform.LinuxPlayer) theplatform="Linux";
	if (Application.platform==RuntimePlatform.Android) theplatform="Android";
	if (Application.platform==RuntimePlatform.IPhonePlayer) theplatform="iOS";
}
/// <summary>
/// Status text shared with other scripts. Whenever it is non-empty and nothing is unlocked, OnGUI
/// shows it in place of the purchase buttons.
/// </summary>
public static string messageString="";
/// <summary>
/// Kept as given, and not used by any code in this class.
/// </summary>
public static string AsciiChars="                                 ! #$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[ ]^_`abcdefghijklmnopqrstuvwxyz{|}~ ";
/// <summary>
/// Server endpoints used by checkRegister: game license lookups, pay-per-play lookups, subscription
/// lookups, and the purchase check that VerifyPurchase posts to.
/// </summary>
public static string themaddress="https://www.gamestudio.example/pppelmfhustyeurmnv/SQLCheck.php";
public static string thepaddress="https://www.gamestudio.example/pppelmfhustyeurmnv/PPPCheck.php";
public static string theppaddress="https://www.gamestudio.example/pppelmfhustyeurmnv/PPPSubs.php";
public static string thesaddress="https://www.gamestudio.example/pppelmfhustyeurmnv/MSSCheck.php";
public static string datesaddress="https://www.gamestudio.example/pppelmfhustyeurmnv/SQLCheckDates2.php";
/// <summary>
/// Subscription end date shown to the player. OnGUI uses an empty value to mean that no
/// subscription is active.
/// </summary>
public static string expiration="";
public static string gameName="Backgammon";
/// <summary>
/// gameNameKEY is the product tag sent to the server and used to derive the license key.
/// gameNameURL is used only in the support email subject.
/// </summary>
public static string gameNameKEY="Backgammon";
public static string gameNameURL="Backgammon";
private string emailString=string.Empty;
private string keycodeString=string.Empty;
public GUIStyle CustomText;
public GUIStyle TitleText;
public Texture2D blackBox;
/// <summary>
/// unlocked and koins together decide the layout: if either unlocked is true or koins is above
/// zero, the purchase form is hidden.
/// </summary>
[NonSerialized]public static bool unlocked;
[NonSerialized]public static bool unibill;
[NonSerialized]public static string theplatform;
[NonSerialized]public static string themacaddress;
[NonSerialized]public static int koins;
[NonSerialized]public static bool coincharged;
[NonSerialized]public static AppStore appStore;
private string theresult;
public GUISkin skinrest;
public GUISkin skincolor;
PayPalLibrary.PayPalAPICaller PayPalAPI;
string buyURL;
/// <summary>
/// Holds email plus key code from the previous frame, so Update can tell when both fields have just
/// been cleared.
/// </summary>
string prevCredentials=string.Empty;
bool useXC;
/// <summary>
/// XCstarted is true while an Express Checkout is in progress. It stops Update from clearing the
/// message or showing the Verify button in the middle of a purchase.
/// </summary>
bool XCstarted;
bool showXCVerify;
bool showRegVerify;
/// <summary>
/// When set, a black box is drawn behind the email and key code form so the form stands out.
/// </summary>
bool coverBox;
int verifyTries;
bool XCverified;
/// <summary>
/// Default widths of the text fields. They shrink to 350 when a Verify or Unlock button needs room
/// beside them.
/// </summary>
int emailFieldWidth=480;
int keycodeFieldWidth=480;
/// <summary>
/// Updated by OnApplicationFocus. DelayedVerification reads it to notice that the player has come
/// back from the browser.
/// </summary>
bool appFocus;
bool showCancel;
[NonSerialized]public static bool showOK;
int maxwidth;
int maxheight;
public bool disableSubscription;
/// <summary>
/// Starts a license purchase. With Express Checkout it creates a checkout for 4.95 USD and opens
/// the approval page. If that fails, it falls back to the hosted button page and turns Express
/// Checkout off for the rest of the session.
/// </summary>
public IEnumerator BuyNow(){
	if (useXC){
		XCstarted=true;
		emailString=string.Empty;
		keycodeString=string.Empty;
		XCverified=false;
		// Waits one frame before the checkout call, so OnGUI can draw this message before that
		// call runs.
		messageString=LanguageManager.GetText("AboutPleaseReturn");
		yield return null;
		PayPalAPI.ReturnMessage="";
		bool success;
		try {
			success= PayPalAPI.ExpressCheckout("http://www.gamestudio.example/ThankYou/XCthankyou.php","http://www.gamestudio.example/ThankYou/cancel.html",gameName + " Game","4.95","USD",true);
		} catch (Exception e){
			Debug.Log(e);
			success=false;
			messageString=LanguageManager.GetText("AboutConnectivityError");
		}
		// Adding useraction=commit makes the PayPal page finish the payment at the approval step.
		if (success) buyURL=PayPalAPI.ReturnMessage + "&useraction=commit";
		else{
			// Leaves the connectivity error on screen for about two real seconds, then clears it
			// and falls back. Multiplying by timeScale cancels the scaling that WaitForSeconds
			// applies.
			yield return new WaitForSeconds(2*Time.timeScale);
			messageString="";
			buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=LICENSE_BUTTON_ID";
			// Clearing useXC here also stops the DelayedVerification call further down from
			// starting.
			useXC=false;
			XCstarted=false;
		}
	} else buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=LICENSE_BUTTON_ID";
	// On Linux the link is opened with xdg-open through Shell. Other platforms use
	// Application.OpenURL.
	if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open",buyURL);
	else Application.OpenURL(buyURL);
	// The amount passed here must equal the amount in the checkout, because VerifyXCPurchase
	// confirms the payment with it.
	if (useXC) StartCoroutine(DelayedVerification("4.95"));
}
/// <summary>
/// Does the same as BuyNow, but for the ten-token pack at 0.99 USD, with its own hosted button as
/// the fallback.
/// </summary>
public IEnumerator BuyTokens(){
	if (useXC){
		XCstarted=true;
		emailString=string.Empty;
		keycodeString=string.Empty;
		XCverified=false;
		messageString=LanguageManager.GetText("AboutPleaseReturn");
		yield return null;
		PayPalAPI.ReturnMessage="";
		bool success;
		try {
			success= PayPalAPI.ExpressCheckout("http://www.gamestudio.example/ThankYou/XCthankyou.php","http://www.gamestudio.example/ThankYou/cancel.html","10 Tokens Package","0.99","USD",true);
		} catch (Exception e){
			Debug.Log(e);
			success=false;
			messageString=LanguageManager.GetText("AboutConnectivityError");
		}
		if (success) buyURL=PayPalAPI.ReturnMessage + "&useraction=commit";
		else{
			yield return new WaitForSeconds(2*Time.timeScale);
			messageString="";
			buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=TOKENS_BUTTON_ID";
			useXC=false;
			XCstarted=false;
		}
	} else buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=TOKENS_BUTTON_ID";
	if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open",buyURL);
	else Application.OpenURL(buyURL);
	if (useXC) StartCoroutine(DelayedVerification("0.99"));
}
/// <summary>
/// Does the same as BuyNow, but for the monthly subscription at 4.95 USD, with its own hosted
/// button as the fallback.
/// </summary>
public IEnumerator BuySubscription(){
	if (useXC){
		XCstarted=true;
		emailString=string.Empty;
		keycodeString=string.Empty;
		XCverified=false;
		messageString=LanguageManager.GetText("AboutPleaseReturn");
		yield return null;
		PayPalAPI.ReturnMessage="";
		bool success;
		try {
			success= PayPalAPI.ExpressCheckout("http://www.gamestudio.example/ThankYou/XCthankyou.php","http://www.gamestudio.example/ThankYou/cancel.html","Monthly Subscription","4.95","USD",true);
		} catch (Exception e){
			Debug.Log(e);
			success=false;
			messageString=LanguageManager.GetText("AboutConnectivityError");
		}
		if (success) buyURL=PayPalAPI.ReturnMessage + "&useraction=commit";
		else{
			yield return new WaitForSeconds(2*Time.timeScale);
			messageString="";
			buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=SUBSCRIPTION_BUTTON_ID";
			useXC=false;
			XCstarted=false;
		}
	} else buyURL="https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=SUBSCRIPTION_BUTTON_ID";
	if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open",buyURL);
	else Application.OpenURL(buyURL);
	if (useXC) StartCoroutine(DelayedVerification("4.95"));
}
public void OnApplicationFocus(bool focus){
	appFocus=focus;
}
/// <summary>
/// Polls PayPal until the Express Checkout payment is confirmed, then looks up the key for the
/// payer's email. It first waits about 8 real seconds, then checks every 2 seconds. The loop has no
/// other exit, so polling goes on until XCverified becomes true.
/// </summary>
public IEnumerator DelayedVerification(string value){
	yield return new WaitForSeconds(8*Time.timeScale);
	while (!XCverified){
		yield return new WaitForSeconds(2*Time.timeScale);
		VerifyXCPurchase(value);
		// If the player has returned to the game and the payment is still not confirmed, it offers
		// Cancel, and Cancel reloads the About scene.
		if (appFocus){
			messageString=LanguageManager.GetText("AboutUnfinishedPurchase");
			showCancel=true;
		} 
	}
	if (XCverified){
		messageString=LanguageManager.GetText("AboutVerifyingEmail");
		yield return new WaitForSeconds(8*Time.timeScale);
		// The payer address that PayPal returned becomes the email for VerifyPurchase. Showing the
		// Verify button lets the player retry that lookup by hand.
		emailString=PayPalAPI.Address;
		StartCoroutine(VerifyPurchase());
		showRegVerify=true;
	}
}
/// <summary>
/// A single polling step. It fetches the checkout details and, once PayPal reports a payer address,
/// confirms the payment for the given amount in USD. Success sets XCverified, which ends the loop
/// in DelayedVerification. An empty address returns early, so the next poll tries again.
/// </summary>
public virtual void VerifyXCPurchase(string value){
	PayPalAPI.ReturnMessage="";
	if (PayPalAPI.GetShippingDetails()){
		if (string.IsNullOrEmpty(PayPalAPI.Address)) return;
		PayPalAPI.ReturnMessage="";
		if (PayPalAPI.ConfirmPayment(value,"USD")){
			showXCVerify=false;
			XCstarted=false;
			XCverified=true;
		}
		else{
			// A confirmation that fails clears the email field. The poll after it repeats the
			// whole check.
			emailString="";
		}
	}
}
/// <summary>
/// Posts the email and a salted MD5 of it to the purchase-date endpoint. It fills in the key code
/// only if the reply contains the MD5 of the key that generatePassword derives locally. After more
/// than nine counted attempts it refuses and shows a message instead.
/// </summary>
public IEnumerator VerifyPurchase(){
	if (verifyTries>9){
		messageString=LanguageManager.GetText("AboutManyAttempts");
		yield break;
	}
	// Adds the "verifying" line only when a message is already on screen. An empty message stays
	// empty until the reply arrives.
	if (messageString!="") messageString+="\n" + LanguageManager.GetText("AboutVerifying") + "...";
	verifyTries++;
	// If the counter ever wraps past int.MaxValue, it is reset to 1 so the limit check keeps
	// working.
	if (verifyTries<0) verifyTries=1;
	PlayerPrefs.SetInt("VT",verifyTries);
	WWWForm myform= new WWWForm();
	myform.AddField("id","null");
	myform.AddField("Game",gameNameKEY);
	myform.AddField("Email",emailString);
	myform.AddField("Hash",Md5.Md5Sum(emailString + "HASH_SALT_PLACEHOLDER")); 
	var check_post = new WWW(datesaddress,myform);
	yield return check_post;
	if (!string.IsNullOrEmpty(check_post.error)) messageString=LanguageManager.GetText("AboutInternetVerify");
	else if (check_post.text.Contains("Error.")){
		// Skips seven characters, the six of "Error." plus one separator, so the reply text is
		// assumed to start with that marker. The English server text is then mapped to a localized
		// message.
		messageString= check_post.text.Substring(7);
		if (messageString.Contains("There is no purchase from this email address")){
			messageString=LanguageManager.GetText("AboutEarlyVerification");
			// A purchase that has not reached the server yet does not count against the attempt
			// limit.
			verifyTries--;			
		}
		if (messageString.Contains("A purchase from this email address was not made today")) messageString=LanguageManager.GetText("AboutLateVerification");
		if (messageString.Contains("Your subscription has expired")) messageString=LanguageManager.GetText("AboutSubExpired");
		if (messageString.Contains("Tokens for this email address were not added today")) messageString=LanguageManager.GetText("AboutTokensLateVerification");
		// Runs after the earlier checks on the server text, so this match only happens if the
		// first mapping produced localized text that still contains this phrase.
		if (messageString.Contains("There is no purchase from this email address")) messageString=LanguageManager.GetText("AboutNoPurchaseVerification");
		if (messageString.Contains("There was an error verifying your purchase")) messageString=LanguageManager.GetText("AboutError001");
	}
	else {
		if (check_post.text.Contains("License Verified.")){
			// The license key is derived from the email and gameNameKEY. Index 18 is one past the
			// 17-character "License Verified." marker, so the rest of the reply must be exactly
			// the MD5 of that key.
			var keytemp=generatePassword(emailString,gameNameKEY);
			if (check_post.text.Substring(18)== Md5.Md5Sum(keytemp)){
				keycodeString=keytemp;
				messageString=LanguageManager.GetText("AboutThanksUnlock");
			}
			else messageString=LanguageManager.GetText("AboutError001"); 
		} else if (check_post.text.Contains("Subscription Verified.")){
			// Uses the same check with the "Subscription" tag. The 22-character marker plus one
			// separator puts the digest at index 23.
			var keytemp=generatePassword(emailString,"Subscription");
			if (check_post.text.Substring(23)== Md5.Md5Sum(keytemp)){
				keycodeString=keytemp;
				messageString=LanguageManager.GetText("AboutThanksUnlock");
			}
			else messageString=LanguageManager.GetText("AboutError001"); 
		} else if (check_post.text.Contains("Tokens Verified.")){
			// Uses the same check with the "PayPerPlay" tag. The 16-character marker plus one
			// separator puts the digest at index 17.
			var keytemp=generatePassword(emailString,"PayPerPlay");
			if (check_post.text.Substring(17)== Md5.Md5Sum(keytemp)){
				keycodeString=keytemp;
				messageString=LanguageManager.GetText("AboutThanksUnlock");
			}
			else messageString=LanguageManager.GetText("AboutError001"); 
 		}else messageString=LanguageManager.GetText("AboutError002");
	}
}
/// <summary>
/// Handles the debug reset shortcut and keeps the Verify button and status message in step with
/// what the player types.
/// </summary>
public virtual void Update(){
	// Command+L clears the unlock flag and the token count in memory. Saved preferences are not
	// touched.
	if (Input.GetKeyDown("l")) if (Input.GetKey("left cmd") || Input.GetKey("right cmd")){
		unlocked=false; koins=0;
	}
	// Only acts on the frame after both fields go from non-empty to empty. prevCredentials starts
	// empty, so nothing is cleared before the player has typed anything.
	if (prevCredentials!=string.Empty && emailString+keycodeString==string.Empty && !XCstarted){
		messageString=string.Empty;
		if (showRegVerify) showRegVerify=false;
	}
	if (!showRegVerify && emailString.Length>6 && emailString.Contains("@") && emailString.Contains(".") && keycodeString==string.Empty && !XCstarted) showRegVerify=true;
	prevCredentials=emailString+keycodeString;
}
/// <summary>
/// Draws the whole screen each frame. Which sections appear depends on unlocked, koins, expiration,
/// messageString and whether Unibill is ready.
/// </summary>
public virtual void OnGUI()
{
	maxwidth=Screen.width;
	maxheight=Screen.height;
	// On narrow screens or mobile, the GUI is laid out at a virtual width of widthLimit and scaled
	// down evenly. For instance, a limit of 1000 on a 500x300 screen gives a scale of 0.5,
	// maxwidth 1000 and maxheight 600.
	if (Screen.width<GUISettingss.widthLimit||PlayIntroSound.mobile){
		GUI.matrix=Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0,new Vector3(0,1,0)),new Vector3(1f*Screen.width/GUISettingss.widthLimit,1f*Screen.width/GUISettingss.widthLimit,1));
		maxwidth=GUISettingss.widthLimit;
		maxheight=GUISettingss.widthLimit*Screen.height/Screen.width;
	}
	GUI.skin=skinrest;
	CustomText.alignment=TextAnchor.UpperLeft;
	if (coverBox) GUI.DrawTexture(new Rect(maxwidth/2-400,maxheight/2-500,800,800),blackBox,ScaleMode.ScaleToFit,false,0);
	// The title and version appear only when there is no subscription date and no tokens. Very
	// wide aspect ratios hide the title (1.9 and above) and the version line (1.8 and above).
	if (expiration=="" && koins<1){
		if (Camera.main.aspect<1.9f) GUI.Label(new Rect(maxwidth/2-100,80,200,40),gameName,TitleText);
		if(Camera.main.aspect<1.8f){ 
			CustomText.alignment=TextAnchor.UpperCenter;
			if (unlocked==false) GUI.Label(new Rect(maxwidth/2-100,110,200,40),LanguageManager.GetText("Trial Version") + " " + PlayIntroSound.gameversion,CustomText);
			else GUI.Label(new Rect(maxwidth/2-100,110,200,40),LanguageManager.GetText("Version") + " " + PlayIntroSound.gameversion,CustomText);		
			CustomText.alignment=TextAnchor.UpperLeft;
		}
	}
	// An unlocked or token-holding player sees a token count or a subscription end date. Both are
	// hidden at an aspect ratio of 2.0 and above.
	if (unlocked==true || koins>0){
		coverBox=false;
		if (Camera.main.aspect<2.0f){
			if (koins>0) GUI.Label(new Rect(maxwidth/2-200,80,400,50),koins+" " + LanguageManager.GetText("Tokens"),TitleText);
			if (koins==0 && unlocked && expiration!="") GUI.Label(new Rect(maxwidth/2-300,80,600,50),LanguageManager.GetText("Subscription expires on") + " " + expiration,TitleText);
			
		}
	}
	else{
		coverBox=true;
		// The manual email and key form appears whenever Unibill is not in use or its store is not
		// ready.
		if (!unibill || !UnibillHelper.IAPready){
			GUI.Label(new Rect(maxwidth/2-240,maxheight/2-250,140,60),LanguageManager.GetText("Email"),CustomText);
			GUI.SetNextControlName("email");
			emailString=GUI.TextField(new Rect(maxwidth/2-240,maxheight/2-220,emailFieldWidth,60),emailString);
			GUI.Label(new Rect(maxwidth/2-240,maxheight/2-150,180,60),LanguageManager.GetText("Key Code"),CustomText);
			GUI.SetNextControlName("keycode");
			keycodeString=GUI.TextField(new Rect(maxwidth/2-240,maxheight/2-120,keycodeFieldWidth,60),keycodeString);
			if (showRegVerify){
				emailFieldWidth=350;
				// Verify rejects addresses that are empty, shorter than seven characters or
				// missing "@". Anything else starts VerifyPurchase.
				if (GUI.Button(new Rect(maxwidth/2+120,maxheight/2-220,120,60),LanguageManager.GetText("Verify"))) if (emailString=="" || emailString.Length<7 || !emailString.Contains("@")) messageString=LanguageManager.GetText("AboutValidAddress"); else StartCoroutine(VerifyPurchase());
			} else emailFieldWidth=480;
			// The Unlock button appears only when both fields have text.
			if (emailString=="" || keycodeString=="") keycodeFieldWidth=480;else{
				keycodeFieldWidth=350;
				if (GUI.Button(new Rect(maxwidth/2+120,maxheight/2-120,120,60),LanguageManager.GetText("Unlock"))){
					messageString="";
					// Spaces and newlines are removed from both fields before validation, so
					// pasted keys with line breaks still match.
					emailString=emailString.Trim(); emailString=emailString.Replace(" ",""); emailString=emailString.Replace("\n","");
					keycodeString=keycodeString.Trim(); keycodeString=keycodeString.Replace(" ",""); keycodeString=keycodeString.Replace("\n","");
					// A key shorter than 30 characters, after stripping, is rejected before any
					// key is derived.
					if (emailString.Length<7 || !emailString.Contains("@") || keycodeString.Length<30) messageString=LanguageManager.GetText("AboutFillFields");
					else{
						var tempo=generatePassword(emailString,"Subscription");
						var tempg=generatePassword(emailString,gameNameKEY);
						var temppp=generatePassword(emailString,"PayPerPlay");
						// The key must equal one of the three keys derived from the email:
						// subscription, game license or pay-per-play. checkRegister then works out
						// which one it was.
						if (tempg!=keycodeString && temppp!=keycodeString && tempo!=keycodeString){
							messageString=LanguageManager.GetText("AboutInvalidCredentials");
							unlocked=false;
						} else {
							// Records the first address of this machine, or the device id on
							// mobile. The registration forms send it as MAC.
							themacaddress=(getMacAddresses() as string[])[0];
							StartCoroutine(checkRegister());
						}
					}
				}
			}
		}
	}
	// For Arabic, the label text is right-aligned.
	if (LanguageManager.langNames[LanguageManager.loadedLang]=="Arabic") CustomText.alignment=TextAnchor.UpperRight;
	// The thank-you text appears only when there is no status message and the unlock did not come
	// from Express Checkout.
	if (unlocked==true || koins>0) if (!XCverified && messageString=="") GUI.Label(new Rect(maxwidth/2-240,maxheight/2-10,460,300),LanguageManager.GetText("AboutThankYou"),CustomText);
	
	// A pending message replaces the buttons. Cancel or OK reloads the About scene, which resets
	// this screen.
	if (messageString!="" && unlocked==false && koins<1){
		GUI.Label(new Rect(maxwidth/2-400,maxheight/2+100,800,60),messageString,TitleText);
		if (showCancel && GUI.Button(new Rect(maxwidth/2-60,maxheight/2+240,120,60),LanguageManager.GetText("Cancel"))) Application.LoadLevel("About");
		if (showOK && GUI.Button(new Rect(maxwidth/2-60,maxheight/2+240,120,60),LanguageManager.GetText("OK"))) Application.LoadLevel("About");
	}else {
		if (unlocked==false && koins==0){
			GUI.skin=skincolor; 
			if (LanguageManager.langNames[LanguageManager.loadedLang]=="Arabic") GUI.skin.label.alignment=TextAnchor.UpperRight;
			if (unibill && UnibillHelper.IAPready){
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2-140,420,60),LanguageManager.GetText("AboutPurchaseLicense"));
				// Unibill item order is fixed here: index 0 is the license, 1 the token pack and 2
				// the subscription. The prices come from the store's localized strings.
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2-160,160,80),LanguageManager.GetText("License") + "\n" + UnibillHelper.items[0].localizedPriceString)){
					messageString=LanguageManager.GetText("IAPurchLicense");
					StartCoroutine(Analytiks.LogEvent("Purchase License"));
					UnibillHelper.purchaseInitiated=true;
					Unibiller.initiatePurchase(UnibillHelper.items[0],"");
				}
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2-40,420,60),LanguageManager.GetText("AboutPurchaseTokens"));
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2-60,160,80),"10 " + LanguageManager.GetText("Tokens") + "\n" + UnibillHelper.items[1].localizedPriceString)){
					messageString=LanguageManager.GetText("IAPurchTokens");
					StartCoroutine(Analytiks.LogEvent("Purchase Tokens"));
					UnibillHelper.purchaseInitiated=true;
					Unibiller.initiatePurchase(UnibillHelper.items[1],"");
				}
				// The subscription row is hidden only when disableSubscription is set and the game
				// is running on iOS.
				if (!disableSubscription || Application.platform!=RuntimePlatform.IPhonePlayer){
					GUI.Label(new Rect(maxwidth/2-300,maxheight/2+60,420,60),LanguageManager.GetText("AboutPurchaseSubscription"));
					if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2+40,160,80),LanguageManager.GetText("Subscription") + "\n" + UnibillHelper.items[2].localizedPriceString)){
						messageString=LanguageManager.GetText("IAPurchSubscription");
						StartCoroutine(Analytiks.LogEvent("Purchase Subscription"));
						UnibillHelper.purchaseInitiated=true;
						Unibiller.initiatePurchase(UnibillHelper.items[2],"");
					}
				}
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2+170,420,60),LanguageManager.GetText("AboutRestoreShort"));
				// Asks Unibiller to restore earlier store purchases.
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2+140,160,80),LanguageManager.GetText("Restore"))) Unibiller.restoreTransactions();
			}
			else{
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2+20,420,60),LanguageManager.GetText("AboutPurchaseLicense"));
				// Without store billing, the buttons start the PayPal flows, and their prices are
				// written into the labels.
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2+0,160,80),LanguageManager.GetText("License") + "\nUS $4.95")){
					StartCoroutine(Analytiks.LogEvent("Purchase License"));
					StartCoroutine(BuyNow());
				}
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2+120,420,60),LanguageManager.GetText("AboutPurchaseTokens"));
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2+100,160,80),"10 " + LanguageManager.GetText("Tokens") + "\nUS $0.99")){
					StartCoroutine(Analytiks.LogEvent("Purchase Tokens"));
					StartCoroutine(BuyTokens());
				}
				GUI.Label(new Rect(maxwidth/2-300,maxheight/2+220,420,60),LanguageManager.GetText("AboutPurchaseSubscription"));
				if (GUI.Button(new Rect(maxwidth/2+140,maxheight/2+200,160,80),LanguageManager.GetText("Subscription") + "\nUS $4.95")){
					StartCoroutine(Analytiks.LogEvent("Purchase Subscription"));
					StartCoroutine(BuySubscription());
				}
			}
			// Puts back the left alignment that the Arabic case may have changed on the shared
			// skin.
			GUI.skin.label.alignment=TextAnchor.UpperLeft;
		}else{
			// The Spanish layout uses taller label rects and no appended address, so the localized
			// text has to carry the full sentence.
			if (GUISettingss.defaultLanguage==gLanguages.Spanish)GUI.Label(new Rect(maxwidth/2-240,maxheight/2+45,340,80),LanguageManager.GetText("AboutSendEmail") ,CustomText);
			else GUI.Label(new Rect(maxwidth/2-240,maxheight/2+60,340,60),LanguageManager.GetText("AboutSendEmail") + " info@gamestudio.example.",CustomText);
			if (GUI.Button(new Rect(maxwidth/2+120,maxheight/2+40,120,60),LanguageManager.GetText("Email")))
				if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open","mailto:info@gamestudio.example?subject=" + gameNameURL+"-"+theplatform);
				else Application.OpenURL("mailto:info@gamestudio.example?subject=" + System.Uri.EscapeDataString(gameNameURL+"-"+theplatform));
				// This label is drawn every frame. The if and else above only control whether the
				// email link opens.
				if (GUISettingss.defaultLanguage==gLanguages.Spanish)GUI.Label(new Rect(maxwidth/2-240,maxheight/2+115,340,80),LanguageManager.GetText("AboutMoreGames") ,CustomText);
				else GUI.Label(new Rect(maxwidth/2-240,maxheight/2+130,340,60),LanguageManager.GetText("AboutMoreGames") + " www.gamestudio.example.",CustomText);
			if (GUI.Button(new Rect(maxwidth/2+120,maxheight/2+110,120,60),LanguageManager.GetText("Website")))
				if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open","http://www.gamestudio.example/");
				else Application.OpenURL("http://www.gamestudio.example/");
			GUI.Label(new Rect(maxwidth/2-240,maxheight/2+200,340,80),LanguageManager.GetText("AboutSupport") ,CustomText);
			if (GUI.Button(new Rect(maxwidth/2+120,maxheight/2+180,120,60),LanguageManager.GetText("Support")))
				if (Application.platform==RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open","http://www.gamestudio.example/Support/index.html");
				else Application.OpenURL("http://www.gamestudio.example/Support/index.html");
		}
		CustomText.alignment=TextAnchor.UpperLeft;
	}
}
/// <summary>
/// Claims an unassigned game license for this machine by posting the key, platform and machine
/// address. theresult receives the server reply, or "Error" if the request fails.
/// </summary>
public IEnumerator gameRegistration() {
	WWWForm myform= new WWWForm();
	myform.AddField("id","null");
	myform.AddField("Game",gameNameKEY);
	myform.AddField("OS",theplatform);
	myform.AddField("Key",keycodeString);
	myform.AddField("MAC",themacaddress);
	var registration_post = new WWW("http://www.gamestudio.example/pppelmfhustyeurmnv/SQLMod.php",myform);
	yield return registration_post;
	if (!string.IsNullOrEmpty(registration_post.error)){
		messageString=LanguageManager.GetText("AboutInternetRegister");
		theresult="Error";
	} else theresult=registration_post.text;
}
/// <summary>
/// Does the same as gameRegistration, but for a pay-per-play key. It sends no game tag and has its
/// own failure message.
/// </summary>
public IEnumerator PPPRegistration() {
	WWWForm myform= new WWWForm();
	myform.AddField("id","null");
	myform.AddField("OS",theplatform);
	myform.AddField("Key",keycodeString);
	myform.AddField("MAC",themacaddress);
	var registration_post = new WWW("http://www.gamestudio.example/pppelmfhustyeurmnv/PPPMod.php",myform);
	yield return registration_post;
	if (!string.IsNullOrEmpty(registration_post.error)){
		messageString=LanguageManager.GetText("AboutInternetFinish");
		theresult="Error";
	} else theresult=registration_post.text;
}
/// <summary>
/// Does the same as PPPRegistration, but posts to the subscription registration endpoint.
/// </summary>
public IEnumerator MSSRegistration() {
	WWWForm myform= new WWWForm();
	myform.AddField("id","null");
	myform.AddField("OS",theplatform);
	myform.AddField("Key",keycodeString);
	myform.AddField("MAC",themacaddress);
	var registration_post = new WWW("http://www.gamestudio.example/pppelmfhustyeurmnv/MSSMod.php",myform);
	yield return registration_post;
	if (!string.IsNullOrEmpty(registration_post.error)){
		messageString=LanguageManager.GetText("AboutInternetFinish");
		theresult="Error";
	} else theresult=registration_post.text;
}
/// <summary>
/// Works out which kind of key was entered by regenerating each kind from the email, then asks the
/// matching server who owns that key. An "Unassigned" key is claimed for this machine. A key
/// already bound to one of this machine's addresses, or to its device id, unlocks the game and
/// saves the email and key. Any other owner shows the "another computer" message.
/// </summary>
public IEnumerator checkRegister(){
	string tempdate=null;
	string validity=null;
	int tempkoins=0;
	var substemp=generatePassword(emailString,"Subscription");
	string[] lasmacaddress=null;
	// On mobile the address list holds a single null entry, which never equals a reply, so only
	// the device id comparison can match.
	if (PlayIntroSound.mobile) lasmacaddress=new string[1];
	else lasmacaddress=MacFinder.GetMacAddress();
	if (substemp==keycodeString){
		WWWForm subsform= new WWWForm();
		subsform.AddField("id","null");
		subsform.AddField("Key",keycodeString);
		var macaddress_post = new WWW(thesaddress,subsform); 
		yield return macaddress_post;
		if (!string.IsNullOrEmpty(macaddress_post.error)){
			messageString=LanguageManager.GetText("AboutInternetRegister");
			theresult="Error";
		} else {
			theresult=macaddress_post.text;
			// The reply is split by removing "<br" and splitting on ">". For example,
			// "A<br>B<br>C<br>D" becomes A, B, C, D. Field 1 is the owner, field 2 the end date
			// and field 3 the validity.
			if (theresult!=null && theresult!=""){
				theresult=theresult.Replace("<br","");
				var subslines=theresult.Split('>');
				theresult=subslines[1];
				tempdate=subslines[2];
				validity=subslines[3];
			}
		}
		// If theresult is still null after the first request, it waits two seconds and posts once
		// more.
		if (theresult==null){
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(thesaddress,subsform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)){
				messageString=LanguageManager.GetText("AboutInternetRegister");
				theresult="Error";
			} else {
				theresult=macaddress_post.text;
				if (theresult!=null && theresult!=""){
					theresult=theresult.Replace("<br","");
					var subslines=theresult.Split('>');
					theresult=subslines[1];
					tempdate=subslines[2];
					validity=subslines[3];
				}
			}
		}
		if (theresult==null) messageString=LanguageManager.GetText("AboutPleaseWait");
		if (theresult=="") messageString=LanguageManager.GetText("AboutNotRegistered");
		// An expired subscription shows its message and skips every unlock path in this branch.
		if (validity=="EXPIRED") messageString=LanguageManager.GetText("AboutSubExpired");
		else{
			if (theresult=="Unassigned") {
				StartCoroutine(MSSRegistration());
				if (theresult!="Error"){
					unlocked=true;
					expiration=tempdate;   
					PlayerPrefs.SetString("Email",emailString);
					PlayerPrefs.SetString("KeyCode",keycodeString);
					PlayerPrefs.Save();
				}
			}
			// The reply is upper-cased before it is compared with the machine addresses, so a
			// lower-case address in the reply still matches.
			if (Containss(lasmacaddress,theresult.ToUpper())||theresult==SystemInfo.deviceUniqueIdentifier){
				unlocked=true;
				expiration=tempdate;   
				PlayerPrefs.SetString("Email",emailString);
				PlayerPrefs.SetString("KeyCode",keycodeString);
				PlayerPrefs.Save();
			}
		}
		if (theresult!="Error" && theresult!=null && !Containss(lasmacaddress,theresult.ToUpper()) && theresult!=SystemInfo.deviceUniqueIdentifier && theresult!="" && theresult!="Unassigned") messageString=LanguageManager.GetText("AboutAnotherComputer");
	} else {
		// For pay-per-play keys, the reply's field 2 is the token count. It is parsed as an
		// integer and becomes koins, and unlocked stays false.
		var kointemp=generatePassword(emailString,"PayPerPlay");
		if (kointemp==keycodeString){
			koins=0;
			WWWForm pppform= new WWWForm();
			pppform.AddField("id","null");
			pppform.AddField("Key",keycodeString);
			var macaddress_post = new WWW(thepaddress,pppform); 
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)){
				messageString=LanguageManager.GetText("AboutInternetRegister");
				theresult="Error";
			} else {
				theresult=macaddress_post.text;
				if (theresult!=null && theresult!=""){
					theresult=theresult.Replace("<br","");
					var lines=theresult.Split('>');
					theresult=lines[1];
					tempkoins=int.Parse(lines[2]);
				}
			}
			if (theresult==null){
				yield return new WaitForSeconds(2);
				macaddress_post = new WWW(thepaddress,pppform);
				yield return macaddress_post;
				if (!string.IsNullOrEmpty(macaddress_post.error)){
					messageString=LanguageManager.GetText("AboutInternetRegister");
					theresult="Error";
				} else {
					theresult=macaddress_post.text;
					if (theresult!=null && theresult!=""){
						theresult=theresult.Replace("<br","");
						var lines=theresult.Split('>');
						theresult=lines[1];
						tempkoins=int.Parse(lines[2]);
					}
				}
			}
			if (theresult==null) {
				print(theresult);
				messageString=LanguageManager.GetText("AboutPleaseWait");
			}
			if (theresult=="") messageString=LanguageManager.GetText("AboutNotRegistered");
			if (theresult=="Unassigned") {
				StartCoroutine(PPPRegistration());
				if (theresult!="Error"){
					unlocked=false;
					koins=tempkoins;
					PlayerPrefs.SetString("Email",emailString);
					PlayerPrefs.SetString("KeyCode",keycodeString);
					PlayerPrefs.Save();
					// A key that has no tokens left gives the finished message and zero tokens,
					// not an unlock.
					if (tempkoins<1){
						messageString=LanguageManager.GetText("AboutCoinsFinished");
						koins=0;
					}
				}
			}
			if (Containss(lasmacaddress,theresult.ToUpper())||theresult==SystemInfo.deviceUniqueIdentifier){
				unlocked=false;
				koins=tempkoins;
				PlayerPrefs.SetString("Email",emailString);
				PlayerPrefs.SetString("KeyCode",keycodeString);
				PlayerPrefs.Save();
				if (tempkoins<1){
					messageString=LanguageManager.GetText("AboutCoinsFinished");
					koins=0;
				}
			}
			if (theresult!="Error" && theresult!=null && !Containss(lasmacaddress,theresult.ToUpper()) && theresult!=SystemInfo.deviceUniqueIdentifier && theresult!="" && theresult!="Unassigned") messageString=LanguageManager.GetText("AboutAnotherComputer");
		}else{
			// Any other key is treated as a game license. Its reply is the owner alone, with no
			// extra fields, and a match unlocks the game with no expiration date.
			WWWForm myform= new WWWForm();
			myform.AddField("id","null");
			myform.AddField("Game",gameNameKEY);
			myform.AddField("Key",keycodeString);
			var macaddress_post = new WWW(themaddress,myform); 
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)){
				messageString=LanguageManager.GetText("AboutInternetRegister");
				theresult="Error";
			} else theresult=macaddress_post.text;
			if (theresult==null){
				yield return new WaitForSeconds(2);
				macaddress_post = new WWW(themaddress,myform);
				yield return macaddress_post;
				if (!string.IsNullOrEmpty(macaddress_post.error)){
					messageString=LanguageManager.GetText("AboutInternetRegister");
					theresult="Error";
				} else theresult=macaddress_post.text;
			}
			if (theresult==null) {
				print(theresult);
				messageString=LanguageManager.GetText("AboutPleaseWait");
			}
			if (theresult=="") messageString=LanguageManager.GetText("AboutNotRegistered");
			if (theresult=="Unassigned") {
				StartCoroutine(gameRegistration());
				if (theresult!="Error"){
					unlocked=true;
					PlayerPrefs.SetString("Email",emailString);
					PlayerPrefs.SetString("KeyCode",keycodeString);
					PlayerPrefs.Save();
				}
			}
			if (Containss(lasmacaddress,theresult.ToUpper())||theresult==SystemInfo.deviceUniqueIdentifier){
				unlocked=true;
				PlayerPrefs.SetString("Email",emailString);
				PlayerPrefs.SetString("KeyCode",keycodeString);
				PlayerPrefs.Save();
			}
			if (theresult!="Error" && theresult!=null && !Containss(lasmacaddress,theresult.ToUpper()) && theresult!=SystemInfo.deviceUniqueIdentifier && theresult!="" && theresult!="Unassigned") messageString=LanguageManager.GetText("AboutAnotherComputer");
		}
	}
}
/// <summary>
/// On mobile, returns a one-element array holding the device's unique id. Elsewhere it returns the
/// addresses that MacFinder reports.
/// </summary>
public static string[] getMacAddresses(){
	string[] theMacs;
	if (PlayIntroSound.mobile) theMacs=new string[]{SystemInfo.deviceUniqueIdentifier};
	else{
		string[] MacsFromDB=null;
		MacsFromDB=MacFinder.GetMacAddress();
		theMacs=MacsFromDB;
	}
	return theMacs;
}
/// <summary>
/// Returns true if any element equals palabra exactly. The loop checks every element and does not
/// stop at the first match.
/// </summary>
public bool Containss(string[] arreglo, String palabra){
	bool flag=false;
	for(int i=0; i< (arreglo.Length); i++) if (arreglo[i]==palabra) flag=true; 
	return flag;
}
}
