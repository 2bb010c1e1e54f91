/*
 * Connects to Unity IAP with a single non-consumable product for removing ads and records its
 * purchase in the static IsAdsDisabled flag. Init registers the product under its App Store and
 * Google Play ids and starts initialization. OnInitialized keeps the controller and extensions and
 * raises OnStoreInitialized. Purchases, restores and the products list rely on what OnInitialized
 * stores.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Store : MonoBehaviour, IStoreListener, IStoreController
{
    public static Action OnStoreInitialized;
    public static bool IsAdsDisabled = false;

    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// This returns null until OnInitialized has stored a controller.
    /// </summary>
    public ProductCollection products { get { return controller != null ? controller.products : null; } }

    public bool IsInitialized { get; private set; }

    void Awake()
    {
        // IsInitialized is set at the start of Init, before the asynchronous initialization
        // reports back, so it marks that a request was made, not that it succeeded.
        if (IsInitialized) return;

        Init();
    }

    public void Init()
    {
        IsInitialized = true;

        var builder = ConfigurationBuilder.Instance(
            StandardPurchasingModule.Instance());

        builder.AddProduct(
            "noads", ProductType.NonConsumable,
            new IDs()
            {
                { "com.FentaTia.SaveMongwau.noads", AppleAppStore.Name },
                { "noads", GooglePlay.Name }
            });

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        if (OnStoreInitialized != null)
        {
            OnStoreInitialized.Invoke();
        }

        Debug.LogWarning("Store: Initialized");
        Analytics.CustomEvent("Store.init.true");
    }

    public void RestorePurchases()
    {
        // This uses the Apple extension; a successful restore counts only if the first product,
        // the only one Init adds, has a receipt.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            if (result)
            {
                if (products != null && products.all.Length > 0 && products.all[0].hasReceipt)
                {
                    IsAdsDisabled = true;
                    Debug.Log("Restoring purchases");
                }
                else
                {
                    Debug.Log("Nothing to restore");
                }
            }
        });
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == "com.FentaTia.SaveMongwau.noads" ||
            e.purchasedProduct.definition.id == "noads")
        {
            IsAdsDisabled = true;
        }

        // Returning Complete tells Unity IAP the purchase is finished, so it is not delivered
        // again as pending.
        return PurchaseProcessingResult.Complete;
    }

    public void RemoveAds()
    {
        // InitiatePurchase(string) does not read the id; it buys the first product in
        // controller.products.all.
        InitiatePurchase(string.Empty);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Store: Initialize failed.");
        Analytics.CustomEvent("Store.init.false");
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }

    public void InitiatePurchase(Product product, string payload)
    {
    }

    public void InitiatePurchase(string productId, string payload)
    {
    }

    public void InitiatePurchase(Product product)
    {
    }

    public void InitiatePurchase(string productId)
    {
        Analytics.CustomEvent("Store.initPurchase");

        if (controller != null)
        {
            controller.InitiatePurchase(controller.products.all[0]);
        }
        else
        {
            Debug.LogWarning("Controller null");
        }
    }

    public void FetchAdditionalProducts(System.Collections.Generic.HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
    {
    }

    public void ConfirmPendingPurchase(Product product)
    {
    }
}
