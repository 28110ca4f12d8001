/*
 * Shop and lobby popups built on NGUI widgets, each shown and hidden by toggling its own
 * GameObject. SetMissilePopup confirms the purchase of a special missile. OnClickBuyOk checks the
 * price, charges the item, deducts coin or leaf from server data (or local data when there is no
 * server user), then a coroutine refreshes the lobby and shop panels, sends tracking, checks an
 * achievement, reloads user data and closes the popup. SetStatPointPopup shows one row of stat
 * pips and their alpha tweens, and StatInfo drives every row at once with the same arguments.
 * EndGamePopup switches between review and donation content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using I2.Loc;
using UnityEngine.Purchasing;

using LitJson;

using BackEnd;


// 상점에서 구매한 특수미사일 종류를 선택해주는 팝업.

public class SetMissilePopup : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation        _missileSpine;              // 미사일 스파인
    public UILabel                              _messageLebel;              // 설명 label

    // cost context
    public UILabel                              _goodsName;                 // 구매할 상품 label
    public UISprite                             _costIcon;                  // cost icon sprite
    public UILabel                              _cost;                      // cost label
    public UILabel                              _buyLabel;
    public UILabel                              _cancelLabel;

    /// <summary>
    /// Stays -1 until ResetActive is called with isActive true; OnClickBuyOk and the purchase
    /// coroutine both read it as the shop key, so the popup must be opened through ResetActive
    /// before a buy click.
    /// </summary>
    private int                                 _currGoodsMissileIndex = -1;          // 구매할 미사일 index

    // ==========================================
	// -public	


    public void ResetActive(int currGoodsMissileIndex = -1, bool isActive = false)
    {
        // Content is only rebuilt when opening; a hide call keeps the previous index, so a later
        // buy click still refers to the last shown missile.
        if (isActive)
        {
            _currGoodsMissileIndex = currGoodsMissileIndex;
            

            // Each setter checks its own widget for null, so a prefab missing a label or sprite
            // still opens with the other fields filled.
            setActiveSpine(_currGoodsMissileIndex);
            setCostData(_currGoodsMissileIndex);
            setBtnLabel();
        }

        setActive(isActive);
    }


    public bool IsActivePopup()
    {
        return this.gameObject.activeSelf;
    }

    public void DeActivatePopup()
    {
        setActive(false);
    }

    private void setActiveSpine(int currGoodsMissileIndex)
    {
        // Only the two special missile indices are handled; any other index leaves the previous
        // animation and message text in place.
        if (null == _missileSpine) {
            return;
        }

        switch (currGoodsMissileIndex)
        {
            case UtilitySetting.GoodsIndex.SHOP_3WAYMISSILE:
            {
                // Plays the named Spine animation looped, at the shared time scale.
                SkeletonAnimManager.Instance.PlaySpineAnimation(_missileSpine, "m_04", true, UtilitySetting.TimeScale);

                if (null != _messageLebel) {
                    _messageLebel.text = LocalizationManager.GetTermTranslation("3way");
                }
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CANNONMISSILE:
            {
                SkeletonAnimManager.Instance.PlaySpineAnimation(_missileSpine, "m_05", true, UtilitySetting.TimeScale);

                if (null != _messageLebel) {
                    _messageLebel.text = LocalizationManager.GetTermTranslation("cannon");
                }
            } break;
        }
    }

    private void setCostData(int currGoodsMissileIndex)
    {
        // The index is looked up by its byte-cast value; with no matching shop entry the name,
        // icon and cost labels keep their old text.
        if (!LowData._shopLowData.DataInfoDic.ContainsKey((byte)currGoodsMissileIndex)) {
            return;
        }

        setGoodsName(LowData._shopLowData.DataInfoDic[(byte)currGoodsMissileIndex].GoodsName_c);
        setCostIconSpr(LowData._shopLowData.DataInfoDic[(byte)currGoodsMissileIndex].ConsumableType_b);
        setCostLabel(LowData._shopLowData.DataInfoDic[(byte)currGoodsMissileIndex].GoodsCost_i);
    } 

    /// <summary>
    /// Currency type 0 shows the coin icon, 1 the leaf icon, and 2 also shows the coin icon; any
    /// other value sets an empty sprite name.
    /// </summary>
    private void setCostIconSpr(int type)
    {
        string spriteName = string.Empty;
        if (type == 0) {
            spriteName = "icon_Coin";
        } else if (type == 1) {
            spriteName = "icon_leaf";
        } else if (type == 2) {       // reward
            spriteName = "icon_Coin";
        }

        if (null != _costIcon)
        {
            _costIcon.spriteName = spriteName;
        }
    }

    private void setCostLabel(int cost)
    {
        if (null != _cost)
        {
            // Adds thousands separators and no decimals, e.g. 12345 shows as "12,345" and 0 as
            // "0".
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

    private void setBtnLabel()
    {
        if (null != _buyLabel)
        {
            _buyLabel.text = LocalizationManager.GetTermTranslation("ok");
        }

        if (null != _cancelLabel)
        {
            _cancelLabel.text = LocalizationManager.GetTermTranslation("cancel");
        }
    }

    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    // ==========================================
	// - event
	
    public void OnClickBuyOk() {

        // An index with no shop entry, such as the initial -1, just closes the popup without
        // charging anything.
        if (!LowData._shopLowData.DataInfoDic.ContainsKey((byte)_currGoodsMissileIndex)) {
            setActive(false);
            return;
        }

        // 먼저 구매 진행 전에 검사.
        bool isBuying = UtilitySetting.IsEnoughBuying(LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].ConsumableType_b, LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].GoodsCost_i);
        
        // Affordability is checked before ChargeItem, so a player who lacks the currency gets the
        // "notenoughcost" message and nothing is charged.
        if (isBuying == false) {
            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, LocalizationManager.GetTermTranslation("sys"), LocalizationManager.GetTermTranslation("notenoughcost"), 0, onCallbackOk);
            return;
        }


        // 구매할 아이템 정보 가져와서
        if (UtilitySetting.ChargeItem(UtilitySetting.GetBuyingShopKey(_currGoodsMissileIndex)) == false)
        {
            // A false result from ChargeItem for this goods key shows the "limitItem" message and
            // stops before any currency is deducted or the loading indicator is shown.
            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, LocalizationManager.GetTermTranslation("sys"), LocalizationManager.GetTermTranslation("limitItem"), 0, onCallbackOk);
            return;
        }


        // The server loading indicator turned on here is only turned off at the end of
        // UpdateShopPanelData.
        if (null != UIManager.Instance)
            UIManager.Instance.SetActiveServerLoading(true, false);

        
        // The deduction goes to ServerUserData when that instance exists, otherwise to
        // LocalUserData, the same choice the coroutine makes later. Example: 5000 coins and a cost
        // of 1200 leaves 3800.
        if (LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].ConsumableType_b == (int)UtilitySetting.E_ITEM_BUYING_TYPE.COIN) {
            if (ServerUserData.Instance != null) {
                int coin = ServerUserData.Instance.Coin - LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].GoodsCost_i;
                ServerUserData.Instance.SetCoin(coin);
            } else {
                int coin = LocalUserData.Instance.CoinCnt - LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].GoodsCost_i;
                LocalUserData.Instance.SetCoinCnt(coin);
            }
        }
        else if (LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].ConsumableType_b == (int)UtilitySetting.E_ITEM_BUYING_TYPE.LEAF) {
            if (ServerUserData.Instance != null) {
                int leaf = ServerUserData.Instance.Leaf - LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].GoodsCost_i;
                ServerUserData.Instance.SetLeaf(leaf);
            } else {
                int leaf = LocalUserData.Instance.LeafCnt - LowData._shopLowData.DataInfoDic[(byte)_currGoodsMissileIndex].GoodsCost_i;
                LocalUserData.Instance.SetLeafCnt(leaf);
            }

        }
        else {
            // currency_type == 2 && reward...
            // do noting..
        }
        
        // The refresh runs as a coroutine on this popup, so the popup has to stay active until it
        // ends.
        StartCoroutine(UpdateShopPanelData());
    }

    // goods 를 사용했기 때문에 caching data 를 갱신해줘야 정합성 문제를 피할 수 있다.
    private IEnumerator UpdateShopPanelData()
    {
        // Waiting for the end of the frame lets the currency change from OnClickBuyOk settle
        // before the panels read it.
        yield return new WaitForEndOfFrame();


        // 씬에 있는 패널 찾아서 보유량을 갱신해준다.
        GameObject shopObj = null;
        
        if (null != UIManager.Instance)
        {
            // The lobby panel is looked up using the current scene type's name as the panel name;
            // Reset redraws it with the new balance.
            GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString());
            if(null != lobbyObj) {
                lobbyObj.GetComponent<LOBBYPanel>().Reset();
            }
            
            shopObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "SHOP");
            if (null != shopObj)
            {
                shopObj.GetComponent<SHOPPanel>().Reset();
                // Passing -1 asks the shop panel for its generic success popup instead of an
                // item-specific one.
                shopObj.GetComponent<SHOPPanel>().ActiveBuySuccessPopup(true, -1);     // -1 은 팝업을 띄울 아이템이 아니기 때문에 돌아오도록 하기 위해서.....
            }
        }


        // 구매에 대한 트래킹 코드가 있다면 보내준다.
        calculateTrackingCode(_currGoodsMissileIndex);
        
        // The achievement check only fires when both special missiles are owned, read from server
        // flags or from the local purchase flags.
        if (ServerUserData.Instance != null) {
            bool is3Way = ServerUserData.Instance.M0;
            bool isCannon = ServerUserData.Instance.M1;
            if ((is3Way && isCannon) && (null != NativeManager.Instance)) {
                NativeManager.Instance.CheckAchievement(UtilitySetting.E_ACHIVEMENT_UPDATE_TYPE.ACH_SPECIAL_MISSILE);
            }
        } else {
            if (LocalUserData.Instance.IsMissile3WayBuying && LocalUserData.Instance.IsMissileCannonBuying
                    && (null != NativeManager.Instance))
            {
                NativeManager.Instance.CheckAchievement(UtilitySetting.E_ACHIVEMENT_UPDATE_TYPE.ACH_SPECIAL_MISSILE);
            }
        }


        yield return new WaitForEndOfFrame();


        // server 구매가 완료되었을 경우 유저의 데이터를 다시 update 하여 받아온다.
        if (ServerUserData.Instance != null) {
            // Pulls fresh goods data back from the server, or reloads local data, so cached values
            // match the purchase.
            ServerUserData.Instance.UpdateServerUserGoodsData();
        } else {
            LocalUserData.Instance.UpdateLocalUserData();
        }




        yield return new WaitForEndOfFrame();

        // buy success popup active
        if (null != shopObj)
        {
            // The success popup is raised again after the reload, using the shop panel found
            // earlier in this coroutine.
            shopObj.GetComponent<SHOPPanel>().ActiveBuySuccessPopup(true, -1);
        }
        
        if (null != UIManager.Instance)
            UIManager.Instance.SetActiveServerLoading(false, false);


        // The popup is hidden only as the last step, since deactivating this GameObject stops the
        // coroutines running on it.
        setActive(false);
    }

	void onCallbackOk()
	{
        // Serves as the OK callback for both failure popups in OnClickBuyOk and only hides the
        // shared global popup.
        UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, " NOT BUYING ITEM ", " Not Enough Cost ", 0, onCallbackOk);
    }

    public void OnClickBuyCancel() {
        setActive(false);
    }


    private void calculateTrackingCode(int currGoodsKey)
    {
        if (null == NativeManager.Instance)
            return;

        // Only the two special missiles send tracking events, each under one event name to both
        // trackers; other keys send nothing.
        switch (currGoodsKey)
        {
            case UtilitySetting.GoodsIndex.SHOP_3WAYMISSILE:
            {
                NativeManager.Instance.SetNewUserTrackingActivity("missile_3way");
                NativeManager.Instance.SetCustomTrackingActivity("missile_3way");
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CANNONMISSILE:
            {
                NativeManager.Instance.SetNewUserTrackingActivity("missile_cannon");
                NativeManager.Instance.SetCustomTrackingActivity("missile_cannon");
            } break;
        }
    }
}

// 옵션 점 찍어주는...

public class SetStatPointPopup : MonoBehaviour
{
    /// <summary>
    /// Identifies which stat this row represents and is matched against the stat type passed in by
    /// callers.
    /// </summary>
    public int                  _statType;

    public UISprite[]           _stat;
    /// <summary>
    /// Compared with LOBBY_POPUP to pick lobby mode; any other value uses the in-game rule for how
    /// many pips to show.
    /// </summary>
    public int                  _type;

    // ==========================================
	// -private

    private int                 _lastStatIndex = -1;

    // 설정된 Type 의 게임 정보에 대한 타입인지를 확인해서 true 인 경우 팝업을 활성화는 해준다.
    private bool                _isCurrentActiveStat = false;

    private float                _activeTimer = 0f;

    // ==========================================
	// -public	

    public void ResetStatCnt(int statCnt, int currStateType, bool isActive)
    {
        // Clamps the count to the number of pips, e.g. with 5 pips a count of 7 stores 5 and a
        // count of 3 stores 3.
        if (_stat.Length < statCnt) {
            _lastStatIndex = _stat.Length;
        }
        else {
            _lastStatIndex = statCnt;
        }

        // Pip visibility is only recalculated when showing, and only for the row whose type
        // matches.
        if (isActive)
        {
            for (int i = 0; i < _stat.Length; ++i)
            {
                if (_type == UtilitySetting.E_STAT_TYPE.LOBBY_POPUP)
                {
                    // lobby 에서 set 팝업을 띄웠을 경우는 해당 type_index 의 pointer 를 활성화 시켜준다.
                    if (_statType == currStateType) {
                        // The lobby rule uses <=, so it shows one extra pip: with count 3, pips 0
                        // to 3 turn on.
                        if (i <= statCnt) {
                            _stat[i].gameObject.SetActive(true);
                        } else {
                            _stat[i].gameObject.SetActive(false);
                        }
                    }
                }
                else {
                    // in_game 에서 해당 stat_type 을 UP 했을 경우 이펙트를 플레이 해줘야하기 때문에 일단 처음에는 base_pointer 까지만 켜준다.
                    if (_statType == currStateType) {
                        // The in-game rule uses <, so with count 3 only pips 0 to 2 turn on, which
                        // leaves room for the upgrade effect on the next pip.
                        if (i < statCnt) {
                            _stat[i].gameObject.SetActive(true);
                        } else {
                            _stat[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        // update 로 실시간 체크 해주는 것에 사용하기 위해서 현재 type 이 맞는지 아닌지 확인
        if (_statType == currStateType) {
            // This flag decides which branch setTween takes and is refreshed on every call, even
            // when hiding.
            _isCurrentActiveStat = true;
        } else {
            _isCurrentActiveStat = false;
        }

        // The tween runs before the GameObject is activated or hidden, so it is prepared on every
        // call.
        setTween(statCnt);
        setActive(isActive);
    }

    // in_game 에서 packet 에 대한 결과가 전성공 혹은 전실패 일때 해당 stat point 에 대한 update 를 보여주기 위한 함수
    public void SetEffectStart( int statCnt, int currStateType, bool isActive )
    {
        // Only the row whose type matches reacts; every other row is left unchanged.
        if (_statType != currStateType)
            return;

        for (int i = 0; i < _stat.Length; ++i)
        {
            // Each pip below the count plays its alpha tween forward and then has the component
            // disabled in the same step.
            if (i < statCnt)
            {
                if (null != _stat[i].gameObject.GetComponent<TweenAlpha>()) {
                    _stat[i].gameObject.GetComponent<TweenAlpha>().PlayForward();
                    _stat[i].gameObject.GetComponent<TweenAlpha>().enabled = false;
                }
            }
        }
    }

    private void setTween(int statCnt)
    {
        // 해당 상점 아이템의 타입과 일치하지 않을 경우 무조건 tween 실행
        if ( _isCurrentActiveStat == false ) {

            // For a non-matching row the passed count is replaced with that row's own stored stat
            // value, from server data when available and otherwise from local data; a type outside
            // these four keeps the passed count.
            if (ServerUserData.Instance != null) {
                if (_statType == UtilitySetting.GoodsIndex.SHOP_CHARACTERPOWER) statCnt = ServerUserData.Instance.Cp;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_CHARACTERSPEED) statCnt = ServerUserData.Instance.Cs;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_MISSILESPEED) statCnt = ServerUserData.Instance.Ms;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_MISSILEDELAY) statCnt = ServerUserData.Instance.Md;
            } else {
                if (_statType == UtilitySetting.GoodsIndex.SHOP_CHARACTERPOWER) statCnt = LocalUserData.Instance.CharacterPower;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_CHARACTERSPEED) statCnt = LocalUserData.Instance.CharacterMoveSpeed;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_MISSILESPEED) statCnt = LocalUserData.Instance.MissileSpeed;
                else if (_statType == UtilitySetting.GoodsIndex.SHOP_MISSILEDELAY) statCnt = LocalUserData.Instance.MissileDelay;
            }

            // Pips below the count replay their tween from the start, and every pip from the count
            // upward is deactivated.
            for (int i = 0; i < _stat.Length; ++i)
            {
                if (i < statCnt)
                {
                    if (null != _stat[i].gameObject.GetComponent<TweenAlpha>()) {
                        _stat[i].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                        _stat[i].gameObject.GetComponent<TweenAlpha>().PlayForward();
                        _stat[i].gameObject.GetComponent<TweenAlpha>().enabled = false;
                    }
                }
                else {
                    _stat[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // 동일한 type 이면 해당 index 의 포인터만 이펙트를 켜준다.
            for (int i =0; i < _stat.Length; ++i)
            {
                // For the matching row, pips below the count replay their tween and are disabled
                // as in the other branch.
                if (i < statCnt)
                {
                    if (null != _stat[i].gameObject.GetComponent<TweenAlpha>()) {
                        _stat[i].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                        _stat[i].gameObject.GetComponent<TweenAlpha>().PlayForward();
                        _stat[i].gameObject.GetComponent<TweenAlpha>().enabled = false;
                    }
                } else if (i == statCnt) {
                    // The pip exactly at the count keeps its tween enabled; e.g. with count 3,
                    // pips 0 to 2 are set and pip 3 keeps animating.
                    if (null != _stat[i].gameObject.GetComponent<TweenAlpha>()) {
                        _stat[i].gameObject.GetComponent<TweenAlpha>().enabled = true;
                    }
                }
            }
        }
    }

    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }
}

// 실제 한번에 처리하기 위해서 class를 나눠줬다.
public class StatInfo : MonoBehaviour
{
    /// <summary>
    /// Every row receives identical arguments, and each row decides for itself through its own type
    /// whether it reacts.
    /// </summary>
    public SetStatPointPopup[]          _stats;

    public void ResetStatData(int currStatIndex, int currStatType, bool isActive)
    {
        if (_stats == null)
            return;

        for (int i = 0; i < _stats.Length; ++i)
        {
            // The same index and type are passed to all rows; rows whose type differs only refresh
            // their own tween state.
            _stats[i].ResetStatCnt(currStatIndex, currStatType, isActive);
        }

        setActive(isActive);
    }

    // in_game 에서 packet 에 대한 결과가 전성공 혹은 전실패 일때 해당 stat point 에 대한 update 를 보여주기 위한 함수
    public void SetEffectStart( int currStatIndex, int currStatType, bool isActiveEffect )
    {
        if (_stats == null)
            return;

        for (int i = 0; i < _stats.Length; ++i)
        {
            _stats[i].SetEffectStart(currStatIndex, currStatType, isActiveEffect);
        }
    }

    // lobby 에서 popup이 활성화 되어 있을 때 하나의 spr 이 터진 애니메이션이 나오고 서버 대기 팝업이 뜨는데 그 이후 보여지고 있을 경우 하나의 spr 을 먼저 그려준다.
    public void UpdateData()
    {
        if (_stats == null)
            return;

        for (int i = 0; i < _stats.Length; ++i)
        {
            // i + 1 is used both as the goods index for the value lookup and as the stat type, so
            // rows are matched by that number. Each pass reaches every row, so rows are reset once
            // per row, and the final pass sets the matching flag only on the row whose type equals
            // the row count.
            ResetStatData(getCurrStatValue(i + 1), i + 1, true);
        }
    }

    private int getCurrStatValue(int currGoodsIndex)
    {
        // -1 is returned for any index outside the five stat goods; in ResetStatCnt that hides
        // every lobby pip, because no index is <= -1.
        int statValue = -1;

        // Server data takes priority whenever that instance exists; local data is read only when
        // it is null.
        if (ServerUserData.Instance != null) {
            statValue = getCurrStatValue_SERVER(currGoodsIndex);
            return statValue;
        }

        switch (currGoodsIndex)
        {
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERPOWER:
            {
                statValue = LocalUserData.Instance.CharacterPower;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERSPEED:
            {
                statValue = LocalUserData.Instance.CharacterMoveSpeed;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_MISSILESPEED:
            {
                statValue = LocalUserData.Instance.MissileSpeed;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_MISSILEDELAY:
            {
                statValue = LocalUserData.Instance.MissileDelay;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERHEART:
            {
                statValue = LocalUserData.Instance.CharacterHeartCnt;
            } break;
        }

        return statValue;
    }

    private int getCurrStatValue_SERVER(int currGoodsIndex)
    {
        // Same mapping as the local lookup, but read from the server user's fields, and it also
        // returns -1 when no case matches.
        int statValue = -1;

        switch (currGoodsIndex)
        {
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERPOWER:
            {
                statValue = ServerUserData.Instance.Cp;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERSPEED:
            {
                statValue = ServerUserData.Instance.Cs;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_MISSILESPEED:
            {
                statValue = ServerUserData.Instance.Ms;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_MISSILEDELAY:
            {
                statValue = ServerUserData.Instance.Md;
            } break;
            case UtilitySetting.GoodsIndex.SHOP_CHARACTERHEART:
            {
                statValue = ServerUserData.Instance.Ch;
            } break;
        }

        return statValue;
    }

    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }
}


// 구매가 완료되었거나. 리뷰 코드 완료 후 하는 것에 대한 팝업.
public class EndGamePopup : MonoBehaviour
{
   	// content

    public GameObject               _reviewObj = null;          // 리뷰용 content
    public GameObject               _donationObj = null;        // 후원용 content
    /// <summary>
    /// When not null, the array is indexed at 0 and 1, so it needs at least two buttons.
    /// </summary>
    public UIButton[]               _buttons;                   // review / donation
    public UILabel                  _titleLabel = null;

    // ==========================================
	// -public

    public void Initialize()
    {
        setActive(false);
    }

    public void SetActive(int type, bool isActive) {

        // The pop-up sound plays only when showing, not when the call hides the popup.
        if (isActive && null != SoundManager.Instance) {
            SoundManager.Instance.PlayEFFECT("ui_pop_up_normal", false, 1f);
        }

        // Only REVIEW selects the review content; every other type, not just DONATION, shows the
        // donation content and title.
        if (type == UtilitySetting.E_REVIEW_OPEN_TYPE.REVIEW) {
            if (null != _titleLabel) {
                _titleLabel.text = "REVIEW";
            }
            
            if (null != _reviewObj) {
                _reviewObj.gameObject.SetActive(true);
            }

            if (null != _donationObj) {
                _donationObj.gameObject.SetActive(false);
            }
        }
        else {
            if (null != _titleLabel) {
                _titleLabel.text = "DONATION";
            }

            if (null != _reviewObj) {
                _reviewObj.gameObject.SetActive(false);
            }

            if (null != _donationObj) {
                _donationObj.gameObject.SetActive(true);
            }
        }
        
        // The buttons are laid out for the type before the popup is shown or hidden.
        setBtnActive(type);

        setActive(isActive);
    }

    // =====================================
	// event

    public void OnClickOk() {
        if (null != NativeManager.Instance)
            NativeManager.Instance.SetCustomTrackingActivity("review");

        // Opens the external store page after the tracking event is sent, then closes the popup.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");

        setActive(false);
    }

    public void OnclickCancel() {
        setActive(false);
    }

	// =====================================
	// Set

    private void setBtnActive(int btnType)
    {
        switch (btnType)
        {
            case UtilitySetting.E_REVIEW_OPEN_TYPE.REVIEW:
            {
                if (_buttons != null) {
                    // In review mode both buttons are shown side by side, 120 units left and right
                    // of center.
                    _buttons[0].transform.localPosition = new Vector3(-120f, -230f, 0f);          // 살짝만 옮겨주자...
                    _buttons[1].transform.localPosition = new Vector3(120f, -230f, 0f);
                    
                    _buttons[0].gameObject.SetActive(true);
                    _buttons[1].gameObject.SetActive(true);
                }
            } break;
            case UtilitySetting.E_REVIEW_OPEN_TYPE.DONATION:
            {
                if (_buttons != null) {
                    _buttons[0].transform.localPosition = new Vector3(-120f, -230f, 0f);           // 살짝만 옮겨주자...
                    // In donation mode the first button is hidden and the second is moved to x = 0
                    // so it sits centered alone; other types leave the buttons as they were.
                    _buttons[1].transform.localPosition = new Vector3(0f, -230f, 0f);

                    _buttons[0].gameObject.SetActive(false);
                    _buttons[1].gameObject.SetActive(true);
                }
            } break;
        }
    }

    private void setActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }
}
