/*
 * Sets one shop item icon from an integer item key and shows or hides the object that holds it.
 * ResetItemData casts the key to LowData.E_SHOP_ITEM and maps it to a sprite name. It then resizes
 * the sprite with MakePixelPerfect before toggling the GameObject.
 */
using UnityEngine;

public class ItemDataSet : MonoBehaviour
{
    #region PUBLIC_VALUE_AREA
    public UISprite _currItemSpr = null;
    #endregion //PUBLIC_VALUE_AREA

    #region PUBLIC_METHOD_AREA    
    /// <summary>
    /// The active state is applied even when no sprite is assigned, so the object can still be
    /// shown or hidden.
    /// </summary>
    public void ResetItemData(int currGoodsItemKey, bool isActive)
    {
        if(null != this._currItemSpr)
        {
            _currItemSpr.spriteName = this.findCurrGoodsSprName(currGoodsItemKey);
            _currItemSpr.MakePixelPerfect();
        }

        this.setActive(isActive);
    }
    #endregion //PUBLIC_METHOD_AREA

    #region PRIVATE_METHOD_AREA
    /// <summary>
    /// Several keys share a sprite: ML, MM and MH all give icon_leaf, and MAX_COIN_2 reuses C4's
    /// icon_coin05; a key with no case returns an empty name.
    /// </summary>
    private string findCurrGoodsSprName(int currGoodsItemKey)
    {
        string retVal = string.Empty;
        // The cast does not check the integer, so a value outside the enum simply matches no case.
        switch ((LowData.E_SHOP_ITEM)currGoodsItemKey)
        {
            case LowData.E_SHOP_ITEM.KEY:
                retVal = "icon_keymark";
                break;
            case LowData.E_SHOP_ITEM.ADSX:
                retVal = "icon_adoff";
                break;
            case LowData.E_SHOP_ITEM.ML:
                retVal = "icon_leaf";
                break;
            case LowData.E_SHOP_ITEM.MM:
                retVal = "icon_leaf";
                break;
            case LowData.E_SHOP_ITEM.MH:
                retVal = "icon_leaf";
                break;
            case LowData.E_SHOP_ITEM.C0:
                retVal = "icon_Coin";
                break;
            case LowData.E_SHOP_ITEM.C1:
                retVal = "icon_Coin_2";
                break;
            case LowData.E_SHOP_ITEM.C2:
                retVal = "icon_Coin_3";
                break;
            case LowData.E_SHOP_ITEM.C3:
                retVal = "icon_coin_04";
                break;
            case LowData.E_SHOP_ITEM.C4:
                retVal = "icon_coin05";
                break;
            case LowData.E_SHOP_ITEM.C5:
                retVal = "icon_coin06";
                break;
            case LowData.E_SHOP_ITEM.MAX_COIN_2:
                retVal = "icon_coin05";
                break;
        }

        return retVal;
    }

    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }
    #endregion //PRIVATE_METHOD_AREA
}
