using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ===================================================
/// SHOP PANEL
/// Comment : SHOP 페이지에서 작동할 스크립트 
/// ===================================================
/// </summary>
public class SHOPPanel : ScenePanelObject
{
    /// <summary>
    /// 탭 버튼의 배경 스프라이트 자식 인덱스.
    /// </summary>
    private const int TAB_ATTRIBUTE_TYPE = 0;

    /// <summary>
    /// 탭 버튼의 이름 라벨 자식 인덱스.
    /// </summary>
    private const int TAB_NAME_LABEL = 1;

    /// <summary>
    /// ===================================================
    /// 보유 코인 수량을 표시하는 라벨.
    /// ===================================================
    /// </summary>
    public UILabel _coinLabel;
    /// <summary>
    /// ===================================================
    /// 보유 리프 수량을 표시하는 라벨.
    /// ===================================================
    /// </summary>
    public UILabel _leafLabel;

    /// <summary>
    /// SHOP PANNEL의 우상단 각 버튼들이 모여있음.
    /// </summary>
    public UIButton[] _tabBtn;

    /// <summary>
    /// 탭별로 판매되는 상품들의 그리드.
    /// </summary>
    public UIGrid[] _grids;

    /// <summary>
    /// 스테이지 마비나 아이템을 구입할때 등장하는 SET 팝업.
    /// </summary>
    public SetMissilePopup _missileBuyPopup;

    /// <summary>
    /// 스탱업등 다른 아이템을 구입할때 등장하는 SET 팝업.
    /// </summary>
    public SetGoodsPopup _othersBuyPopup;

    /// <summary>
    /// 아이템 구입 성공시 나타나는 팝업.
    /// </summary>
    public GameObject _buySuccessPopup;

    /// <summary>
    /// 아이템 구입 실패시 나타나는 팝업.
    /// </summary>
    public GameObject _buyFailPopup;

    /// <summary>
    /// ===================================================
    /// 현재 SHOP 화면의 영역을 구분하기 위한 UI BTN Index
    /// 0 : STAT UP 영역.
    /// 1 : 미사일 영역.
    /// 2 : 아이템(STONE/KEY)영역.
    /// 3 : CASH ITEM 영역.
    /// 4 : DUNGEON 상점 영역 
    /// ===================================================
    /// </summary>
    private int _currSelectTabIndex;

    /// <summary>
    /// ===================================================
    /// 던전 상점인지 구분.
    /// </summary>
    public bool _isDungeonFlow { get; private set; }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// STAT UP TAB ACTIVE
    /// ===================================================
    /// </summary>
    public void OnClickStatUpTab()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB1);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// MISSILE TAB ACTIVE
    /// ===================================================
    /// </summary>
    public void OnClickMissileTab()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB2);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// ITEM TAB ACTIVE
    /// ===================================================
    /// </summary>
    public void OnclickItemTab()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB3);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// CASH TAB ACTIVE
    /// ===================================================
    /// </summary>
    public void OnClickCoinTab()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB4);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// CASH TAB ACTIVE.
    /// 이유 : STAR 쉐입을 COIN BTN으로 처리함.
    /// ===================================================
    /// </summary>
    public void OnClickMoreCoin()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB4);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// ITEM TAB ACTIVE.
    /// 이유 : LEAF 쉐입을 ITEM BTN으로 처리함.
    /// ===================================================
    /// </summary>
    public void OnClickMoreLeaf()
    {
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB3);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// DUNGEON SHOP TAB ACTIVE
    /// ===================================================
    /// </summary>
    public void OnClickSpecialGoods()
    {
        activeSetTabState(4);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    /// 아이템 구매시 나타는 구매 성공 화면에서 OK 버튼 터치 핸들링.
    /// ===================================================
    /// </summary>
    public void OnClickBuySuccessOK()
    {
        setActiveBuySuccessPopup(false);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 UI터치시 호출되는 로직 
    ///아이템 구매실패시 나타난느 실패 메세지 UI.
    /// ===================================================
    /// </summary>
    public void OnClickCloseFailPopup()
    {
        setActiveBuyFailPopup(false);
    }

    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 Toast 메세지를 활성화 시킴.
    /// 어디서 호출하더라도 활성화 및 비활성화 동작은 이곳에서 처리함.
    /// ===================================================
    /// </summary>
    public void ActiveBuySuccessPopup(bool isActive, int goodsIndex = -1)
    {

        // 구매 ON 사운드 
        if ((isActive == true) && (null != SoundManager.Instance))
        {
            SoundManager.Instance.PlayEFFECT("ui_buy_success", false, 1f);
        }

        // 실제 메세지 창 구매 
        setActiveBuySuccessPopup(isActive, goodsIndex);
    }
    /// <summary>
    /// ===================================================
    /// SHOP PANEL의 TOAST 메세지를 활성화 시킴.
    /// 어디서 호출하더라도 활성화 및 비활성화 동작은 이곳에서 처리함.
    /// ===================================================
    /// </summary>
    public void SetActiveBuyFailPopup(bool isActive)
    {
        setActiveBuyFailPopup(isActive);
    }

    /// <summary>
    /// ===================================================
    /// SHOP UI 가 N초간 보였다가 사라지는 토스트 메세지임.
    /// ===================================================
    /// </summary>
    public void OnCallbackEndOfTween()
    {
        if (null != _buyFailPopup)
        {
            SetActiveBuyFailPopup(false);
        }
    }

    /// <summary>
    /// ===================================================
    /// SHOP UI BTN 터치시 호출되는 핸들러
    /// DUNGEON 상점이 아니면 LOBBY 페이지로 복귀
    /// DUNGEON 상점이면 DUNGEON LISOT 페이지로 복귀
    /// ===================================================
    /// </summary>
    public void OnClickExit()
    {
        GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY,
            "LOBBY");

        // 던전 상점 플로우가 아님.
        if (_isDungeonFlow == false)
        {
            if (null != lobbyObj)
            {
                lobbyObj.GetComponent<LOBBYPanel>().SetActive(true);
            }
        }
        // 던전 상점이면 던전 플로우로 복귀.
        else
        {
            if (null != lobbyObj)
            {
                lobbyObj.GetComponent<LOBBYPanel>().SetForceActiveDungeonSelect();
            }
        }

        // 화면상 비활성화.
        setActive(false);
    }

    /// <summary>
    /// ===================================================
    /// 지정받은 화면 상황에 따라 활성 및 비활성화 처리.
    /// </summary>
    public void SetActivePanelTab(int activeTabIndex, bool isActive, bool isDungeonFlow = false)
    {
        // 던전 상점인지 체크.
        _isDungeonFlow = isDungeonFlow;

        // 던전에서 진입하면 4번 인덱스 UI를 표시.
        if ((activeTabIndex == 4) && (true == isActive))
        {
            if ((_tabBtn != null) && (null != _tabBtn[activeTabIndex]))
            {
                _tabBtn[activeTabIndex].gameObject.SetActive(true);
            }
        }

        // TAB에 따른 영역별 편성 수정.
        activeSetTabState(activeTabIndex);

        // 보유 재화 표시 갱신.
        resetGoodgs();

        // 화면에 보이기.
        setActive(isActive);
    }

    /// <summary>
    /// ===================================================
    /// 탭간의 이동을 하는 경웨가 존재함.(CHEST UI등에서 아이템 이동 분기처리에 사용하며 SHOP PANEL이 활성화된 화면상에서 쓰임)
    /// SHOP PANEL이 활성화 중이 아니면 처리 하지 않음.
    /// ===================================================
    /// </summary>
    public void ChangeActiveTab(int activeTabIndex)
    {
        // 현재 사용자에게 SHOP PANEL 화면이 보이는 상태가 아니면 작동 안됨.
        if (IsActivePanel() == false)
            return;

        // TAB에 따른 영역별 편성 수정.
        activeSetTabState(activeTabIndex);
    }

    /// <summary>
    /// ===================================================
    /// 상점 화면을 기본 상태로 초기화한 뒤 지정받은 값으로 활성 및 비활성화 처리.
    /// </summary>
    public void SetActive(bool isActive)
    {
        // 상품들의 화면 연출효과 트윈들부터 초기화.
        resetTween();

        // 보유 재화 표시 갱신.
        resetGoodgs();

        // 상점 탭 default 상정.
        activeSetTabState(0);

        // 구매완료 토스트 비활성화.
        setActiveBuySuccessPopup(false);

        // 기본은 던전 상점이 아닌것으로 변경.
        _isDungeonFlow = false;

        // 던전 상점의 UI를 비활성화 처리.
        if ((_tabBtn != null) && (null != _tabBtn[_tabBtn.Length - 1]))
        {
            // 마지막 인덱스는 던전 상점 영역임.
            _tabBtn[_tabBtn.Length - 1].gameObject.SetActive(false);
        }

        // 최종 화면에 보이기.
        setActive(isActive);
    }

    /// <summary>
    /// ===================================================
    /// 현재 상점 화면이 활생화 되어있는지 여부를 로직으로 받아옴.
    /// 열려있는 구매 팝업은 닫아줌.
    /// </summary>
    public bool IsActivePanel()
    {
        // 비활성화 처리할 구매 판게 체크.
        if ((null != _missileBuyPopup) && (_missileBuyPopup.IsActivePopup() == true))
        {
            // 비활성화 처리.
            _missileBuyPopup.DeActivatePopup();
        }

        // 비활성화 처리할 구매 판게 체크.
        if ((null != _othersBuyPopup) && (_othersBuyPopup.IsActivePopup() == true))
        {
            // 비활성화 처리.
            _othersBuyPopup.DeActivatePopup();
        }

        return this.gameObject.activeSelf;
    }

    /// <summary>
    /// ===================================================
    /// 구매를 위한 BUY SET 창이 열려있는 상태에는 창을 닫을 수 없도록 체크.
    /// </summary>
    public bool IsActiveBuyingPanel()
    {
        var isActiveMisslePopup = false;
        var isActiveOthersPopup = false;

        if (null != _missileBuyPopup)
        {
            isActiveMisslePopup = _missileBuyPopup.IsActivePopup();
        }

        if (null != _othersBuyPopup)
        {
            isActiveOthersPopup = _othersBuyPopup.IsActivePopup();
        }

        return (isActiveMisslePopup || isActiveOthersPopup);
    }

    /// <summary> 
    /// ===================================================
    /// 구매가 성공에 성공했는지 체크 후 SET창을 닫을 수 있도록 함.
    /// </summary>
    public bool IsActiveBuyingSuccessPanel()
    {
        if (null != _buySuccessPopup)
        {
            return _buySuccessPopup.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// ===================================================
    /// 결제 실패 여부를 확인함.
    /// </summary>
    public bool IsActiveBuyingFailPanel()
    {
        if (null != _buyFailPopup)
        {
            return _buyFailPopup.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// ===================================================
    /// 결제창이 활성화 중이면 SET창을 로컬(인터넷 체크 문제)로 인해 닫고 다시 처음부터 구매할 수 있도록처리.
    /// </summary>
    public void SetCloseBuyingPanel()
    {
        if (null != _missileBuyPopup)
        {
            _missileBuyPopup.ResetActive();
        }

        if (null != _othersBuyPopup)
        {
            _othersBuyPopup.ResetActive();
        }
    }

    /// <summary>
    /// ===================================================
    /// 구매가 끝났음 SET 창을 신휴게 로컬(인터넷 체크 문제)로 인해 닫아줌
    /// </summary>
    public void SetCloseBuyingSuccessPanel()
    {
        if (null != _buySuccessPopup)
        {
            _buySuccessPopup.SetActive(false);
        }
    }

    /// <summary>
    /// ===================================================
    /// 구매가 실패했음.
    /// 로컬(인터넷 체크 문제)로 인해 닫아줌
    /// </summary>
    public void SetCloseBuyingFailPanel()
    {
        if (null != _buyFailPopup)
        {
            _buyFailPopup.SetActive(false);
        }
    }

    /// <summary>
    /// ===================================================
    /// 현재 선택된 탭 기준으로 상점 화면을 다시 갱신해줌.
    /// </summary>
    public void Reset()
    {
        // 던전 상점의 UI를 비활성화 처리.
        if ((_tabBtn != null) && (null != _tabBtn[_tabBtn.Length - 1]))
        {
            // 마지막 인덱스는 던전 상점 영역임.
            _tabBtn[_tabBtn.Length - 1].gameObject.SetActive(false);
        }

        // TAB에 따른 영역별 편성 수정.
        activeSetTabState(_currSelectTabIndex);

        // 보유 재화 표시 갱신.
        resetGoodgs();
    }

    /// <summary>
    /// ===================================================
    /// SHOP UI의 초기화를 담당.
    /// </summary>
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! SHOP PANEL initialize !!!!! ");

        /// 구매팝업 비활성화.
        reset();

        // 로딩 완료 처리.
        _onLoadCompleteCallback();
    }

    /// <summary>
    /// ===================================================
    /// 화면 상황에 따른 연출 효과 시작지점 체크
    /// </summary>
    public override void ActiveScenePanelSequenceAction()
    {
    }

    /// <summary>
    /// ===================================================
    /// 씬의 연출 효과들을 시작해줌.
    /// </summary>
    protected override IEnumerator scenePanelInitiateSequence()
    {
        yield return new WaitForEndOfFrame();

        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT START !!!!! ");

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// ===================================================
    /// 화면 상황에 따른 연출 효과 종료 지점 호출.
    /// </summary>
    public override void DeActiveScenePanelSequenceAction(Action onDeActivateScenePanelObjComplete)
    {
        _onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;

        StartCoroutine(scenePanelEliminateSequence());
    }

    /// <summary>
    /// ===================================================
    /// 씬의 연출 효과들을 종료해줌.
    /// </summary>
    protected override IEnumerator scenePanelEliminateSequence()
    {
        yield return new WaitForEndOfFrame();

        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT END !!!!! ");

        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.LOBBY, onDestoryComplete);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// ===================================================
    /// 화면이 호출됨.
    /// </summary>
    public override void OnLoad(System.Action onLoadComplete)
    {
        _onLoadCompleteCallback = onLoadComplete;

        /// 최초 Load시 실행시킬 소스를 작성.
        initialize();
    }

    #region private Methods...

    /// <summary>
    /// ===================================================
    /// 날짜가 바뀌었으면 아이템키 구매 상태를 초기화해줌.
    /// 서버 유저는 서버 날짜, 로컬 유저는 마지막 플레이 날짜와 비교함.
    /// </summary>
    private void setKeySetting()
    {
        // 서버.
        if (null != ServerUserData.Instance)
        {
            if (ServerUserData.Instance.IK == true)
            {
                var lastSavedDate = ServerUserData.Instance.LSD;
                var lastSavedDay = lastSavedDate.Date;
                bool isSameDay = lastSavedDay.Equals(ServerUserData.Instance.ServerNOWDateDateTime.Date);

                if ((false == isSameDay) && (ServerUserData.Instance.IKUC > 0))
                {
                    ServerUserData.Instance.SetIKUC(0);
                    ServerUserData.Instance.SetIK(false);

                    ServerUserData.Instance.UpdateServerItemData();
                }
            }
        }
        // 로컬.
        else if (LocalUserData.Instance.IsItemKeyBuying == true)
        {
            var nowDate = DateTime.Now;
            var today = string.Format("{0}_{1}_{2}", nowDate.Year, nowDate.Month, nowDate.Day);

            if ((false == today.Equals(DataManager.Instance._optionSetting.GetLastPlayDate())) && (LocalUserData.Instance.UseKeyCnt > 0))
            {
                LocalUserData.Instance.SetUseKeyCnt(0);
                LocalUserData.Instance.SetItemKeyBuying(false);
            }
        }
    }

    /// <summary>
    /// ===================================================
    /// 상점 화면의 자식들에 포함된 연출 트윈 초기화 및 재생.
    /// ===================================================
    /// </summary>
    private void resetTween()
    {
        // 연출효과의 Tweener 리셋 체크.
        for (int i = 0; i < transform.childCount; ++i)
        {
            var scenePanel = transform.GetChild(i);

            // 연출 효과 Tweener들이 담긴 컴포넌트.
            var tweenerResets = scenePanel.GetComponentsInChildren<UITweener>();

            if (null != tweenerResets)
            {
                // 연출 효과들을 초기화.
                for (int j = 0; j < tweenerResets.Length; ++j)
                {
                    // 트위너 초기화.
                    tweenerResets[j].ResetToBeginning();
                    // 트위너 연출.
                    tweenerResets[j].PlayForward();
                }// end of for j.
            }// end of if null != tweernerResets.
        }// end of for i.
    }

    /// <summary>
    /// ===================================================
    /// 보유 코인 및 리프 수량 표시 갱신.
    /// </summary>
    private void resetGoodgs()
    {
        if (null != _coinLabel)
        {
            if (ServerUserData.Instance != null)
            {
                _coinLabel.text = string.Format("{0:#,0}", ServerUserData.Instance.Coin);
            }
            else
            {
                _coinLabel.text = string.Format("{0:#,0}", LocalUserData.Instance.CoinCnt);
            }
        }

        if (null != _leafLabel)
        {
            if (ServerUserData.Instance != null)
            {
                _leafLabel.text = string.Format("{0:#,0}", ServerUserData.Instance.Leaf);
            }
            else
            {
                _leafLabel.text = string.Format("{0:#,0}", LocalUserData.Instance.LeafCnt);
            }
        }
    }

    /// <summary>
    /// ===================================================
    /// 지정받은 값을 통해 활성 및 비활성화 유무 결정.
    /// </summary>
    private void setActive(bool isActive)
    {
        // 지정값과 상점ActiveState 동일한 값이면 리턴.
        if (this.gameObject.activeSelf == isActive)
            return;

        // 기본값과 다를 경우 지정값 만큼 활성화 처리.
        this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// ===================================================
    /// 지정받은 값에 따라 구매 성공 팝업을 활성 및 비활성화 시킴.
    /// </summary>
    private void setActiveBuySuccessPopup(bool isActive, int goodsIndex = -1)
    {
        if (null != _buySuccessPopup)
        {
            var tempLabel = _buySuccessPopup.transform.FindChild("Label_success").GetComponent<UILabel>();

            if (null != tempLabel)
            {
                if (goodsIndex == (int)SHOP_DUNGEON_GOOSD_TYPE.ITEM_KEY)
                    tempLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("havekey");
                else
                    tempLabel.text = "PURCHASE SUCCESSFUL";
            }

            _buySuccessPopup.SetActive(isActive);
        }
    }

    /// <summary>
    /// ===================================================
    /// 지정받은 값에 따라 구매 실패 팝업을 활성 및 비활성화 시킴.
    /// </summary>
    private void setActiveBuyFailPopup(bool isActive)
    {
        if (null != _buyFailPopup)
        {
            _buyFailPopup.SetActive(isActive);
        }
    }

    /// <summary>
    /// ===================================================
    /// 상점 창이 활성화 될때 호출됨.
    /// </summary>
    private void OnEnable()
    {
        // 보유 재화 표시 갱신.
        resetGoodgs();
    }

    /// <summary>
    /// ===================================================
    /// 화면을 초기화 시켜줌.
    /// </summary>
    private void reset()
    {
        // 상점용 영역 편성 0번(스틱업)으로 변경.
        activeSetTabState((byte)SHOP_TAB_VIEW_TYPE.TAB1);

        // 결제 결과창 비활성화.
        setActiveBuySuccessPopup(false);
        setActiveBuyFailPopup(false);

        // 던전 상점의 UI를 비활성화 처리.
        if ((_tabBtn != null) && (null != _tabBtn[_tabBtn.Length - 1]))
        {
            // 마지막 인덱스는 던전 상점 영역임.
            _tabBtn[_tabBtn.Length - 1].gameObject.SetActive(false);
        }

        // 결제 아이템 사용 시간 갱신해주기.
        setKeySetting();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// ===================================================
    /// UI의 Tab Moving Button 들의 RGB값 색상 초기화 시켜줌.
    /// </summary>
    private void btnSetInitialize()
    {
        UILabel btnLabel = null;
        UISprite btnSprite = null;

        for (int i = 0; i < _tabBtn.Length; ++i)
        {
            // 해당 버튼이 NULL처리되지 않았거나 터치 되지 않은 상태의 버튼색상값 초기 선언.
            if (null != _tabBtn[i])
            {
                btnSprite = _tabBtn[i].transform.GetChild(TAB_ATTRIBUTE_TYPE).GetComponent<UISprite>();
                btnLabel = _tabBtn[i].transform.GetChild(TAB_NAME_LABEL).GetComponent<UILabel>();

                if (null != btnSprite)
                {
                    btnSprite.color = new Color(171f / UtilitySetting.MAX_COLOR_SCALE, 162f / UtilitySetting.MAX_COLOR_SCALE,
                        238f / UtilitySetting.MAX_COLOR_SCALE);
                }

                if (null != btnLabel)
                {
                    btnLabel.color = Color.black;
                }

                if (i == (_tabBtn.Length - 1))
                {
                    _tabBtn[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// ===================================================
    /// 상점 페이지의 화면 영역 활성화 함수
    /// 0 : STAT UP 영역.
    /// 1 : 미사일 영역.
    /// 2 : 아이템 영역.
    /// 3 : CASH ITEM 영역.
    /// 탭 영역 갱신 (LightSprite)
    /// </summary>
    /// <param name="currActiveTabBtnIndex"></param>
    private void activeSetTabState(int currActiveTabBtnIndex)
    {
        // UI SOUND.
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_stone", false, 1f);
        }

        // 탭별 상품 그리드 활성화 변경.
        if (null != _grids)
        {
            for (int i = 0; i < _grids.Length; ++i)
            {
                // 현재 선택된 인덱스값만 보이기.
                if (i == currActiveTabBtnIndex)
                {
                    _grids[i].gameObject.SetActive(true);

                    // 버튼에 맞는 상품 수 체크.
                    _grids[i].GetComponent<GoodsDataSet>().Reset(i, OnGoodsItemClickCallback);
                }// end of if i == currActive...
                else
                {
                    _grids[i].gameObject.SetActive(false);
                }
            }
        }// end of for i...

        // 탭 영역 UI 영역 갱신.
        _currSelectTabIndex = currActiveTabBtnIndex;

        activeSetTabBtnState(_currSelectTabIndex);
    }

    /// <summary>
    /// ===================================================
    /// 상점 내부의 아이템을 터치 했을때. 구매창 활성화 팝업을 띄워줌. (미사일과 다른 구매창을 설정함
    /// </summary>
    private void OnGoodsItemClickCallback(int goodsKey)
    {
        // TOUCH EFFECT SOUND.
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        // 일단 모두 비활성화 처리.
        if (null != _missileBuyPopup)
            _missileBuyPopup.ResetActive();

        if (null != _othersBuyPopup)
            _othersBuyPopup.ResetActive();

        // 미사일 종류만 개별 팝업 처리.
        /// 마비 미사일 / FIRE 계열 미사일 / ICE 계열 미사일
        if ((int)SHOP_MISSILE_TYPE.BOMB == LowData._shopLowData.DataInfoDic[(byte)goodsKey].GoodsType_b)
        {

            if (null != _missileBuyPopup)
            {
                _missileBuyPopup.ResetActive(goodsKey, true);
            }
        }
        else
        {
            // 오늘 클리어 목표 스테이지 체크.
            var todayClearStageIndex = UtilitySetting.GetTodayClearGoalStageIndex();
            if (goodsKey == (int)SHOP_MISSILE_TYPE.ITEM_KEY)
            {
                if (null != ServerUserData.Instance)
                {
                    // 진행 스테이지가 부족하거나 이미 구매했으면 구매 불가 팝업.
                    if (((todayClearStageIndex + 3) > ServerUserData.Instance.Ls) || (ServerUserData.Instance.IKUC > 0))
                    {
                        if (null != UIManager.Instance)
                            UIManager.Instance.SetActiveGlobalPopup(true,
                                UtilitySetting.E_POPUP_BTNTYPE.ONE,
                                I2.Loc.LocalizationManager.GetTermTranslation("sys"),
                                I2.Loc.LocalizationManager.GetTermTranslation("nothavekey"),
                                (int)SETTING_BTN_TYPE.BTN_OK,
                                onCallbackOk);
                    }
                    // 조건을 만족하면 판매.
                    else
                    {
                        if (null != _othersBuyPopup)
                        {
                            _othersBuyPopup.ResetActive(goodsKey, true);
                        }
                    }
                }
                else
                {
                    if (((todayClearStageIndex + 3)
                        > LocalUserData.Instance.LastClearScenarioStageIndex) || (LocalUserData.Instance.UseKeyCnt > 0))
                    {
                        if (null != UIManager.Instance)
                            UIManager.Instance.SetActiveGlobalPopup(true,
                                UtilitySetting.E_POPUP_BTNTYPE.ONE,
                                I2.Loc.LocalizationManager.GetTermTranslation("sys"),
                                I2.Loc.LocalizationManager.GetTermTranslation("nothavekey"),
                                (int)SETTING_BTN_TYPE.BTN_OK,
                                onCallbackOk);
                    }
                    // 조건을 만족하면 판매.
                    else
                    {
                        if (null != _othersBuyPopup)
                        {
                            _othersBuyPopup.ResetActive(goodsKey, true);
                        }
                    }
                }
            }
            /// IN_APP_PURCHASE 상품들
            else
            {
                if (null != _othersBuyPopup)
                {
                    _othersBuyPopup.ResetActive(goodsKey, true);
                }
            }
        }
    }

    /// <summary>
    /// ===================================================
    /// 아이템키 구매 불가 팝업을 닫아줌.
    /// </summary>
    private void onCallbackOk()
    {
        if (null != UIManager.Instance)
            UIManager.Instance.SetActiveGlobalPopup(false,
                UtilitySetting.E_POPUP_BTNTYPE.ONE,
                I2.Loc.LocalizationManager.GetTermTranslation("sys"),
                  " 년 두번 있는 거임 여행갔어용 ||ㅇㅁㅇ|| ",
                (int)SETTING_BTN_TYPE.BTN_OK,
                onCallbackOk);
    }

    /// <summary>
    /// ===================================================
    /// 상점 페이지의 화면 영역 활성화 함수
    /// </summary>
    private void activeSetTabBtnState(int currActiveBtnIndex)
    {
        UILabel tempBtnLabel = null;
        Color tempColor = Color.white;

        // Tab pannel On Off.
        for (int i = 0; i < _tabBtn.Length; ++i)
        {
            if (null != _tabBtn[i])
            {
                // 버튼의 Label Text Component.
                tempBtnLabel = _tabBtn[i].transform.GetChild(TAB_NAME_LABEL).GetComponent<UILabel>();

                // default btn color.
                tempColor = _tabBtn[i].GetComponent<UIButton>().defaultColor;

                // 지정된 버튼만 색상 변경.
                if (currActiveBtnIndex == i)
                {
                    if (_tabBtn != null)
                    {
                        _tabBtn[i].GetComponent<UIButton>().defaultColor = Color.white;
                    }

                    if (null != tempBtnLabel)
                    {
                        tempBtnLabel.color = Color.white;
                    }
                }
                // 비활성화된 버튼들의 색상 변경.
                else
                {
                    if (_tabBtn != null)
                    {
                        _tabBtn[i].GetComponent<UIButton>().defaultColor = new Color(160f / UtilitySetting.MAX_COLOR_SCALE, 149f / UtilitySetting.MAX_COLOR_SCALE,
                            242f / UtilitySetting.MAX_COLOR_SCALE);
                    }

                    if (null != tempBtnLabel)
                    {
                        tempBtnLabel.color = Color.black;
                    }
                }
            }
        }// end of for i..
    }

    /// <summary>
    /// ===================================================
    /// 상점 페이지가 닫힐 호출되는 Call back 함수.
    /// </summary>
    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! SHOP PANEL destory !!!!! ");

        if (null != _onDeActivateScenePanelObjComplete)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
    #endregion
}
