/*
 * Keeps the lobby's top bar in step with the player's data: heart icons, leaf and coin totals, the
 * login-state sprite and nickname, and the option popup. Each count is read from ServerUserData
 * when that instance exists, and from LocalUserData otherwise. Initialize and UpdateInfoData do a
 * full refresh, including the login display and both popups, while OnEnable only redraws the three
 * counts. The heart, leaf and coin buttons play a click sound and then ask the lobby panel of the
 * current scene to open a shop tab.
 */
using UnityEngine;

public class LobbyInfoSet : MonoBehaviour {
    /// <summary>
    /// Each element needs a UISprite, since resetHeartCnt sets its sprite name by index.
    /// </summary>
    public GameObject[]                     _hearts;
    /// <summary>
    /// Its size and centre are recomputed from the heart count in rePositionCollider each time the
    /// hearts are redrawn.
    /// </summary>
    public BoxCollider                      _heartBoxCollider;          //하트유무에 따른 하트 콜라이더
    public UILabel                          _leafLabel;                 //총 잎사귀 개수
    public UILabel                          _coinLabel;                 //총 코인 개수
    public OptionPopup                      _optionPopup;               //Option Popup

    public UILabel                          _userID;
    public UISprite                         _loginSpr;
    public LoginStatus                      _loginPopup;

    //초기화
    public void Initialize()
    {
        resetHeartCnt();
        resetLeafCnt();     //잎사귀 개수 초기화
        resetCoinCnt();     //코인 개수 초기화
                
        // The login display and the option popup are refreshed only here, not when the object is
        // re-enabled.
        resetUserLoginType();

        if( null != _optionPopup )
        {
            _optionPopup.Initialize();       //옵션 팝업 초기화
        }
    }

    /// <summary>
    /// 외부에서 갱신을 하고 싶을 때 사용
    /// </summary>
    public void UpdateInfoData()
    {
        // Because this reruns Initialize, it also re-initializes the login popup and the option
        // popup, not just the counts.
        Initialize();
    }

    /// <summary>
    /// 활성화 시 작동
    /// </summary>
    private void OnEnable()
    {
        // The nickname and login sprite keep whatever the last Initialize set.
        resetHeartCnt();
        resetLeafCnt();     //잎사귀 개수 초기화
        resetCoinCnt();     //코인 개수 초기화
    }

    /// <summary>
    /// Login Type Check
    /// </summary>
    private void resetUserLoginType()
    {
		string spr = string.Empty;

		if(NetworkManager.Instance != null)
		{
			//Guest Login
			if(NetworkManager.Instance.LoginType.Equals("GUEST"))
	        {
	            spr = "login_inactive";
	        }
	        else
	        {
	            spr = "login_active";
	        }

            //Label Check
            if(_userID != null)
            {
                _userID.text = NetworkManager.Instance.UserNickName;
            }
        }

        //Spr Check
        if(_loginSpr != null)
        {
            // If NetworkManager.Instance is absent, spr keeps its starting value and is still
            // assigned here, while the nickname label is left unchanged.
            _loginSpr.spriteName = spr;
        }

        //Login Popup Check
        if(_loginPopup != null)
        {
            // This runs whether or not NetworkManager.Instance exists.
            _loginPopup.Initialize();
        }
    }

    #region 버튼 클릭
    /// <summary>
    /// ID Setting 버튼 클릭
    /// </summary>
    public void OnClickLoginStatus()
    {
        if(_loginPopup != null)
        {
            _loginPopup.SetActive(true);
        }
    }

    /// <summary>
    /// 하트 상점으로 가기 버튼 클릭
    /// </summary>
    public void OnClickHearts()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null != UIManager.Instance )
        {
            // The lobby panel is looked up by the name of the current active scene type, and
            // GetComponent<LOBBYPanel> is expected to succeed on it.
            GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString());
            if(lobbyObj != null)
            {
                // The heart button opens tab 0, the leaf button tab 2 and the coin button tab 3.
                lobbyObj.GetComponent<LOBBYPanel>().MoveShopPanelSelectTab(0, false);
            }
        }
    }

    /// <summary>
    /// 잎사귀 상점으로 가기 버튼 클릭
    /// </summary>
    public void OnClickLeaf()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null != UIManager.Instance )
        {
            GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString());
            if(lobbyObj != null)
            {
                lobbyObj.GetComponent<LOBBYPanel>().MoveShopPanelSelectTab(2, false);
            }
        }
    }

    /// <summary>
    /// 코인 상점으로 가기 버튼 클릭
    /// </summary>
    public void OnClickCoin()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null != UIManager.Instance )
        {
            GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, SceneManager.Instance._currentActiveSceneType.ToString());
            if(lobbyObj != null)
            {
                lobbyObj.GetComponent<LOBBYPanel>().MoveShopPanelSelectTab(3, false);
            }
        }
    }

    /// <summary>
    /// OPT 버튼 눌렀을 때
    /// </summary>
    public void OnClickOptionBtn()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null != _optionPopup )
        {
            // This only activates the popup; it is not re-initialized here.
            _optionPopup.SetActive(true);
        }
    }

    /// <summary>
    /// 옵션 창  닫기
    /// </summary>
    public void CloseOptionPopup()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null != _optionPopup )
        {
            // Closing goes through the popup's own close handler rather than deactivating it
            // directly.
            _optionPopup.OnClickClose();
        }
    }
    #endregion

    /// <summary>
    /// Returns false when no popup is assigned.
    /// </summary>
    public bool IsOptionPopupActive()
    {
        if(null != _optionPopup)
        {
            return _optionPopup.gameObject.activeSelf;
        }
        return false;
    }

    #region 재화 관련 기능
    /// <summary>
    /// 보유하고 있는 하트 개수 참조
    /// </summary>
    private void resetHeartCnt()
    {
        if( _hearts == null )
        {
            return;
        }

        for( int i = 0; i < _hearts.Length; ++i )
        {
            if(ServerUserData.Instance != null)
            {
                // The heart count is checked against each index: with Ch = 3 and five icons,
                // indices 0 to 2 show full and 3 to 4 show lock.
                if( i < ServerUserData.Instance.Ch )
                {
                    _hearts[i].GetComponent<UISprite>().spriteName = "icon_hp_full";
                }
                else
                {
                    _hearts[i].GetComponent<UISprite>().spriteName = "icon_hp_lock";
                }
            }
            else
            {
                // LocalUserData is used only when ServerUserData.Instance is null, and the same
                // full/lock rule applies.
                if( i < LocalUserData.Instance.CharacterHeartCnt )
                {
                    _hearts[i].GetComponent<UISprite>().spriteName = "icon_hp_full";
                }
                else
                {
                    _hearts[i].GetComponent<UISprite>().spriteName = "icon_hp_lock";
                }
            }
        }

        // The collider is resized after the icons so that its width follows the same heart count.
        rePositionCollider();
    }

    /// <summary>
    /// 보유하고 있는 잎사귀 개수 참조
    /// </summary>
    private void resetLeafCnt()
    {
        if( null != _leafLabel )
        {
            if(ServerUserData.Instance != null)
            {
                // The "#,0" format adds group separators and still prints a zero, so 12345 becomes
                // "12,345" under a culture that uses commas.
                _leafLabel.text = string.Format("{0:#,0}", ServerUserData.Instance.Leaf);
            }
            else
            {
                _leafLabel.text = string.Format("{0:#,0}", LocalUserData.Instance.LeafCnt);
            }
        }
    }

    /// <summary>
    /// 보유하고 있는 코인 개수 참조
    /// </summary>
    private void resetCoinCnt()
    {
        if( null != _coinLabel )
        {
            if(ServerUserData.Instance != null)
            {
                // Coins use the same data source choice and number format as leaves.
                _coinLabel.text = string.Format("{0:#,0}", ServerUserData.Instance.Coin);
            }
            else
            {
                _coinLabel.text = string.Format("{0:#,0}", LocalUserData.Instance.CoinCnt);
            }
        }
    }

    /// <summary>
    /// 현재 보유하고 있는 하트개수에 맞춰서 하트 콜라이더를 조절한다.
    /// </summary>
    private void rePositionCollider()
    {
        if( null != _heartBoxCollider )
        {
            float dynamicBoundary = 0.0f;

            if(ServerUserData.Instance != null)
            {
                // The width grows by 50 per heart: with Ch = 3 the size is 150 by 80 and the
                // centre x is 50; with zero hearts the width is zero.
                dynamicBoundary = ServerUserData.Instance.Ch * 50.0f;
            }
            else
            {
                dynamicBoundary = LocalUserData.Instance.CharacterHeartCnt * 50.0f;
            }
            _heartBoxCollider.size = new Vector2(dynamicBoundary, 80);
            // The centre x is always one third of the width.
            _heartBoxCollider.center = new Vector2(dynamicBoundary / 3.0f, 0.0f);
        }
    }
    #endregion

    /// <summary>
    /// This redraws the same three counts as OnEnable and leaves the login display and popups
    /// alone.
    /// </summary>
    private void reset()
    {
        resetHeartCnt();
        resetLeafCnt();     //잎사귀 개수 초기화
        resetCoinCnt();     //코인 개수 초기화
    }
}
