/*
 * Sets up Unity IAP for in-app coin purchases. At Start, every id in _productIDs is registered as
 * a consumable and initialization begins. OnInitialized stores the store controller. PurchaseItem
 * saves the caller's callbacks and starts the purchase. The outcome reaches ProcessPurchase or
 * OnPurchaseFailed, which call the saved callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 인앱 결제 (Unity IAP)
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    #region Variables
    public static IAPManager Instance;

    // SetGoodsPopup 의 상품 ID
    private static readonly string[] _productIDs = { "coin_1000", "coin_3300", "coin_6000", "coin_13000", "coin_42000", "coin_75000", "coin_6500" };

    private IStoreController _storeController = null;
    private Action<string, string> _onPurchaseSuccess = null;
    private Action _onPurchaseFailed = null;
    #endregion

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < _productIDs.Length; ++i)
        {
            builder.AddProduct(_productIDs[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 상품 구매. 성공시 onSuccess(receipt, productID), 실패시 onFailed
    /// </summary>
    public void PurchaseItem(string productID, Action<string, string> onSuccess, Action onFailed = null)
    {
        // Each call replaces the saved callbacks, so a purchase still pending from an earlier call
        // reports to the newest caller's callbacks.
        _onPurchaseSuccess = onSuccess;
        _onPurchaseFailed = onFailed;

        if (null == _storeController)
        {
            // Until OnInitialized has run, purchases fail at once through the normal failure path,
            // with a null product.
            OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
            return;
        }
        _storeController.InitiatePurchase(productID);
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (null != _onPurchaseSuccess)
        {
            _onPurchaseSuccess(e.purchasedProduct.receipt, e.purchasedProduct.definition.id);
        }
        // Complete is returned even when no success callback is set, so the purchase is finished
        // without any handler.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log(" !!!!! IAP PURCHASE FAILED !!!!! " + reason);
        if (null != _onPurchaseFailed)
        {
            _onPurchaseFailed();
        }
    }
    #endregion
}
