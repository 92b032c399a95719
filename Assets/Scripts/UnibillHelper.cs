/*
 * Drives in-app purchasing through Unibill and turns store receipts into unlocked game state held
 * in GUIAbout. Start attaches the Unibill callbacks and initialises the biller, and onBillerReady
 * fills the shared static items array. Later code reads that array by position: 0 is the full
 * game, 1 is pay-per-play koins and 2 is the subscription. Purchases (only while purchaseInitiated
 * is set) and store restores go to DoubleValidate. It checks the receipt on the device for the
 * store in GUIAbout.appStore, then posts it to that store's server and applies a "Valid" reply. A
 * restore with no usable store receipt falls back to DirectRestore, which asks the server by
 * device identifier.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
using UnityEngine;
using Unibill;

/// <summary>
/// GUIAbout.appStore holds one of these values, and DoubleValidate picks its branch from it; a
/// value with no branch there, such as quabetix or TresDm, makes DoubleValidate finish without
/// changing any state.
/// </summary>
public enum AppStore {
	quabetix,
	MacAppStore,
	iOSAppStore,
	Google,
	Amazon,
	Samsung,
	TresDm
}

[Serializable]
public class UnibillHelper : MonoBehaviour {
	/// <summary>
	/// Null until onBillerReady assigns it. Every index access in this class assumes at least three
	/// items, in the order full game, pay-per-play, subscription.
	/// </summary>
	public static PurchasableItem[] items;
	
	/// <summary>
	/// Set only by onBillerReady on a non-critical state; DelayedUnibillCheck reads it to decide
	/// whether to retry initialisation.
	/// </summary>
	public static bool IAPready;
	
	private List<string> iapurchases = new List<string>();
	private List<string> timestamps = new List<string>();
	
	/// <summary>
	/// One validation endpoint per store; DoubleValidate posts to the one that matches
	/// GUIAbout.appStore.
	/// </summary>
	private string macvaladdress = "https://validation.example/jfnklvaduihwefbffnwk/ValidateReceipt.php";
	private string googvaladdress = "https://validation.example/jfnklvaduihwefbffnwk/PlayValidation.php";
	private string amazvaladdress = "https://validation.example/jfnklvaduihwefbffnwk/AmazonValidator.php";
	private string samsungvaladdress = "https://validation.example/jfnklvaduihwefbffnwk/SamsungValidator.php";
	
	/// <summary>
	/// Queried by DirectRestore when a restore yields no store receipt for the full-game item.
	/// </summary>
	private string checkdirectaddress = "https://validation.example/jfnklvaduihwefbffnwk/SQLCheckDirect.php";
		
	/// <summary>
	/// A receipt-refresh callback can set this at any moment; Update applies it later, outside the
	/// Splash scene, and clears it.
	/// </summary>
	public static bool doDeactivate = false;
	
	private int savedKoins;
	
	/// <summary>
	/// Used as the purchase name for the full-game item and as the Game field in DirectRestore.
	/// </summary>
	public static string gameName = "Backgammon";

	
	//Google Variables
	
	private string Modulus = "YOUR_GOOGLE_PLAY_KEY_MODULUS";  
    /// <summary>
    /// Base64 public exponent; GoogleValidate joins it with Modulus into the RSA key XML.
    /// </summary>
    private string Exponent = "AQAB";
	
	/// <summary>
	/// onPurchased validates only while this is true and clears it afterwards, so purchase events
	/// arriving without it set are logged and ignored.
	/// </summary>
	public static bool purchaseInitiated = false; 
	

	/// <summary>
	/// GUIAbout.unibill gates all purchasing; when it is off, the component disables itself and
	/// registers nothing. Handlers are attached before Initialise, so events raised during
	/// initialisation reach them.
	/// </summary>
	void Start () {
		if (GUIAbout.unibill) {
			// Resources.Load returns null when the inventory asset is missing, so the object
			// deactivates and no callbacks are registered.
			if (Resources.Load("unibillInventory.json") == null) {
				Debug.LogError("You must define your purchasable inventory within the inventory editor!");
				
				gameObject.SetActive(false);
				
				return;
			}
		
			Unibiller.onBillerReady += onBillerReady;
			Unibiller.onTransactionsRestored += onTransactionsRestored;
			Unibiller.onPurchaseFailed += onFailed;
			Unibiller.onPurchaseCompleteEvent += onPurchased;
			Unibiller.onPurchaseDeferred += onDeferred;
			
			Unibiller.Initialise();
			
			// Started after the first Initialise, so it can retry if the ready callback has not
			// arrived in time.
			StartCoroutine(DelayedUnibillCheck());
			
			// The receipt-refresh events exist only on the Apple extensions, so they are hooked up
			// only on OSX and iPhone players.
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
				IAppleExtensions appleExt = Unibiller.getAppleExtensions();
				appleExt.onAppReceiptRefreshed += onAppReceiptRefreshed;
				appleExt.onAppReceiptRefreshFailed += onAppReceiptRefreshFailed;
			}
		} else {
			// Disabling the component also stops Update, so doDeactivate is never applied in this
			// mode.
			enabled = false;
		}
	}
	
	public IEnumerator DelayedUnibillCheck () {
		// WaitForSeconds counts scaled time, so scaling by timeScale keeps each wait near five
		// real seconds. For example, at timeScale 0.5 it waits 2.5 scaled seconds, which take 5
		// real seconds.
		yield return new WaitForSeconds(5 * Time.timeScale);
		if (!IAPready) {	//Try to Initalise Unibill once more after a while
			// Only one retry is made; after the second wait the failure is only logged.
			Unibiller.Initialise();
		}
		
		yield return new WaitForSeconds(5 * Time.timeScale);
		if (!IAPready) {
			Debug.Log("Unibill Unable to Initialize");
		}
	}
	
	public void Update () {
		
		// Checked every frame; the deactivation is postponed while the Splash scene is loaded and
		// runs once, because the flag is cleared right after.
		if (doDeactivate && Application.loadedLevelName != "Splash") {
			Debug.Log("Invalid Receipt. Full version deactivated.");
			
			GUIAbout.unlocked = false;
			GUIAbout.koins = 0;
			
			doDeactivate = false;
		}
	}
	
	void onAppReceiptRefreshed (string refReceipt) {
		Debug.Log("App receipt refreshed");
		// Only Mac App Store receipts are re-checked here. A failure does not change state
		// directly; it sets doDeactivate for Update to apply.
		if (GUIAbout.appStore == AppStore.MacAppStore) {
			if (!AppleValidate(refReceipt)) {
				doDeactivate = true;
			}
		}
	}
	
	void onAppReceiptRefreshFailed () {
	}
	
	public void onBillerReady(UnibillState state) {
		Debug.Log("onBillerReady: " + state);
		
		// Any state other than CRITICAL_ERROR counts as ready, and only then is items filled.
		// After a critical error IAPready stays false, so DelayedUnibillCheck retries once.
		if (state != UnibillState.CRITICAL_ERROR) {
			IAPready = true;
			items = Unibiller.AllPurchasableItems;
		} else {
			Debug.Log("UnibillState CRITICAL_ERROR");
		}
	}
	
	public void onTransactionsRestored(bool success) {
		Debug.Log("Transactions restored. " + success);
		//Restore ALL transactions
		
		//If license is still unknown by client, search it in store.
		
		if (GUIAbout.unlocked || GUIAbout.koins>0) {
			// A user who already has the full version or remaining koins is told no restore is
			// needed, and no validation runs.
			GUIAbout.showOK = true;
			GUIAbout.messageString = LanguageManager.GetText("IAPRestoreNotNecessary");
		
		} else if (success && Unibiller.GetPurchaseCount(items[0]) > 0 && items[0].receipt != string.Empty && items[0].receipt != null) { //if license is found, doublevalidate it
			// Reached only when the restore succeeded, the full-game item has a positive purchase
			// count and a non-empty receipt; restore=true is forwarded to the server.
			StartCoroutine(DoubleValidate(items[0].receipt,items[0].LocalId, true));
		
		} else {	//or else, search it on SQLDatabase.
			// Covers a failed restore, no purchase of item 0 or an empty receipt; koins and
			// subscriptions are restored only through this server lookup.
			StartCoroutine(DirectRestore());
		}
	}
	
	public void onPurchased(PurchaseEvent e) {
        Debug.Log("Purchase OK: "+e.PurchasedItem.LocalId + "  " + purchaseInitiated);
        
        if (purchaseInitiated) {
	        // The flag is cleared right after starting validation, so one initiated purchase leads
	        // to at most one validation.
	        StartCoroutine(DoubleValidate(e.Receipt, e.PurchasedItem.LocalId, false));
	        purchaseInitiated = false;
        }
    }
    
    public void onCancelled(PurchasableItem item) {
    	GUIAbout.messageString = LanguageManager.GetText("IAPPurchaseCancelled");
		GUIAbout.showOK = true;
    }
    
    public void onDeferred(PurchasableItem item) {
    	GUIAbout.messageString = LanguageManager.GetText("IAPDeferred");
		GUIAbout.showOK = true;
    }
    
    /// <summary>
    /// Maps the failure reason's integer value 0 to 7 onto localised messages. Any other value
    /// leaves messageString unchanged, and the dialog opens whenever messageString is non-empty at
    /// the end.
    /// </summary>
    public void onFailed(PurchaseFailedEvent e) {
        Debug.Log("Purchase failed: "+e.Reason);
        
        
        if ((int)e.Reason == 0) {	//SYSTEM_NOT_READY
        	GUIAbout.messageString = LanguageManager.GetText("IAPSystemNotReady");
        }
        
        if ((int)e.Reason == 1) {	//STORE_NOT_AVAILABLE
        	GUIAbout.messageString = LanguageManager.GetText("IAPSystemNotAvailable");
        }
        
        if ((int)e.Reason == 2) {	//DUPLICATE_TRANSACTION
        	GUIAbout.messageString = LanguageManager.GetText("IAPPressRestore");
        }
        
        if ((int)e.Reason == 3) {	//ITEM_ID_NOT_FOUND
        	GUIAbout.messageString = LanguageManager.GetText("IAPItemNotAvailable");
        }
        
        if ((int)e.Reason == 4) {	//INVALID_RECEIPT
        	GUIAbout.messageString = LanguageManager.GetText("IAPInvalidReceipt");
        }
        
        if ((int)e.Reason == 5) {	//USER_CANCELLED
        	GUIAbout.messageString = LanguageManager.GetText("IAPPurchaseCancelled");
        }
        
        if ((int)e.Reason == 6) {	//PAYMENT_DECLINED
        	GUIAbout.messageString = LanguageManager.GetText("IAPPaymentDeclined");
        }
        
        if ((int)e.Reason == 7) {	//UNKNOWN
        	GUIAbout.messageString = LanguageManager.GetText("IAPUnknownError");
        }
        
        if (GUIAbout.messageString != string.Empty) GUIAbout.showOK = true;
    }
    
    public IEnumerator DoubleValidate(string preReceipt, string theItem, bool restore) {
    	if (preReceipt != string.Empty && preReceipt != null) {
    		// The first yield returns control to the calling event handler, so validation starts
    		// on the next frame.
    		yield return null;
    		
    		// Mac and iOS share one endpoint; only the store field tells them apart.
    		if (GUIAbout.appStore == AppStore.MacAppStore || GUIAbout.appStore == AppStore.iOSAppStore) {
    			if (AppleValidate(preReceipt)) {
    				Debug.Log ("Receipt validated locally");
    				GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
    				
    				string itemName = gameName;
    				// The purchase name defaults to gameName. For example, a theItem equal to
    				// items[2].LocalId becomes "Subscription", and that same name later feeds
    				// generatePassword.
    				if (theItem == items[1].LocalId) itemName = "PayPerPlay";
			    	if (theItem == items[2].LocalId) itemName = "Subscription";
    		    	
    		    	// AppleValidate accepts the receipt with line breaks, because Base64 decoding
    		    	// ignores whitespace; they are removed so the server gets one unbroken string.
    		    	string TheReceipt = preReceipt.Replace("\n", string.Empty);
					TheReceipt = TheReceipt.Replace("\r", string.Empty);
    		    	
    		    	//form
					var form = new WWWForm();
					form.AddField("restore", restore.ToString());       
					form.AddField("purchase", itemName);
					form.AddField("purchaseid", theItem);
					form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
    			    		
    				if (GUIAbout.appStore == AppStore.MacAppStore) form.AddField("store", "Mac AppStore"); else form.AddField("store", "iOS AppStore");
    				
    				form.AddField("receipt", TheReceipt);
    								
    				// The server receives Md5.Md5Sum of the device identifier plus a fixed salt
    				// next to the deviceid field, so it can compare the two.
    				form.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_PURCHASE_HASH_SALT"));
    				
    				WWW wwwMac = new WWW(macvaladdress, form);
    				// Yielding the WWW suspends the coroutine until the POST completes or fails.
    				yield return wwwMac;
    							
    				// Transport errors show the raw error text, not a localised message.
    				if (!string.IsNullOrEmpty(wwwMac.error)) {
    					GUIAbout.showOK = true;
    					GUIAbout.messageString = "Error. " + wwwMac.error;
    								
    				} else {
			    			
			    		// The reply is split on newlines. For example, "Valid\n25" for item 1 sets
			    		// koins to 25.
			    		string[] datalines = wwwMac.text.Split(new char[]{"\n"[0]});
			    		
			    		if (datalines[0] == "Valid") {
			    			Debug.Log("Receipt validated remotely");
			    			if (theItem == items[0].LocalId) GUIAbout.unlocked = true;
			    			if (theItem == items[1].LocalId) GUIAbout.koins = int.Parse(datalines[1]);
			    			if (theItem == items[2].LocalId) {
				    			GUIAbout.unlocked = true;
				    			GUIAbout.expiration = datalines[1];
				    		}
			    			
			    			// Email stores the device identifier, and KeyCode stores
			    			// generatePassword of that identifier and the purchase name; Save
			    			// writes both to disk immediately.
			    			string mdstrg = SystemInfo.deviceUniqueIdentifier;
						    PlayerPrefs.SetString("Email", mdstrg);
						    PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(mdstrg,itemName));
						    PlayerPrefs.Save();
						    
						    // On success the status message is cleared and showOK is left
						    // untouched, so no dialog is raised.
						    GUIAbout.messageString= string.Empty;
			    			
			    		} else {
			    			GUIAbout.showOK = true;
			    			GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
			    		}
    				
    				}
    			} else {
    				GUIAbout.showOK = true;
    				GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
    			}
    		}
    		// Same flow as the Apple branch, but the local check is GoogleValidate and the receipt
    		// is posted unchanged.
    		if (GUIAbout.appStore == AppStore.Google) {
    			if(GoogleValidate(preReceipt)) {
    				Debug.Log ("Receipt validated locally");
    				GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
    				
    				string itemName = gameName;
    				if (theItem == items[1].LocalId) itemName = "PayPerPlay";
			    	if (theItem == items[2].LocalId) itemName = "Subscription";

    				//form
					var form = new WWWForm();
					form.AddField("restore", restore.ToString());     
					form.AddField("purchase", itemName);
					form.AddField("purchaseid", theItem);
					form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
    			    		
    				form.AddField("store", "GooglePlay");
    				
    				form.AddField("receipt", preReceipt);
    								
    				form.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_PURCHASE_HASH_SALT"));
    				
    				WWW wwwMac = new WWW(googvaladdress, form);
    				yield return wwwMac;
    							
    				if (!string.IsNullOrEmpty(wwwMac.error)) {
    					GUIAbout.showOK = true;
    					GUIAbout.messageString = "Error. " + wwwMac.error;
    								
    				} else {
			    			
			    		string[] datalines = wwwMac.text.Split(new char[]{"\n"[0]});
			    		
			    		if (datalines[0] == "Valid") {
			    			Debug.Log("Receipt validated remotely");
			    			if (theItem == items[0].LocalId) GUIAbout.unlocked = true;
			    			if (theItem == items[1].LocalId) GUIAbout.koins = int.Parse(datalines[1]);
			    			if (theItem == items[2].LocalId) {
				    			GUIAbout.unlocked = true;
				    			GUIAbout.expiration = datalines[1];
				    		}
			    			
			    			string mdstrg = SystemInfo.deviceUniqueIdentifier;
						    PlayerPrefs.SetString("Email", mdstrg);
						    PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(mdstrg,itemName));
						    PlayerPrefs.Save();
						    
						    GUIAbout.messageString= string.Empty;
			    			
			    		} else {
			    			GUIAbout.showOK = true;
			    			GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
			    		}
    				
    				}
    			} else {
    				GUIAbout.showOK = true;
    				GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
    			}
    		}
    		
    		// Same flow, with AmazonValidate as the local check.
    		if (GUIAbout.appStore == AppStore.Amazon) {
    			if(AmazonValidate(preReceipt)) {
    				Debug.Log ("Receipt validated locally");
    				GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
    				
    				string itemName = gameName;
    				if (theItem == items[1].LocalId) itemName = "PayPerPlay";
			    	if (theItem == items[2].LocalId) itemName = "Subscription";

    				//form
					var form = new WWWForm();
					form.AddField("restore", restore.ToString());    
					form.AddField("purchase", itemName);
					form.AddField("purchaseid", theItem);
					form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
    			    		
    				form.AddField("store", "Amazon");
    				
    				form.AddField("receipt", preReceipt);
    								
    				form.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_PURCHASE_HASH_SALT"));
    				
    				WWW wwwMac = new WWW(amazvaladdress, form);
    				yield return wwwMac;
    							
    				if (!string.IsNullOrEmpty(wwwMac.error)) {
    					GUIAbout.showOK = true;
    					GUIAbout.messageString = "Error. " + wwwMac.error;
    								
    				} else {
			    			
			    		string[] datalines = wwwMac.text.Split(new char[]{"\n"[0]});
			    		
			    		if (datalines[0] == "Valid") {
			    			Debug.Log("Receipt validated remotely");
			    			if (theItem == items[0].LocalId) GUIAbout.unlocked = true;
			    			if (theItem == items[1].LocalId) GUIAbout.koins = int.Parse(datalines[1]);
			    			if (theItem == items[2].LocalId) {
				    			GUIAbout.unlocked = true;
				    			GUIAbout.expiration = datalines[1];
				    		}
			    			
			    			string mdstrg = SystemInfo.deviceUniqueIdentifier;
						    PlayerPrefs.SetString("Email", mdstrg);
						    PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(mdstrg,itemName));
						    PlayerPrefs.Save();
						    
						    GUIAbout.messageString= string.Empty;
			    			
			    		} else {
			    			GUIAbout.showOK = true;
			    			GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
			    		}
    				
    				}
    			} else {
    				GUIAbout.showOK = true;
    				GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
    			}
    		}
    		
    		if (GUIAbout.appStore == AppStore.Samsung) {
    			
    			// The only local check for this store is the receipt length: exactly 64 characters
    			// passes.
    			if (preReceipt.Length == 64) {
    				Debug.Log ("Receipt validated locally");
    				GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
    				
    				string itemName = gameName;
    				if (theItem == items[1].LocalId) itemName = "PayPerPlay";
			    	if (theItem == items[2].LocalId) itemName = "Subscription";

    				//form
					var form = new WWWForm();
					form.AddField("restore", restore.ToString());      
					form.AddField("purchase", itemName);
					form.AddField("purchaseid", theItem);
					form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
    			    		
    				form.AddField("store", "Samsung");
    				
    				form.AddField("receipt", preReceipt);
    								
    				form.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_PURCHASE_HASH_SALT"));
    				
    				WWW wwwMac = new WWW(samsungvaladdress, form);
    				yield return wwwMac;
    							
    				if (!string.IsNullOrEmpty(wwwMac.error)) {
    					GUIAbout.showOK = true;
    					GUIAbout.messageString = "Error. " + wwwMac.error;
    								
    				} else {
			    			
			    		string[] datalines = wwwMac.text.Split(new char[]{"\n"[0]});
			    		
			    		if (datalines[0] == "Valid") {
			    			Debug.Log("Receipt validated remotely");
			    			if (theItem == items[0].LocalId) GUIAbout.unlocked = true;
			    			if (theItem == items[1].LocalId) GUIAbout.koins = int.Parse(datalines[1]);
			    			if (theItem == items[2].LocalId) {
				    			GUIAbout.unlocked = true;
				    			GUIAbout.expiration = datalines[1];
				    		}
			    			
			    			string mdstrg = SystemInfo.deviceUniqueIdentifier;
						    PlayerPrefs.SetString("Email", mdstrg);
						    PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(mdstrg,itemName));
						    PlayerPrefs.Save();
						    
						    GUIAbout.messageString= string.Empty;
			    			
			    		} else {
			    			GUIAbout.showOK = true;
			    			GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
			    		}
    				
    				}
    			} else {
    				GUIAbout.showOK = true;
    				GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
    			}
    		}
    		
    		
    			
    	} else {
    		// A null or empty receipt skips every store branch and only shows a message.
    		GUIAbout.showOK = true;
    		GUIAbout.messageString = LanguageManager.GetText("IAPReceiptEmpty");
    	}
    }
    
    /// <summary>
    /// The receipt must decode to a JSON object with more than two keys and non-null userId and
    /// receiptId values. For example, {"userId":"u","receiptId":"r","sku":"s"} has three keys and
    /// returns true.
    /// </summary>
    public bool AmazonValidate (string encReceipt) {
    	
    	var dictobj = Unibill.Impl.MiniJSON.jsonDecode(encReceipt) as Dictionary<string, object>;
    	
    	if (dictobj.Count > 2) {
    		if (dictobj["userId"] != null && dictobj["receiptId"] != null) return true;
    		else return false;
    	} else {
    		return false;
    	}
    }
    
    /// <summary>
    /// The receipt is JSON holding the signed order text under "json" and a Base64 signature under
    /// "signature". The result is true only when the signature verifies against the UTF-8 bytes of
    /// the order text, using SHA-1 and the RSA public key built from Modulus and Exponent.
    /// </summary>
    public bool GoogleValidate (string encReceipt) {
    	var dictobj = Unibill.Impl.MiniJSON.jsonDecode(encReceipt) as Dictionary<string, object>;
    	
    	string orderData = dictobj["json"] as string; 
    	
    	string sign =  dictobj["signature"] as string;
    	
    	RSACryptoServiceProvider cryptoServiceProvider =  new RSACryptoServiceProvider();
    	cryptoServiceProvider.FromXmlString("<RSAKeyValue><Modulus>"+Modulus+"</Modulus><Exponent>"+Exponent+"</Exponent></RSAKeyValue>");
        byte[] sigbytes = Convert.FromBase64String(sign);
        SHA1Managed sha = new SHA1Managed();
        byte[] r_dat = UTF8Encoding.UTF8.GetBytes(orderData);
        return cryptoServiceProvider.VerifyData(r_dat, sha, sigbytes);
    }
    
    /// <summary>
    /// Checks run in order: Base64 decoding, PKCS#7 parsing and signature verification, then the
    /// first signer's issuer name. Each failing step logs and returns false, so a bad receipt never
    /// throws out of this method at those steps.
    /// </summary>
    public bool AppleValidate(string encReceipt) {
    	if (encReceipt==string.Empty || encReceipt==null) return false;
    	
    	byte[] receivedBytes;
		try {
	        receivedBytes = Convert.FromBase64String(encReceipt);
		} catch (Exception e) {
			Debug.Log("ERROR: " + e.Message);
			return false;
		}
        
	        
        var signedCms = new SignedCms();
        	
       	try {
        	signedCms.Decode(receivedBytes);
        } catch (Exception e) {
        	Debug.Log("ERROR: " + e.Message);
        	return false;
        }
        
        try {
        	// Passing false verifies the signature and also validates the signer certificates, not
        	// only the signature.
        	signedCms.CheckSignature(false);
	        
		} catch (Exception e) {
			Debug.Log("ERROR: " + e.Message);
			return false;
		}

        // The first signer is read as an issuer-and-serial identifier, and its issuer name must
        // contain the expected text.
        var serial =
            (X509IssuerSerial) signedCms.SignerInfos[0].SignerIdentifier.Value;
        var issuerName = serial.IssuerName;
        if (!issuerName.Contains("Apple")) {
        	return false;
        }
        
        return true;
    }
	
	/// <summary>
	/// The server identifies the buyer by the device identifier, sent in the Email field with a
	/// salted Md5.Md5Sum hash. A transport error asks the user to check the connection. A reply
	/// containing "Error." shows the expired or disclaimer message. Any other reply is split on '|'
	/// and matched by its verification phrase.
	/// </summary>
	public IEnumerator DirectRestore () {
		var newform = new WWWForm();
		
		newform.AddField("id", "null");
		newform.AddField("Game", gameName);
		newform.AddField("Email", SystemInfo.deviceUniqueIdentifier);
		newform.AddField("Hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RESTORE_HASH_SALT"));
		
		WWW check_post = new WWW(checkdirectaddress, newform);
	    yield return check_post;
	    
	    if(!string.IsNullOrEmpty(check_post.error)){

			GUIAbout.showOK = true;
	    	GUIAbout.messageString = LanguageManager.GetText("AboutInternetVerify");
	    } else {
	   		
	    	if (check_post.text.Contains ("Error.")) {
	    		
	    		if (check_post.text.Contains ("subscription has expired")) {
		    		GUIAbout.showOK = true;
	    			GUIAbout.messageString = LanguageManager.GetText("IntroExpired");
		    	} else {
		    		GUIAbout.showOK = true;
		    		GUIAbout.messageString = LanguageManager.GetText("IAPDisclaimer");
		    	}
		    	
		    } else {
		    	// Field positions depend on the reply type: the license hash is in field 1. For
		    	// subscriptions and tokens, field 0 holds the expiration or koin count and field 2
		    	// holds the hash.
		    	string[] subslines = check_post.text.Split(new char[]{"|"[0]});
    			string keytemp;
    			
    			if (check_post.text.Contains ("License Verified.")) {
	    			keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, GUIAbout.gameNameKEY);
    		    	// A grant happens only when the returned field equals Md5.Md5Sum of the
    		    	// locally generated key plus the license salt, so the server reply must match
    		    	// a key built on this device.
    		    	if (subslines[1] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
    		    		GUIAbout.unlocked = true;
			    		
			    		PlayerPrefs.SetString("Email",  SystemInfo.deviceUniqueIdentifier);
			 			PlayerPrefs.SetString("KeyCode", keytemp);
			 		}
    			} else if (check_post.text.Contains ("Subscription Verified.")) {
    				keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, "Subscription");
    				if (subslines[2] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
			    		GUIAbout.unlocked = true;
			    		
			    		PlayerPrefs.SetString("Email",  SystemInfo.deviceUniqueIdentifier);
			 			PlayerPrefs.SetString("KeyCode", keytemp);
			 			
			    		GUIAbout.expiration = subslines[0];
    		    	}
    			} else if (check_post.text.Contains ("Tokens Verified.")) {
    				keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, "PayPerPlay");
    				if (subslines[2] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
    					PlayerPrefs.SetString("Email",  SystemInfo.deviceUniqueIdentifier);
			 			PlayerPrefs.SetString("KeyCode", keytemp);
			 			
    					// For example, a tokens reply with fields 5, a second field and a matching
    					// hash sets koins to 5; a count of 0 or less also shows the coins-finished
    					// message.
    					GUIAbout.koins = int.Parse(subslines[0]);
    					if (GUIAbout.koins < 1) {
    						GUIAbout.showOK = true;
    						GUIAbout.messageString = LanguageManager.GetText("AboutCoinsFinished");
    					}
    				}
    			} else {
    				// A reply with none of the three verification phrases is treated like an error
    				// reply.
    				GUIAbout.showOK = true;
    				GUIAbout.messageString = LanguageManager.GetText("IAPDisclaimer");
    			}
		    }
    	}
	}
	
	/// <summary>
	/// Reads the output of Shell.shell run with /sbin/ifconfig and en0, and takes the 17 characters
	/// after "ether" and its following space. For example, "ether a1:b2:c3:d4:e5:f6" yields
	/// "a1:b2:c3:d4:e5:f6", which is split on ':' into six hex pairs.
	/// </summary>
	public byte[] getMacAddress () {
		string result = Shell.shell("/sbin/ifconfig", "en0");
		result = result.Substring(result.IndexOf("ether") + 6, 17);
	
		string[] segments = result.Split(new char[]{":"[0]});
		byte[] macbytes = new byte[6];
		for(int i=0; i<6; ++i) {
			int curr = int.Parse(segments[i], System.Globalization.NumberStyles.AllowHexSpecifier);
			// Masking with 0xFF keeps only the low byte of each parsed pair.
			macbytes[i] = (byte) (curr & 0xFF);
		}
		return macbytes;
	}
}
