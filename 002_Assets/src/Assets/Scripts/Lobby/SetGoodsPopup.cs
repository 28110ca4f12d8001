/*
 * Runs a confirmation popup for buying one shop entry. ResetActive takes a goods index, fills the
 * icon widgets and labels from LowData._shopLowData, and shows or hides the GameObject.
 * OnClickBuyOk then checks the cost and ChargeItem; for coin- or leaf-priced entries it subtracts
 * the cost from ServerUserData when that exists, or from LocalUserData otherwise, and runs the
 * UpdateShopPanelData coroutine. Any other entry goes through IAPManager: a store success is
 * validated by NetworkManager, and on a valid result setResultPopup credits coins and runs the
 * same coroutine. _currGoodsIndex, set by ResetActive, is the state the buy path reads, so
 * ResetActive(index, true) must run before a buy button is pressed; _productID carries the store
 * product across the purchase callbacks.
 */
using UnityEngine;
using System.Collections;



public class SetGoodsPopup : MonoBehaviour
{
    // Set Icon Config
    public SetHeartCnt  _heartObj = null;
    /// <summary>
    /// Icon widgets: setActiveSpr hides all three and then shows only the one that fits the goods
    /// index. Any of them may be left unassigned, because every use is null-checked.
    /// </summary>
    public StatInfo     _statObj = null;
    public ItemDataSet  _itemObj = null;

    // Set Goods Info Config
    public UILabel  _messageLebel = null;
    /// <summary>
    /// Labels filled by setStatText and setCostData; each setter skips an unassigned label instead
    /// of failing.
    /// </summary>
    public UILabel  _goodsName = null;
    public UISprite _costIcon = null;
    public UILabel  _cost = null;
    public UILabel  _goodsCnt = null;

    // Components
    private SHOPPanel       _shopPanel = null;
    /// <summary>
    /// Both panels are looked up through UIManager on the first activation that finds them null,
    /// and are then kept for later calls and purchase callbacks.
    /// </summary>
    private LOBBYPanel      _lobbyPanel = null;

    /// <summary>
    /// Index of the shop entry on display, cast to byte as the key into
    /// LowData._shopLowData.DataInfoDic; -1 marks no selection and is set on hide and on cancel.
    /// </summary>
    private int     _currGoodsIndex;
    /// <summary>
    /// Store product identifier: cleared by ResetActive, set by buyIAPItem, overwritten by
    /// onPurchaseSuccess with the ID the store returns, then read by onCompleteValidateIAP and
    /// setResultPopup.
    /// </summary>
    private string  _productID;


    /// <summary>
    /// Shows or hides the popup; the default arguments hide it. With isActive true it finds any
    /// missing panels, records the index and fills icons, message, name, count and cost. With false
    /// it only clears the index. Both paths clear _productID before toggling the GameObject.
    /// </summary>
    public void ResetActive(int currGoodsIndex = -1, bool isActive = false)
    {
        if (isActive)
        {
            if (null == _shopPanel)
            {
                _shopPanel = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "SHOP").GetComponent<SHOPPanel>();
            }

            if (null == _lobbyPanel)
            {
                // The lobby panel is found by the name of the scene type active at the first
                // activation, and is not looked up again, even if the active scene type changes
                // later.
                _lobbyPanel = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString()).GetComponent<LOBBYPanel>();
            }

            _currGoodsIndex = currGoodsIndex;
            setActiveSpr(_currGoodsIndex); 
            setCostData(_currGoodsIndex);
        }
        else
        {
            _currGoodsIndex = -1;
        }        

        _productID = string.Empty;
        
        setActive(isActive);
    }
    
    /// <summary>
    /// Uses activeSelf, so the result reflects this object's own flag regardless of whether its
    /// parents are active.
    /// </summary>
    public bool IsActivePopup()
    {
        return (gameObject.activeSelf);
    }

    public void DeActivatePopup()
    {
        setActive(false);
    }



    // 아이템 정보 세팅
    private void setActiveSpr(int currGoodsIndex)
    {       
        // 모든 아이템을 전부 끔
        if (null != _heartObj)
        {
            // Passing -1 with false hides each widget first, so only the branch below turns one
            // back on.
            _heartObj.ResetHeartCnt(-1, false);
        }
        if (null != _statObj)
        {
            _statObj.ResetStatData(-1, -1, false);
        }
        if (null != _itemObj)
        {
            _itemObj.ResetItemData(-1, false);
        }

        // 넘겨 받은 index에 대해서 아이템 정보 세팅
        if (currGoodsIndex < (int)UtilitySetting.E_GOODS.CH)
        {
            // Entries ordered before CH in E_GOODS are stat upgrades and show their current level.
            // CH shows the current heart count. Every later entry uses the item widget, which is
            // given the goods index itself instead of a level.
            int statValue = getCurrStatValue(currGoodsIndex);
            if (null != _statObj)
            {
                _statObj.ResetStatData(statValue, currGoodsIndex, true);
            }
            setStatText(currGoodsIndex);
        }
        else if (currGoodsIndex == (int)UtilitySetting.E_GOODS.CH)
        {         
            if (null != _heartObj)
            {
                _heartObj.ResetHeartCnt(getCurrStatValue(currGoodsIndex), true);
            }
            setStatText(currGoodsIndex);
        }
        else
        {
            if (null != _itemObj)
            {
                _itemObj.ResetItemData(currGoodsIndex, true);
            }
            setStatText(currGoodsIndex);
        }
    }
        
    private void setGoodsText(string message)
    {
        if (null != _messageLebel)
        {
            _messageLebel.text = message;
        }
    }

    /// <summary>
    /// Writes the localized message for a goods key through I2 Localization terms. Stat, heart,
    /// key, ads and leaf entries use a fixed term. Coin entries insert a count-and-name string into
    /// the "buying" term. A key not listed here leaves the label holding its previous text.
    /// </summary>
    private void setStatText(int goodsKey)
    {
        string key = string.Empty;

        switch (goodsKey)
        {           
            case (int)UtilitySetting.E_GOODS.CP:               
                key = "Cp";

                if (null != _messageLebel) 
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                key = "Cs";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                key = "Ms";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                key = "Md";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                key = "Ch";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.KEY:
                key = "key";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.ADS:
                key = "adsx";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.LEAF_1:
            case (int)UtilitySetting.E_GOODS.LEAF_2:
            case (int)UtilitySetting.E_GOODS.LEAF_3:
                key = "leafDesc";

                if (null != _messageLebel)
                {
                    _messageLebel.text = I2.Loc.LocalizationManager.GetTermTranslation(key);
                }
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_1:
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_2:
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_3:
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_4:
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_5:
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_6:
                key = "buying";
                if (null != _messageLebel)
                {
                    // GoodsName_c is appended to the format string and GoodsCnt_i fills {0} with
                    // group separators. For example, a count of 1000 and the name Coin give "1,000
                    // Coin". That string then fills {0} of the translated "buying" term.
                    string goodsCnt = string.Format("{0:#,0} " + LowData._shopLowData.DataInfoDic[(byte)goodsKey].GoodsName_c, LowData._shopLowData.DataInfoDic[(byte)goodsKey].GoodsCnt_i);
                    _messageLebel.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(key), goodsCnt);
                }                
                break;

            // The special coin pack builds the same message as the normal packs.
            case (int)UtilitySetting.E_GOODS.COIN_SPECIAL:
                key = "buying";
                if (null != _messageLebel)
                {
                    string goodsCnt = string.Format("{0:#,0} " + LowData._shopLowData.DataInfoDic[(byte)goodsKey].GoodsName_c, LowData._shopLowData.DataInfoDic[(byte)goodsKey].GoodsCnt_i);
                    _messageLebel.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(key), goodsCnt);
                }
                break;
        }
    }
    
    // 비용 정보 세션
    private void setCostData(int currGoodsIndex)
    {
        // Without a shop row for the index, the method returns early and the name, count and cost
        // labels keep the values of the previously shown entry.
        if (false == LowData._shopLowData.DataInfoDic.ContainsKey((byte)currGoodsIndex))
        {
            return;
        }

        // Goods Name
        if ((int)UtilitySetting.E_GOODS.LEAF_1 <= currGoodsIndex && currGoodsIndex < (int)UtilitySetting.E_GOODS.COIN_NORMAL_1)
        {
            // Indexes from LEAF_1 up to, but not including, COIN_NORMAL_1 show the plain name and
            // a visible "x N" count label.
            setGoodsName(LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsName_c);
            setGoodsCnt(LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsCnt_i, true);
        }
        // Goods Count(Coin)
        else if ((int)UtilitySetting.E_GOODS.COIN_NORMAL_1 <= currGoodsIndex && currGoodsIndex <= (int)UtilitySetting.E_GOODS.COIN_SPECIAL)
        {
            // Coin entries fold the count into the name and hide the count label. For example,
            // GoodsCnt_i 3300 gives "3,300 " followed by GoodsName_c.
            string goodsCnt = string.Format("{0:#,0} " + LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsName_c, LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsCnt_i);
            
            setGoodsName(goodsCnt);
            setGoodsCnt(-1, false);
        }
        else
        {
            // Indexes outside both ranges show only the name, and the count label is hidden.
            setGoodsName(LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsName_c);
            setGoodsCnt(-1, false);
        }
        
        // The cost icon and the amount come from the same row in every branch.
        setCostIconSpr(LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].ConsumableType_b);
        setCostLabel(LowData._shopLowData.DataInfoDic[(byte)currGoodsIndex].GoodsCost_i);
    }

    /// <summary>
    /// Maps the row's currency type to a sprite name. A type other than COIN, LEAF or STRAW leaves
    /// sprName empty, and that is still assigned to the sprite.
    /// </summary>
    private void setCostIconSpr(int type)
    {
        string sprName = string.Empty;

        if (type == (int)UtilitySetting.E_ITEM_BUYING_TYPE.COIN)
        {
            sprName = "icon_Coin";
        }
        else if (type == (int)UtilitySetting.E_ITEM_BUYING_TYPE.LEAF)
        {
            sprName = "icon_leaf";
        }
        else if (type == (int)UtilitySetting.E_ITEM_BUYING_TYPE.STRAW)
        {
            sprName = "icon_doller";
        }

        if (null != _costIcon)
        {   
            _costIcon.spriteName = sprName;
        }
    }

    private void setCostLabel(int cost)
    {
        if (null != _cost)
        {
            // The #,0 format adds group separators for the current culture and shows no decimals,
            // so 12000 appears as 12,000 and 0 as 0.
            _cost.text = string.Format("{0:#,0}", cost);
        }
    }

    private void setGoodsName(string goodsName)
    {
        if (null != _goodsName)
        {
            _goodsName.text = goodsName;
        }
    }

    private void setGoodsCnt(int goodsCnt, bool isActive)
    {
        if (null != _goodsCnt)
        {
            // The text is set before visibility, so callers passing -1 with false leave "x -1" in
            // a hidden label.
            _goodsCnt.text = string.Format("x {0:#,0}", goodsCnt);
            _goodsCnt.gameObject.SetActive(isActive);
        }
    }

    private void setActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
    
    //-------------- Function ---------------
    // Popup Button Event
    public void OnClickBuyOk()
    {
        // Buy button handler. An index with no shop row closes the popup. Otherwise the cost is
        // checked against the currency named by ConsumableType_b, and ChargeItem must accept the
        // entry's shop key. Either failure opens a one-button global popup and leaves this popup
        // open.
        if (false == LowData._shopLowData.DataInfoDic.ContainsKey((byte)_currGoodsIndex))
        {
            setActive(false);
            return;
        }

        // Active Check
        bool isEnoughBuying = UtilitySetting.IsEnoughBuying(LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].ConsumableType_b, LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].GoodsCost_i);
        if (false == isEnoughBuying)
        {
            // The OK button calls onCallbackOk, which hides the global popup, so the player can
            // still cancel or retry here.
            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("notenoughcost"), 0, onCallbackOk, null, null, null);
            
            return;
        }

        // ChargeItem
        bool chargeItem = UtilitySetting.ChargeItem(UtilitySetting.GetBuyingShopKey(_currGoodsIndex));
        // A false result from ChargeItem stops the purchase before any balance changes, with the
        // "limitItem" message.
        if (false == chargeItem)
        {
            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("limitItem"), 0, onCallbackOk, null, null, null);
            return;
        }
        
        // Disable Panel Button 
        if (null != UIManager.Instance)
        {
            // The loading overlay goes up before any currency changes. It is lowered later in
            // UpdateShopPanelData, setResultFailPopup or setResultPopup.
            UIManager.Instance.SetActiveServerLoading(true, false);
        }

        // GroupKey
        if (LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].ConsumableType_b == (int)UtilitySetting.E_ITEM_BUYING_TYPE.COIN)
        {
            if (null != ServerUserData.Instance)
            {
                // Server Data
                int currCoin = ServerUserData.Instance.Coin - LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].GoodsCost_i;
                // With a server user, only the in-memory server copy changes here; it is sent by
                // UpdateServerUserGoodsData inside UpdateShopPanelData. For example, 5,000 coins
                // with GoodsCost_i 1,200 stores 3,800.
                ServerUserData.Instance.SetCoin(currCoin);
            }
            else
            {
                // Local Data
                int currCoin = LocalUserData.Instance.CoinCnt - LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].GoodsCost_i;
                // A guest's balance is changed and saved at once with UpdateLocalUserData.
                LocalUserData.Instance.SetCoinCnt(currCoin);
                LocalUserData.Instance.UpdateLocalUserData();
            }

            StartCoroutine(UpdateShopPanelData());
        }
        else if (LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].ConsumableType_b == (int)UtilitySetting.E_ITEM_BUYING_TYPE.LEAF)
        {
            if(null != ServerUserData.Instance)
            {
                // Server Data
                int currLeaf = ServerUserData.Instance.Leaf - LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].GoodsCost_i;
                // Same flow as the coin branch, applied to the leaf balance.
                ServerUserData.Instance.SetLeaf(currLeaf);
            }
            else
            {
                // Local Data
                int currLeaf = LocalUserData.Instance.LeafCnt - LowData._shopLowData.DataInfoDic[(byte)_currGoodsIndex].GoodsCost_i;
                LocalUserData.Instance.SetLeafCnt(currLeaf);
                LocalUserData.Instance.UpdateLocalUserData();
            }

            StartCoroutine(UpdateShopPanelData());
        }
        else
        {
            // Any other currency type is bought with real money through the store. Nothing is
            // deducted here, and the popup stays open until a store or validation callback closes
            // it.
            buyIAPItem(_currGoodsIndex);
        }
    }

    /// <summary>
    /// Finishes a purchase over several frames. It resets the lobby panel, plays the icon effect
    /// and sends tracking, pushes goods to the server, lowers the overlay, refreshes the shop,
    /// shows its success popup and hides this popup. Each step reads _currGoodsIndex, so the index
    /// must stay unchanged while the coroutine runs.
    /// </summary>
    private IEnumerator UpdateShopPanelData()
    {
        yield return new WaitForEndOfFrame();

        // Reset Now Panel
        if (null != UIManager.Instance && null != _lobbyPanel)
        {
            _lobbyPanel.Reset();
        }

        yield return new WaitForEndOfFrame();

        if (_currGoodsIndex < (int)UtilitySetting.E_GOODS.CH)
        {
            // Stat entries replay the stat effect at the current level, the heart entry replays
            // the heart effect, and all later entries, including coin packs bought through the
            // store, only send item tracking.
            int statValue = getCurrStatValue(_currGoodsIndex);
            if (null != _statObj)
            {
                _statObj.SetEffectStart(statValue, _currGoodsIndex, true);
            }

            setStatTrackingCode(_currGoodsIndex);
        }
        else if (_currGoodsIndex == (int)UtilitySetting.E_GOODS.CH)
        {
            if (null != _heartObj)
            {
                _heartObj.SetEffectStart(getCurrStatValue(_currGoodsIndex), true);
            }
            
            setStatTrackingCode(_currGoodsIndex);
        }
        else
        {
            setItemTrackingCode(_currGoodsIndex);
        }

        yield return new WaitForEndOfFrame();
        // Server UserData Update
        if (null != ServerUserData.Instance)
        {
            // This is the only point in the purchase flow where the changed server copy is sent to
            // the server.
            ServerUserData.Instance.UpdateServerUserGoodsData();
        }

        yield return new WaitForEndOfFrame();

        // Disable Panel Button 
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false, false);
        }

        // Shop Reset
        if (null != _shopPanel)
        {
            _shopPanel.Reset();
            _shopPanel.ActiveBuySuccessPopup(true, _currGoodsIndex);

            // IAP Page이면 Cash Page로 돌아간다
            if (_currGoodsIndex == (int)UtilitySetting.E_GOODS.COIN_SPECIAL)
            {
                _shopPanel.ChangeActiveTab(0);
            }
        }

        // Hiding comes last because deactivating this GameObject stops the coroutines it is
        // running.
        setActive(false);
    }

    /// <summary>
    /// Hides the global popup that OnClickBuyOk opened; with the first argument false it only
    /// closes.
    /// </summary>
    private void onCallbackOk()
    {
        UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, " NOT BUYING ITEM ", " Not Enough Cost ", 0, onCallbackOk, null, null, null);
    }

    /// <summary>
    /// Clears the selected index before hiding; _productID keeps its value until the next
    /// ResetActive.
    /// </summary>
    public void OnClickBuyCancel()
    {
        // Initialize
        _currGoodsIndex = -1;

        setActive(false);
    }
    ////using for tracking
    private void setStatTrackingCode(int currGoodsKey)
    {
        // Sends upgrade tracking for stat and heart entries and does nothing when NativeManager is
        // missing.
        if (null == NativeManager.Instance)
        {
            return;
        }

        // Ctrl Current Stat Value
        string trackingID = string.Empty;
        string trackingCode = string.Empty;

        // level is the number of steps left to the cap: MAX_STAT_CNT-1 (or MAX_HEART_CNT-1 for
        // hearts) minus the current value, read from the server when present and from local data
        // otherwise. For example, with MAX_STAT_CNT 5 and Cp 3, level is 1.
        int level = -1;
        switch (currGoodsKey)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                if (null != ServerUserData.Instance)
                {
                    level = (UtilitySetting.MAX_STAT_CNT-1) - ServerUserData.Instance.Cp;
                }
                else
                {
                    level = (UtilitySetting.MAX_STAT_CNT-1) - LocalUserData.Instance.CharacterPower;
                }
                
                trackingCode = "char_power_up_{0}";
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                if (null != ServerUserData.Instance)
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - ServerUserData.Instance.Cs;
                }
                else
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - LocalUserData.Instance.CharacterMoveSpeed;
                }

                trackingCode = "char_speed_up_{0}";
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                if (null != ServerUserData.Instance)
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - ServerUserData.Instance.Ms;
                }
                else
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - LocalUserData.Instance.MissileSpeed;
                }

                trackingCode = "missile_speed_up_{0}";
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                if (null != ServerUserData.Instance)
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - ServerUserData.Instance.Md;
                }
                else
                {
                    level = (UtilitySetting.MAX_STAT_CNT - 1) - LocalUserData.Instance.MissileDelay;
                }

                trackingCode = "missile_deley_down_{0}";
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                if (null != ServerUserData.Instance)
                {
                    level = (UtilitySetting.MAX_HEART_CNT - 1) - ServerUserData.Instance.Ch;
                }
                else
                {
                    level = (UtilitySetting.MAX_HEART_CNT - 1) - LocalUserData.Instance.CharacterHeartCnt;
                }

                trackingCode = "energy_up_{0}";
                break;
        }
        ///use tracking
        switch (currGoodsKey)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                // For the four stats, level 1 sends suffix 1 as both a new-user and a custom
                // event; any other level sends suffix 2 as a custom event only.
                if (1 == level)
                {
                    trackingID = string.Format(trackingCode, 1);
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else
                {
                    trackingID = string.Format(trackingCode, 2);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                if (1 == level)
                {
                    trackingID = string.Format(trackingCode, 1);
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else
                {
                    trackingID = string.Format(trackingCode, 2);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                if (1 == level)
                {
                    trackingID = string.Format(trackingCode, 1);
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else
                {
                    trackingID = string.Format(trackingCode, 2);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                if (1 == level)
                {
                    trackingID = string.Format(trackingCode, 1);
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else
                {
                    trackingID = string.Format(trackingCode, 2);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                // Hearts map level 4, 3, 2 and 1 to suffixes 1 to 4 and any other level to 5. Only
                // level 4 is also sent as a new-user event.
                if (4 == level)
                {
                    trackingID = string.Format(trackingCode, 1);
                    NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else if (3 == level)
                {
                    trackingID = string.Format(trackingCode, 2);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else if (2 == level)
                {
                    trackingID = string.Format(trackingCode, 3);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else if (1 == level)
                {
                    trackingID = string.Format(trackingCode, 4);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                else
                {
                    trackingID = string.Format(trackingCode, 5);
                    NativeManager.Instance.SetCustomTrackingActivity(trackingID);
                }
                break;
        }
    }

    private void setItemTrackingCode(int currGoodsIndex)
    {
        // Item purchases map KEY, ADS and the three leaf packs to fixed IDs, and each ID is sent
        // as both a new-user and a custom event.
        if (null == NativeManager.Instance)
        {
            return;
        }

        string trackingID = string.Empty;
        switch (currGoodsIndex)
        {
            case (int)UtilitySetting.E_GOODS.KEY:
                trackingID = "item_key";
                break;

            case (int)UtilitySetting.E_GOODS.ADS:
                trackingID = "item_ad_x";
                break;

            case (int)UtilitySetting.E_GOODS.LEAF_1:
                trackingID = "item_buying_leaf_1";
                break;

            case (int)UtilitySetting.E_GOODS.LEAF_2:
                trackingID = "item_buying_leaf_3";
                break;

            case (int)UtilitySetting.E_GOODS.LEAF_3:
                trackingID = "item_buying_leaf_5";
                break;
        }

        NativeManager.Instance.SetNewUserTrackingActivity(trackingID);
        NativeManager.Instance.SetCustomTrackingActivity(trackingID);
    }

    // Stat 관련 값을 가지고 온다
    private int getCurrStatValue(int currGoodsIndex)
    {
        // Returns the level for CP, CS, MS, MD or CH, from ServerUserData when it exists and from
        // LocalUserData otherwise. Any other index returns -1.
        int statLevel = -1;

        // Online Data
        if (null != ServerUserData.Instance)
        {
            statLevel = getCurrStatValue_SERVER(currGoodsIndex);
            return statLevel;
        }

        // Offline Data
        switch (currGoodsIndex)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                statLevel = LocalUserData.Instance.CharacterPower;
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                statLevel = LocalUserData.Instance.CharacterMoveSpeed;
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                statLevel = LocalUserData.Instance.MissileSpeed;
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                statLevel = LocalUserData.Instance.MissileDelay;
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                statLevel = LocalUserData.Instance.CharacterHeartCnt;
                break;
        }

        return statLevel;
    }

    /// <summary>
    /// Server counterpart of getCurrStatValue, reached only after ServerUserData.Instance was
    /// checked non-null. Unlisted indexes return -1.
    /// </summary>
    private int getCurrStatValue_SERVER(int currGoodsIndex)
    {
        int statLevel = -1;

        switch (currGoodsIndex)
        {
            // Stat
            case (int)UtilitySetting.E_GOODS.CP:
                statLevel = ServerUserData.Instance.Cp;
                break;

            case (int)UtilitySetting.E_GOODS.CS:
                statLevel = ServerUserData.Instance.Cs;
                break;

            case (int)UtilitySetting.E_GOODS.MS:
                statLevel = ServerUserData.Instance.Ms;
                break;

            case (int)UtilitySetting.E_GOODS.MD:
                statLevel = ServerUserData.Instance.Md;
                break;

            case (int)UtilitySetting.E_GOODS.CH:
                statLevel = ServerUserData.Instance.Ch;
                break;
        }

        return statLevel;
    }

    #region [IAP 관련 함수]
    /// <summary>
    /// Maps each of the seven coin goods indexes to a store product ID and starts the store
    /// purchase. The overlay that OnClickBuyOk already raised is raised again here.
    /// </summary>
    private void buyIAPItem(int currGoodsIndex)
    {
        // ConnectCheck
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, false);
        }




        // BuyProductID
        switch (currGoodsIndex)
        {
            // Coin
            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_1:
                _productID = "coin_1000";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_2:
                _productID = "coin_3300";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_3:
                _productID = "coin_6000";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_4:
                _productID = "coin_13000";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_5:
                _productID = "coin_42000";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_NORMAL_6:
                _productID = "coin_75000";
                break;

            case (int)UtilitySetting.E_GOODS.COIN_SPECIAL:
                _productID = "coin_6500";
                break;
        }





        // Buying Item
        if (null != IAPManager.Instance)
        {
            // onPurchaseSuccess receives the receipt and product ID; setResultFailPopup handles a
            // store failure.
            IAPManager.Instance.PurchaseItem(_productID, onPurchaseSuccess, setResultFailPopup);
        }
    }

    /// <summary>
    /// Store success callback. It keeps the returned product ID, maps it to a coin goods key for
    /// the revenue tracking event, which uses that row's GoodsCnt_i, and sends the receipt for
    /// validation. Coins are granted only after validation, in setResultPopup.
    /// </summary>
    private void onPurchaseSuccess(string receipt, string productID)
    {
        _productID = productID;
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, false);
        }




        // Get CoinCnt
        string trackID = string.Empty;
        byte cntItemKey = 0;
        switch (productID)
        {
            // Coin
            case "coin_1000":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_1;
                trackID = "coin_1000";
                break;

            case "coin_3300":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_2;
                trackID = "coin_3300";
                break;

            case "coin_6000":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_3;
                trackID = "coin_6000";
                break;

            case "coin_6500":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_SPECIAL;
                trackID = "coin_special";
                break;

            case "coin_13000":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_4;
                trackID = "coin_13000";
                break;

            case "coin_42000":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_5;
                trackID = "coin_28000";
                break;

            case "coin_75000":
                cntItemKey = (int)UtilitySetting.E_GOODS.COIN_NORMAL_6;
                trackID = "coin_45000";
                break;
        }




        // Insert Tracking Log
        if (null != NativeManager.Instance)
        {                                                            
            NativeManager.Instance.SetIAPTrackingActivity(productID, LowData._shopLowData.DataInfoDic[cntItemKey].GoodsCnt_i, trackID);
        }

        // Validate PurchaseCertain
        if (null != NetworkManager.Instance)
        {
            // onCompleteValidateIAP runs when the backend answers the validation request.
            NetworkManager.Instance.InValidateGooglePurchasing(receipt, productID, onCompleteValidateIAP);
        }
    }

    // Callback 함수
    private void onCompleteValidateIAP(BackEnd.BackendReturnObject BRO)
    {
        // Insert Log
        if (null != NetworkManager.Instance)
        {
            // The backend result is logged with the product ID before IsSuccess chooses between
            // granting coins and the failure popup.
            NetworkManager.Instance.InsertLog(BRO, _productID, 0);
        }
        // Result Popup
        setResultPopup(BRO.IsSuccess());
    }

    /// <summary>
    /// Store failure path: it lowers the overlay, asks the shop panel for its failure popup and
    /// hides this popup. No balance changed on this path.
    /// </summary>
    private void setResultFailPopup()
    {
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false, false);

            // GoodsReset
            if (null != _shopPanel)
            {
                _shopPanel.SetActiveBuyFailPopup(true);
            }
        }

        setActive(false);
    }

    // CherkItemResult
    private void setResultPopup(bool result)
    {
        // Validation result handler. On failure it shows the shop failure popup and returns with
        // this popup still open. On success it maps _productID back to its coin goods index,
        // credits that row's GoodsCnt_i to the server or guest balance, and runs
        // UpdateShopPanelData.
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false, false);
        }

        if (!result)
        {
            // GoodsReset
            if (null != _shopPanel)
            {
                _shopPanel.GetComponent<SHOPPanel>().SetActiveBuyFailPopup(true);
            }

            return;
        }




        int getCoinCnt = -1;

        string purchaseCode = string.Empty;
        byte itemIndex = 0;
        switch (_productID)
        {
            // Coin
            case "coin_1000":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_1;
                purchaseCode = "coin_1000";
                break;
        
            case "coin_3300":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_2;
                purchaseCode = "coin_3300";
                break;
        
            case "coin_6000":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_3;
                purchaseCode = "coin_6000";
                break;

            case "coin_6500":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_SPECIAL;
                purchaseCode = "coin_special";
                break;

            case "coin_13000":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_4;
                purchaseCode = "coin_13000";
                break;

            case "coin_42000":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_5;
                purchaseCode = "coin_28000";
                break;

            case "coin_75000":
                itemIndex = (int)UtilitySetting.E_GOODS.COIN_NORMAL_6;
                purchaseCode = "coin_45000";
                break;
        }




        // ServerUserData
        getCoinCnt = LowData._shopLowData.DataInfoDic[itemIndex].GoodsCnt_i;
        // Server Coin Insert
        if (null != ServerUserData.Instance)
        {
            // For example, a Coin of 2,000 and GoodsCnt_i of 3,300 store 5,300. The special pack
            // also sets the IBSC flag on the server copy.
            ServerUserData.Instance.SetCoin(ServerUserData.Instance.Coin + LowData._shopLowData.DataInfoDic[itemIndex].GoodsCnt_i);
            // IBSC Insert
            if (_productID.Equals("coin_6500"))
            {
                ServerUserData.Instance.SetIBSC(true);
            }
        }
        // GuestUserData
        else
        {
            LocalUserData.Instance.SetCoinCnt(LocalUserData.Instance.CoinCnt + LowData._shopLowData.DataInfoDic[itemIndex].GoodsCnt_i);
            LocalUserData.Instance.UpdateLocalUserData();
        }

        
        int coin = -1;
        if (null != ServerUserData.Instance)
        {
            coin = ServerUserData.Instance.Coin;
        }
        else
        {
            coin = LocalUserData.Instance.CoinCnt;
        }

        // The balance is read after the credit, so any purchase that brings it to 40000 or more
        // calls CheckAchievement with 12.
        if (coin >= 40000
            && (null != NativeManager.Instance))
        {
            NativeManager.Instance.CheckAchievement(12);
        }

        // Do Update
        StartCoroutine(UpdateShopPanelData());
    }

    private void onCallbackPurchaseFailed()
    {
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), "Failed to Purchase", 0, null, null, null, null);
        }
    }
    #endregion
}
