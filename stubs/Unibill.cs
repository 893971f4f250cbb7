// Stand-in for the Unibill store library (Unibiller and its types), a billing service that cannot be
// reached here. It reads the inventory and answers unpaid: every purchase is declined, nothing has been
// bought and a restore finds nothing. Only a test's own call (CompletePurchase) completes a purchase.
using System;
using System.Text.Json;
using UnityEngine;

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; set; }
	public string receipt { get; set; }
}

namespace Unibill
{
	public class PurchaseEvent
	{
		public readonly PurchasableItem PurchasedItem;
		public readonly string Receipt;

		internal PurchaseEvent(PurchasableItem item, string receipt)
		{
			PurchasedItem = item;
			Receipt = receipt;
		}
	}

	/// <summary>The numbers are the ones UnibillHelper.onFailed maps to its messages.</summary>
	public enum PurchaseFailureReason
	{
		NOT_READY, NOT_AVAILABLE, ALREADY_PURCHASED, ITEM_UNAVAILABLE,
		INVALID_RECEIPT, CANCELLED, PAYMENT_DECLINED, UNKNOWN
	}

	public class PurchaseFailedEvent
	{
		public readonly PurchaseFailureReason Reason;

		internal PurchaseFailedEvent(PurchaseFailureReason reason) => Reason = reason;
	}
}

public class AppleExtensions
{
	public event Action<string> onAppReceiptRefreshed;
	public event Action onAppReceiptRefreshFailed;
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	static readonly AppleExtensions appleExtensions = new AppleExtensions();

	public static PurchasableItem[] AllPurchasableItems { get; private set; }

	/// <summary>Reads the inventory (a JSON array of items with an Id), then tells the biller is ready.</summary>
	public static void Initialise()
	{
		TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
		if (inventory != null) AllPurchasableItems = JsonSerializer.Deserialize<PurchasableItem[]>(inventory.text);
		onBillerReady?.Invoke(inventory == null ? UnibillState.CRITICAL_ERROR : UnibillState.SUCCESS);
	}

	public static AppleExtensions getAppleExtensions() => appleExtensions;

	public static int GetPurchaseCount(PurchasableItem item) => 0;

	public static void initiatePurchase(PurchasableItem item, string payload) =>
		onPurchaseFailed?.Invoke(new Unibill.PurchaseFailedEvent(Unibill.PurchaseFailureReason.PAYMENT_DECLINED));

	public static void restoreTransactions() => onTransactionsRestored?.Invoke(true);

	internal static void CompletePurchase(PurchasableItem item, string receipt) =>
		onPurchaseCompleteEvent?.Invoke(new Unibill.PurchaseEvent(item, receipt));
}
