/*
 * Tests the store part of the About screen, which the harness drives by clicks and waits, with the
 * helper's purchase callbacks called directly using receipts built here. Apple receipts are CMS
 * signatures made with self-signed certificates, Google receipts are JSON with an RSA SHA1
 * signature whose modulus is written into the helper by reflection, and Amazon receipts are plain
 * JSON. Tests read and set static state on GUIAbout and UnibillHelper, and Dispose resets the
 * mobile flag after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using Xunit;
using static AboutTests;

public class StoreTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test and disposes it afterwards, so the flag is set
	/// back to false after every test, whatever the test did.
	/// </summary>
	public void Dispose() => PlayIntroSound.mobile = false;

	/// <summary>
	/// Expression-bodied, so it is evaluated on every access rather than cached.
	/// </summary>
	static UnibillHelper Helper => Harness.Find<UnibillHelper>();

	/// <summary>
	/// All three fields are non-null; ReceiptChecks shows that leaving out sku or nulling receiptId
	/// makes AmazonValidate refuse the receipt.
	/// </summary>
	const string AmazonReceipt = "{\"userId\":\"u1\",\"receiptId\":\"r1\",\"sku\":\"com.quabetix.backgammon.license\"}";

	// Self-signed certificates of our own; the first two are trusted in the user's root store of the test's HOME, once per run
	// and before any chain is built (.NET reads that store again only every few seconds). The third is trusted nowhere.
	static X509Certificate2[] certs;

	static string AppleReceipt(int cert)
	{
		// ??= builds the three certificates only on the first call, each from its own 2048-bit key
		// and valid from a day ago to a year ahead; the returned certificate keeps its private
		// key, which CmsSigner needs to sign.
		certs ??= new[] { "Apple Root CA", "Example Store CA", "Apple Forged CA" }.Select((name, i) =>
		{
			using RSA rsa = RSA.Create(2048);
			X509Certificate2 c = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
			using X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			// Only the public certificate bytes go into the store, and only for indexes 0 and 1.
			if (i < 2) store.Add(X509CertificateLoader.LoadCertificate(c.RawData));
			return c;
		}).ToArray();
		// The cert argument picks the signer: ReceiptChecks expects AppleValidate to accept 0 and
		// refuse 1 and 2.
		SignedCms cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes("in_app com.quabetix.backgammon.license")));
		cms.ComputeSignature(new CmsSigner(certs[cert]));
		return Convert.ToBase64String(cms.Encode());
	}

	// A Google Play receipt signed with a key of our own, whose public modulus goes into the helper's Modulus field.
	static string GoogleReceipt(UnibillHelper helper, string json, bool tamper = false)
	{
		using RSA rsa = RSA.Create(2048);
		// Every call makes a new key and overwrites Modulus, so a receipt built by an earlier call
		// no longer verifies.
		typeof(UnibillHelper).GetField("Modulus", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(helper, Convert.ToBase64String(rsa.ExportParameters(false).Modulus));
		// The signature covers the untouched json; tamper appends a space afterwards, so the
		// signed bytes and the sent bytes differ.
		string sign = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
		return System.Text.Json.JsonSerializer.Serialize(new { json = tamper ? json + " " : json, signature = sign });
	}

	[Fact]
	public void StoreShowsTheInventorysItemsAndRestore()
	{
		About(store: AppStore.Google);
		Assert.Contains("[log] onBillerReady: SUCCESS", Harness.Output);
		Assert.Equal("com.quabetix.backgammon.license", UnibillHelper.items[0].LocalId);
		// Each caption is expected with a literal backslash and n between its two lines.
		foreach (string shown in new[] { "Button 780,240 160x80 License\\nUS $4.95", "Button 780,340 160x80 10 Tokens\\nUS $0.99",
			"Button 780,440 160x80 Subscription\\nUS $4.95", "Already bought? Restore your purchases.", "Button 780,540 160x80 Restore" })
			Assert.Contains(shown, Screen());
		// No TextField is shown while the store is on, unlike the store-less case in the next
		// test.
		Assert.DoesNotContain("TextField", Screen());
	}

	[Fact]
	public void StoreStaysOffWithoutAStoreOrAnInventory()
	{
		About();
		Assert.False(Helper.enabled);
		Assert.False(UnibillHelper.IAPready);
		Assert.Contains("TextField", Screen());

		string inventory = Path.Combine(AppContext.BaseDirectory, "Resources", "unibillInventory.json");
		// With the inventory moved out of Resources, the helper finds none; finally moves it back
		// even when an assert fails.
		File.Move(inventory, Path.Combine(AppContext.BaseDirectory, "unibillInventory.away"));
		try
		{
			About(store: AppStore.Amazon);
			Assert.Contains("[error] You must define your purchasable inventory within the inventory editor!", Harness.Output);
			Assert.False(Harness.Named("About").activeInHierarchy);
			Assert.Equal("", Screen());
		}
		finally { File.Move(Path.Combine(AppContext.BaseDirectory, "unibillInventory.away"), inventory); }
	}

	[Fact]
	public void PurchaseIsDeclinedAndRestoreAsksTheServer()
	{
		Start s = About(RuntimePlatform.Android, AppStore.Samsung);
		// The point 800,260 lies inside the License button, which spans x 780 to 940 and y 240 to
		// 320.
		Run(s, "click 800 260", "wait 0.1");
		Assert.Contains("[log] Purchase failed: PAYMENT_DECLINED", Harness.Output);
		Assert.Contains("Label 240,500 800x60 The payment was declined.", Screen());
		// 600,660 hits the OK button (580 to 700, 640 to 700), and 800,560 hits Restore.
		Run(s, "click 600 660", "wait 0.1", "click 800 560", "wait 0.1");
		Assert.Contains("Label 240,500 800x60 Could not verify your purchase. Please check your internet connection.", Screen());
		Assert.Contains("Button 580,640 120x60 OK", Screen());
		Assert.False(GUIAbout.unlocked);

		// Behind the licence there is nothing to restore.
		Run(s, "click 600 660", "wait 0.1");
		// Restore is called directly here, not through a click.
		GUIAbout.koins = 2;
		Unibiller.restoreTransactions();
		Assert.Equal("Your purchase is already active. There is nothing to restore.", GUIAbout.messageString);
	}

	[Fact]
	public void EachFailureReasonHasItsOwnText()
	{
		About(store: AppStore.Google);
		// Enum.GetValues returns the reasons in declaration order, which is the order of the
		// expected texts; message and OK flag are reset first, so each text comes from that one
		// call.
		string[] texts = Enum.GetValues<PurchaseFailureReason>().Select(r =>
		{
			GUIAbout.messageString = "";
			GUIAbout.showOK = false;
			Helper.onFailed(new PurchaseFailedEvent(UnibillHelper.items[0], r));
			Assert.True(GUIAbout.showOK);
			return GUIAbout.messageString;
		}).ToArray();
		Assert.Equal(new[] { "The store is not ready yet. Please try again in a moment.", "The store is not available. Please try again later.",
			"You already bought this item. Press Restore to get it back.", "This item is not available in the store right now.",
			"The store sent an invalid receipt. The purchase could not be completed.", "The purchase was cancelled.",
			"The payment was declined.", "An unknown error happened during the purchase." }, texts);
		Helper.onDeferred(UnibillHelper.items[0]);
		Assert.Equal("Your purchase is waiting for approval. It will finish once it is approved.", GUIAbout.messageString);
	}

	[Theory]
	[InlineData(AppStore.Amazon, RuntimePlatform.Android)]
	[InlineData(AppStore.Samsung, RuntimePlatform.Android)]
	[InlineData(AppStore.Google, RuntimePlatform.Android)]
	[InlineData(AppStore.iOSAppStore, RuntimePlatform.IPhonePlayer)]
	[InlineData(AppStore.MacAppStore, RuntimePlatform.OSXPlayer)]
	public void APurchaseThatGoesThroughIsValidatedByTheServerWhichRefuses(AppStore store, RuntimePlatform platform)
	{
		Start s = About(platform, store);
		// 800,360 is inside the 10 Tokens button, then OK closes the resulting message.
		Run(s, "click 800 360", "wait 0.1", "click 600 660", "wait 0.1");
		// Apple stores get a receipt signed with certificate 0, which AppleValidate accepts.
		string receipt = store switch
		{
			AppStore.Amazon => AmazonReceipt,
			AppStore.Samsung => new string('a', 64),
			AppStore.Google => GoogleReceipt(Helper, "{\"orderId\":\"1\"}"),
			_ => AppleReceipt(0),
		};
		// The receipt passes the local check, but the server answers 404, so neither the licence
		// nor the tokens are granted.
		Helper.onPurchased(new PurchaseEvent(UnibillHelper.items[1], receipt));
		Run(s, "wait 0.1");
		Assert.Contains("[log] Receipt validated locally", Harness.Output);
		Assert.Contains("Label 240,500 800x60 Error. 404 Not Found", Screen());
		Assert.Contains("Button 580,640 120x60 OK", Screen());
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);

		// Only a purchase begun on this screen is validated; an invalid or empty receipt is refused before the server.
		UnibillHelper.purchaseInitiated = false;
		GUIAbout.messageString = "";
		Helper.onPurchased(new PurchaseEvent(UnibillHelper.items[0], receipt));
		Run(s, "wait 0.1");
		Assert.Equal("", GUIAbout.messageString);
		// For Samsung and Apple the bad receipt is an x plus characters 1 to 62, so the
		// 64-character Samsung string becomes a 63-character one that starts with x.
		foreach (var (bad, text) in new[] { (store == AppStore.Amazon ? "{\"userId\":null,\"receiptId\":\"r1\",\"sku\":\"x\"}" : store == AppStore.Google ? GoogleReceipt(Helper, "{}", true) : "x" + receipt.Substring(1, 62), "The purchase receipt is not valid."),
			("", "The store did not send a receipt for this purchase.") })
		{
			// Set again before each receipt so the callback treats it as begun on this screen.
			UnibillHelper.purchaseInitiated = true;
			Helper.onPurchased(new PurchaseEvent(UnibillHelper.items[2], bad));
			Run(s, "wait 0.1");
			Assert.Equal(text, GUIAbout.messageString);
		}
	}

	[Fact]
	public void ReceiptChecks()
	{
		About(store: AppStore.Google);
		UnibillHelper h = Helper;
		Assert.True(h.AmazonValidate(AmazonReceipt));
		Assert.False(h.AmazonValidate("{\"userId\":\"u1\",\"receiptId\":\"r1\"}"));
		Assert.False(h.AmazonValidate("{\"userId\":\"u1\",\"receiptId\":null,\"sku\":\"x\"}"));

		Assert.True(h.AppleValidate(AppleReceipt(0)));
		Assert.False(h.AppleValidate(AppleReceipt(1)));
		Assert.False(h.AppleValidate(AppleReceipt(2)));
		Assert.False(h.AppleValidate("not a receipt!"));
		// The right text without a CMS signature is still refused.
		Assert.False(h.AppleValidate(Convert.ToBase64String(Encoding.UTF8.GetBytes("in_app com.quabetix.backgammon.license"))));
		Assert.False(h.AppleValidate(""));

		string json = "{\"orderId\":\"GPA.1\",\"productId\":\"com.quabetix.backgammon.license\"}";
		Assert.True(h.GoogleValidate(GoogleReceipt(h, json)));
		Assert.False(h.GoogleValidate(GoogleReceipt(h, json, tamper: true)));
		string other = GoogleReceipt(h, json);
		// This call replaces the modulus, so the receipt from the previous line fails.
		GoogleReceipt(h, json);
		Assert.False(h.GoogleValidate(other));
	}

	[Fact]
	public void AnInvalidReceiptFoundOnRefreshTurnsTheLicenceOff()
	{
		Start s = About(RuntimePlatform.OSXPlayer, AppStore.MacAppStore);
		// The refresh handler is private, so it is reached by reflection.
		MethodInfo refreshed = typeof(UnibillHelper).GetMethod("onAppReceiptRefreshed", BindingFlags.Instance | BindingFlags.NonPublic);
		GUIAbout.unlocked = true;
		refreshed.Invoke(Helper, new object[] { AppleReceipt(0) });
		Run(s, "wait 0.1");
		Assert.True(GUIAbout.unlocked);
		// An invalid receipt only sets doDeactivate; the licence and tokens are cleared on the
		// next wait, which is why koins is set in between.
		refreshed.Invoke(Helper, new object[] { "garbage" });
		Assert.True(UnibillHelper.doDeactivate);
		GUIAbout.koins = 4;
		Run(s, "wait 0.1");
		Assert.Contains("[log] Invalid Receipt. Full version deactivated.", Harness.Output);
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);
		Assert.False(UnibillHelper.doDeactivate);
		Assert.Contains("Button 780,540 160x80 Restore", Screen());
	}
}
