// Stand-in for the Unibill in-app purchase library (billing): it reads the inventory through Resources.Load and
// answers unpaid: a purchase is declined, a restore finds nothing bought, an Apple receipt refresh fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum PurchaseFailureReason { SYSTEM_NOT_READY, STORE_NOT_AVAILABLE, DUPLICATE_TRANSACTION, ITEM_ID_NOT_FOUND, INVALID_RECEIPT, USER_CANCELLED, PAYMENT_DECLINED, UNKNOWN }

public class PurchasableItem
{
	public string LocalId { get; }
	public string localizedPriceString { get; }
	public string receipt { get; }
	public PurchasableItem(string localId, string localizedPriceString, string receipt) { LocalId = localId; this.localizedPriceString = localizedPriceString; this.receipt = receipt; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; }
	public string Receipt { get; }
	public PurchaseEvent(PurchasableItem purchasedItem, string receipt) { PurchasedItem = purchasedItem; Receipt = receipt; }
}

public class PurchaseFailedEvent
{
	public PurchasableItem PurchasedItem { get; }
	public PurchaseFailureReason Reason { get; }
	public PurchaseFailedEvent(PurchasableItem purchasedItem, PurchaseFailureReason reason) { PurchasedItem = purchasedItem; Reason = reason; }
}

public interface IAppleExtensions
{
	event Action<string> onAppReceiptRefreshed;
	event Action onAppReceiptRefreshFailed;
	void refreshAppReceipt();
}

class AppleExtensions : IAppleExtensions
{
	public event Action<string> onAppReceiptRefreshed;
	public event Action onAppReceiptRefreshFailed;
	/// <summary>
	/// Always fails at once in this stub, so onAppReceiptRefreshed is never raised, unlike Unibill,
	/// which asks Apple for a fresh receipt.
	/// </summary>
	public void refreshAppReceipt() => onAppReceiptRefreshFailed?.Invoke();
}

public static class Unibiller
{
	static readonly AppleExtensions apple = new AppleExtensions();
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

	public static void Initialise()
	{
		TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
		if (inventory == null)
		{
			onBillerReady?.Invoke(UnibillState.CRITICAL_ERROR);
			return;
		}
		List<object> items = (Unibill.Impl.MiniJSON.jsonDecode(inventory.text) as Dictionary<string, object>)["purchasableItems"] as List<object>;
		AllPurchasableItems = items.Cast<Dictionary<string, object>>().Select(i => new PurchasableItem((string)i["id"], (string)i["localizedPriceString"], string.Empty)).ToArray();
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	/// <summary>
	/// Always 0 in this stub, so no item counts as owned, whereas Unibill reports how many times
	/// the item has been bought.
	/// </summary>
	public static int GetPurchaseCount(PurchasableItem item) => 0;
	/// <summary>
	/// Every purchase is declined at once with PAYMENT_DECLINED in this stub, with no store dialog,
	/// unlike Unibill, which hands the purchase to the platform store.
	/// </summary>
	public static void initiatePurchase(PurchasableItem item, string developerPayload) => onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, PurchaseFailureReason.PAYMENT_DECLINED));
	public static void restoreTransactions() => onTransactionsRestored?.Invoke(true);
	public static IAppleExtensions getAppleExtensions() => apple;
}

namespace Unibill.Impl
{
	public static class MiniJSON
	{
		// JSON to dictionaries, lists, strings, numbers (double) and bools; null when the text is not JSON.
		public static object jsonDecode(string json)
		{
			try
			{
				using JsonDocument doc = JsonDocument.Parse(json);
				return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e) => e.ValueKind switch
		{
			JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
			JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
			JsonValueKind.String => e.GetString(),
			JsonValueKind.Number => e.GetDouble(),
			JsonValueKind.True => true,
			JsonValueKind.False => false,
			_ => null,
		};
	}
}
