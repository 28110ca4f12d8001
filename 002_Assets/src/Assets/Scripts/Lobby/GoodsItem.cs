/*
 * Shows one shop entry and routes its buy click. Reset stores the key and callback and writes the
 * name and cost labels. It then shows the unpurchased look and switches to the purchased look when
 * the user's flag for that key is set. Purchase flags come from ServerUserData when its instance
 * exists, otherwise from LocalUserData. OnClickGoodsBuy blocks a repeat purchase of the two
 * one-time items with a popup, and otherwise passes the key to the callback.
 */
using UnityEngine;
using I2.Loc;

public class GoodsItem : MonoBehaviour
{
    #region PUBLIC_VALUE_AREA    
    public UILabel _goodsName = null;
    public UILabel _goodsCost = null;
    public UISprite _costIcon = null;
    public UILabel _alreadyBuyingLabel = null;
    public GameObject _buyingObj = null;
    #endregion //PUBLIC_VALUE_AREA

    #region PRIVATE_VALUE_AREA
    /// <summary>
    /// Narrowed to a byte in Reset; both the purchased-mark check and the click handler compare
    /// against this value.
    /// </summary>
    private byte _goodsKey = 0;
    #endregion //PRIVATE_VALUE_AREA

    #region PUBLIC_DELEGATE_AREA
    public System.Action<int> OnClickCallback;
    #endregion //PUBLIC_DELEGATE_AREA

    #region PUBLIC_METHOD_AREA    
    public void Reset(int goodsKey, string goodsName, string goodsCost, System.Action<int> onClickCallback)
    {
        // A null callback keeps the one already assigned, so later Resets can omit it without
        // losing the click target.
        if(null != onClickCallback)
            this.OnClickCallback = onClickCallback;

        this._goodsKey = (byte)goodsKey;

        if (null != _costIcon) { _costIcon.gameObject.SetActive(true); }
        if (null != _alreadyBuyingLabel) { _alreadyBuyingLabel.gameObject.SetActive(false); }
        // Clears any purchased look left from a previous key before the check below; otherwise a
        // reused slot would keep the old mark when the new key has no flag set.
        this.setBuyingMark(false);
        this.setAlreadyPurchasedIcon(this._goodsKey);

        if (null != _goodsName) { _goodsName.text = goodsName; }
        if (null != _goodsCost) { _goodsCost.text = goodsCost; }
    }

    public void OnClickGoodsBuy()
    {
        // item key 이미 구매해 놓은 유저...
        if (_goodsKey == (int)LowData.E_SHOP_ITEM.KEY)
        {
            // Server data is used when its singleton exists; the local flag is the fallback.
            bool isItemKeyBuying = false;
            if (ServerUserData.Instance != null)
                isItemKeyBuying = ServerUserData.Instance.IK;
            else
                isItemKeyBuying = LocalUserData.Instance.IsItemKeyBuying;

            if (isItemKeyBuying) // 구매한 아이템 내역 체크
            {
                // Shows a one-button popup and returns before the callback, so an owned key item
                // cannot be bought again from this slot.
                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, LocalizationManager.GetTermTranslation("sys"),
                        LocalizationManager.GetTermTranslation("limitItem"), 0, this.onCallbackOK);
                return;
            }
        }
        else if (_goodsKey == (int)LowData.E_SHOP_ITEM.ADSX)
        {
            bool isItemAdsXBuying = false;
            if (ServerUserData.Instance != null)
                isItemAdsXBuying = ServerUserData.Instance.IADX;
            else
                isItemAdsXBuying = LocalUserData.Instance.IsItemAdsXBuying;

            if (isItemAdsXBuying) // 구매한 아이템 내역 체크
            {
                // Same blocking popup as for the key item, closed through onCallbackOK.
                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, LocalizationManager.GetTermTranslation("sys"),
                        LocalizationManager.GetTermTranslation("limitItem"), 0, this.onCallbackOK);
                return;
            }
        }

        // Reached for every other key, including the missile items even when they are marked as
        // purchased; the callback receives the key widened back to int.
        if (null != this.OnClickCallback) { this.OnClickCallback(_goodsKey); }
    }
    #endregion //PUBLIC_METHOD_AREA

    private void onCallbackOK()
    {
        // Closes the popup by calling the same method with false and the same arguments.
        UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, LocalizationManager.GetTermTranslation("sys"),
                        LocalizationManager.GetTermTranslation("limitItem"), 0, this.onCallbackOK);
    }

    #region PRIVATE_METHOD_AREA
    private void setAlreadyPurchasedIcon(int goodsKey)
    {
        // Switches on the stored _goodsKey, not the parameter, so Reset must assign _goodsKey
        // before calling this. Keys outside these five keep the unpurchased look set by Reset.
        switch (_goodsKey)
        {
            case (int)LowData.E_SHOP_ITEM.M3:
                if (ServerUserData.Instance != null)
                    this.setBuyingMark(ServerUserData.Instance.M0);
                else
                    this.setBuyingMark(LocalUserData.Instance.IsMissile3WayBuying);
                break;
            case (int)LowData.E_SHOP_ITEM.MC:
                if (ServerUserData.Instance != null)
                    this.setBuyingMark(ServerUserData.Instance.M1);
                else
                    this.setBuyingMark(LocalUserData.Instance.IsMissileCannonBuying);
                break;
            case (int)LowData.E_SHOP_ITEM.MG:
                if (ServerUserData.Instance != null)
                    this.setBuyingMark(ServerUserData.Instance.M2);
                else
                    this.setBuyingMark(LocalUserData.Instance.IsMissileGuidedBuying);
                break;
            case (int)LowData.E_SHOP_ITEM.KEY:
                if (ServerUserData.Instance != null)
                    this.setBuyingMark(ServerUserData.Instance.IK);
                else
                    this.setBuyingMark(LocalUserData.Instance.IsItemKeyBuying);
                break;
            case (int)LowData.E_SHOP_ITEM.ADSX:
                if (ServerUserData.Instance != null)
                    this.setBuyingMark(ServerUserData.Instance.IADX);
                else
                    this.setBuyingMark(LocalUserData.Instance.IsItemAdsXBuying);
                break;
        }
    }

    /// <summary>
    /// true hides the cost icon and price and shows the already-bought label, and false restores
    /// them; _buyingObj always follows the flag.
    /// </summary>
    private void setBuyingMark(bool isAlreadyBuyItem)
    {
        if (isAlreadyBuyItem)
        {
            if (null != _costIcon) { _costIcon.gameObject.SetActive(false); }
            if (null != _goodsCost) { _goodsCost.gameObject.SetActive(false); }
            if (null != _alreadyBuyingLabel) { _alreadyBuyingLabel.gameObject.SetActive(true); }
        }
        else
        {
            if (null != _costIcon) { _costIcon.gameObject.SetActive(true); }
            if (null != _goodsCost) { _goodsCost.gameObject.SetActive(true); }
            if (null != _alreadyBuyingLabel) { _alreadyBuyingLabel.gameObject.SetActive(false); }
        }

        if (null != _buyingObj) { _buyingObj.gameObject.SetActive(isAlreadyBuyItem); }
    }
    #endregion //PRIVATE_METHOD_AREA
}
