/*
 * Buys store products for the game. InitializePurchasing registers the server's product list with
 * the store, and BuyProductID starts a purchase once the store is ready. The store's callbacks
 * report each outcome through RaiseResult to OnPurchaseSuccess. A successful purchase stays
 * pending until ConfirmPendingPurchase is called after the server has granted it.
 */
using System.Collections.Generic;
using Entity;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's wrapper over the device store (UnityEngine.Purchasing): it registers the products
/// that the server lists, buys one, and reports the result through OnPurchaseSuccess.
/// </summary>
public class UnityIapHelper : SingletonMonoBehaviourFast<UnityIapHelper>, IStoreListener
{
    public delegate void OnPurchaseDelegate(bool result, string errorMsg = "", string storeId = "", string receipt = "", PaymentEntity.PurchaseInfo purchaseInfo = null);

    /// <summary>
    /// Raised once per purchase: true with the store's id, receipt and price, or false with the
    /// failure reason's name.
    /// </summary>
    public event OnPurchaseDelegate OnPurchaseSuccess;

    private IStoreController _storeController;
    private Product _pendingProduct;
    private bool _isInitializing;

    public void InitializePurchasing(List<PaymentEntity.PaymentInfo> paymentList)
    {
        // Only one initialisation runs at a time, and none after a success. OnInitializeFailed
        // clears the flag, so a later call can try again.
        if (_storeController != null || _isInitializing) return;
        _isInitializing = true;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (PaymentEntity.PaymentInfo payment in paymentList)
        {
            // Every product is registered as consumable, under its store id.
            builder.AddProduct(payment.store_id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId, string payload)
    {
        Product product = _storeController != null ? _storeController.products.WithID(productId) : null;
        // Before the store is ready, or for an unknown or unavailable id, the failure is reported
        // at once.
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogError("BuyProductID: product not available : " + productId);
            RaiseResult(false, PurchaseFailureReason.ProductUnavailable.ToString());
            return;
        }
        // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
        _storeController.InitiatePurchase(product, payload);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _isInitializing = false;
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        _isInitializing = false;
        Debug.LogError("OnInitializeFailed : " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        // Only the latest purchase is kept, so a second purchase before confirmation replaces the
        // first.
        _pendingProduct = product;
        PaymentEntity.PurchaseInfo purchaseInfo = new PaymentEntity.PurchaseInfo();
        purchaseInfo.storeId = product.definition.storeSpecificId;
        purchaseInfo.isoCurrencySymbol = product.metadata.isoCurrencyCode;
        // The cast drops the fraction: a price of 1.99 gives 1.
        purchaseInfo.priceInLocalCurrency = (int)product.metadata.localizedPrice;
        RaiseResult(true, string.Empty, product.definition.id, product.receipt, purchaseInfo);
        // Pending keeps the transaction open in the store until ConfirmPendingPurchase closes it.
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Called once the server has granted the purchase: the store closes the pending transaction.
    /// </summary>
    public void ConfirmPendingPurchase()
    {
        if (_storeController == null || _pendingProduct == null) return;
        _storeController.ConfirmPendingPurchase(_pendingProduct);
        // Cleared so that a second call does nothing.
        _pendingProduct = null;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogError("OnPurchaseFailed : " + failureReason);
        RaiseResult(false, failureReason.ToString());
    }

    private void RaiseResult(bool result, string errorMsg, string storeId = "", string receipt = "", PaymentEntity.PurchaseInfo purchaseInfo = null)
    {
        // With no subscriber, the result is lost.
        if (OnPurchaseSuccess != null) OnPurchaseSuccess(result, errorMsg, storeId, receipt, purchaseInfo);
    }
}
