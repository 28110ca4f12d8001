/*
 * Connects the game to native platform services: Google Play Games sign-in and achievements, the
 * Igaworks plugin's sessions, analytics, push and promotion popups, and the ads manager. Awake
 * registers the static Instance, sizes the popup-result array and starts the Igaworks plugin and
 * FBManager. Initialize must then be called with a callback, which runs about one second after
 * Play Games is configured and activated. AdsManager's _isAdsInterstitialSHOW flag is shared
 * state: methods that open outside UI set it, so the next focus or pause events skip the
 * return-from-background interstitial and the session work. The Escape key drives checkBackBtn,
 * which closes open lobby popups, toggles the game pause popup or offers to quit, and quitting
 * schedules local pushes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Native manager.
/// </summary>
// ---- 플랫폼별 인앱 사용시 타입 추가 ----
public class NativeManager : MonoBehaviour
{
    // ---- Field ----
    /// <summary>
    /// Instance
    /// </summary>
    public static NativeManager Instance;

    /// <summary>
    /// The on callback google service initialize complete.
    /// </summary>
    public System.Action _OnCallbackGoogleServiceInitializeCompelte;

    /// <summary>
    /// The is active popup result.
    /// </summary>
    private bool[] _isActivePopupResult;

    /// <summary>
    /// The fb manager.
    /// </summary>
    private FBManager _fbManager;

    #region 2(프로모션) 플랫폼별 인앱 사용시 필요한 필드
    /// <summary>
    /// The is show promition.
    /// </summary>
    public bool _isShowPromition;

    /// <summary>
    /// Ids the token.
    /// </summary>
    private string _idToken = string.Empty;
    #endregion
    // ---- Method ----
    #region 1(구글,애드벡스,아이박스,페이스북등) 해당 플랫폼별 인앱 사용시 필요한 메서드들
    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Whichever NativeManager wakes last owns the static; the rest of the code reaches this
        // object only through it.
        Instance = this;
        // One slot per popup kind checked in checkBackBtn, indexes 0 to 10: 0 global popup, 1
        // story, 2 shop, 3 rank, 4 donation, 5 event, 6 option, 7 dungeon select, 8 to 10 shop
        // buying, success and fail. A slot is overwritten only when its check runs, so it keeps
        // its last value otherwise.
        _isActivePopupResult = new bool[11];

        // igaworksunity 초기화
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();

        // Done in Awake, so FBManager is ready before any caller reaches Initialize.
        InitializeFBManager();
    }

    // ---- Mono ----
    /// <summary>
    /// Initialize the specified onCompleteGoogleServiceInitialize.
    /// </summary>
    /// <param name="onCompleteGoogleServiceInitialize">On complete google service initialize.</param>
    public void Initialize(System.Action onCompleteGoogleServiceInitialize)
    {
        // Kept in the field because initializeGooglePlayService invokes the field rather than its
        // parameter; a null callback makes that later invocation throw a NullReferenceException,
        // and a second Initialize call replaces the callback.
        _OnCallbackGoogleServiceInitializeCompelte = onCompleteGoogleServiceInitialize;

        // Returns at once; the callback fires later from the coroutine.
        StartCoroutine(InitializeServiceCo(onCompleteGoogleServiceInitialize));
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {        
        // On Android, Unity reports the hardware back button as KeyCode.Escape, so this handles
        // back presses as well.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            checkBackBtn();
        }
    }

    // ---- NativeSdks ----
    /// <summary>
    /// Initializes the service co.
    /// </summary>
    /// <returns>The service co.</returns>
    /// <param name="onCompleteGoogleServiceInitialize">On complete google service initialize.</param>
    IEnumerator InitializeServiceCo(System.Action onCompleteGoogleServiceInitialize)
    {
        // Waits for the nested coroutine, so anything added after this line runs only once the
        // completion callback has fired.
        yield return StartCoroutine(initializeGooglePlayService(onCompleteGoogleServiceInitialize));
    }

    /// <summary>
    /// Initializes the google play service.
    /// </summary>
    /// <param name="onCompleteGoogleServiceInitialize">On complete google service initialize.</param>
    private IEnumerator initializeGooglePlayService(System.Action onCompleteGoogleServiceInitialize)
    {
        // Requests an ID token and email but no server auth code; the ID token is what GetIDToken
        // and GetGooglDToken read later.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.
                                                            Builder().RequestServerAuthCode(false).RequestIdToken().RequestEmail().Build();
        // InitializeInstance has to run before Activate so that the configuration above is used.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate makes Play Games the Social.Active platform, so every Social.localUser and
        // Social.ReportProgress call in this class goes to Play Games.
        GooglePlayGames.PlayGamesPlatform.Activate();
        // A fixed one-second wait, not a completion signal from the platform, decides when setup
        // is reported as finished.
        yield return new WaitForSeconds(1.0f);

        _OnCallbackGoogleServiceInitializeCompelte();

        yield break;
    }

    /// <summary>
    /// Logins the google.
    /// </summary>
    /// <param name="loginCallback">Login callback.</param>
    public void GoogleLogin(System.Action<bool> loginCallback)
    {
        // With no callback nothing happens: no sign-in attempt, no ad flag and no countdown.
        if (loginCallback == null)
        {
            return;
        }
        Debug.Log(" !!!!! TRY GOOGLE LOGIN !!!!! " + UtilitySetting.TRY_LOGIN_CNT);

        // Sign-in UI sends the app to the background, so the flag stops the return from triggering
        // an interstitial.
        SetAdvertisementDontShow();
        // The counter only counts down and stops at zero, e.g. 2 becomes 1, then 0, then stays 0.
        if(UtilitySetting.TRY_LOGIN_CNT > 0)
        {
            UtilitySetting.TRY_LOGIN_CNT--;
        }
        
        // Authentication is asynchronous; the callback receives true on success and false
        // otherwise.
        Social.localUser.Authenticate(loginCallback);
    }

    /// <summary>
    /// Determines whether this instance is alleady login.
    /// </summary>
    /// <returns><c>true</c> if this instance is alleady login; otherwise, <c>false</c>.</returns>
    public bool IsAlleadyLogin()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Googles the log out.
    /// </summary>
    public void GoogleLogOut()
    {
    }

    /// <summary>
    /// Shows the goo gle leader board.
    /// </summary>
    public void ShowGooGleLeaderBoard()
    {
    }

    /// <summary>
    /// Shows the goo gle achievement.
    /// </summary>
    public void ShowGooGleAchievement()
    {
        // Signed-out players get no UI and no tracking events.
        if (!IsAlleadyLogin())
        {
            return;
        }
        // Order matters only loosely: the ad flag is set before the achievements UI takes focus,
        // and both analytics events use the key "achieve".
        SetAdvertisementDontShow();
        SetNewUserTrackingActivity("achieve");
        SetCustomTrackingActivity("achieve");
        Social.ShowAchievementsUI (); //LobbyScene - Bottom - AchieveBTN
    }

    /// <summary>
    /// Posts the score.
    /// </summary>
    /// <param name="score">Score.</param>
    public void PostScore(long score)
    {
    }

    /// <summary>
    /// Checks the achievement.
    /// </summary>
    /// <param name="type">Type.</param>
    public void CheckAchievement(int type)
    {
        // Progress is not reported or queued while signed out.
        if (!IsAlleadyLogin())
        {
            return;
        }

        // Types 0 to 14 each map to one achievement ID and are reported at 100 percent, which
        // unlocks it in full; any other type is ignored, and the null callback means the result is
        // never observed.
        switch (type)
        {
            case 0:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQAA", 100.00, null);
                break;
            case 1:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQAQ", 100.00, null);
                break;
            case 2:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQAg", 100.00, null);
                break;
            case 3:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQAw", 100.00, null);
                break;
            case 4:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQBA", 100.00, null);
                break;
            case 5:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQBw", 100.00, null);
                break;
            case 6:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQCA", 100.00, null);
                break;
            case 7:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQCQ", 100.00, null);
                break;
            case 8:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQCg", 100.00, null);
                break;
            case 9:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQCw", 100.00, null);
                break;
            case 10:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQDA", 100.00, null);
                break;
            case 11:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQDQ", 100.00, null);
                break;
            case 12:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQDg", 100.00, null);
                break;
            case 13:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQDw", 100.00, null);
                break;
            case 14:
                Social.ReportProgress ("CgkIyoXi1NIDEAIQEA", 100.00, null);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the advertisement dont show.
    /// </summary>
    public void SetAdvertisementDontShow()
    {
        // The null check lets this run in scenes without an AdsManager. Setting the flag makes the
        // next OnApplicationFocus(true) clear it instead of showing an ad, and makes
        // OnApplicationPause return early while it stays set.
        if (null != AdsManager.Instace)
        {
            AdsManager.Instace._isAdsInterstitialSHOW = true;
        }
    }

    // ---- IGAWORKS ----
    /// <summary>
    /// Sets the IG aworkspus hinitialize.
    /// </summary>
    public void SetIGAWORKSPUSHInitialize()
    {
        // The user ID is read from Social.localUser at call time, so calling this after sign-in
        // ties the analytics to the signed-in player.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(Social.localUser.id);                  //adbrix-유저ID설정
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();                                   //igawLiveOps-라이브옵스 초기화
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();                         //igawLiveOps-팝업캐쉬데이타수신
        // The push on/off state is sent only when both DataManager and its option setting exist;
        // otherwise enableService is not called.
        if(null != DataManager.Instance)
        {
            if(DataManager.Instance._optionSetting != null)
            {
                IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.enableService(DataManager.Instance._optionSetting.GetPushEnable());//igawLiveOps-푸쉬on/off설정
            }
        }
    }

    /// <summary>
    /// Sets the V is be visible iGAWORKS promotion.
    /// </summary>
    public void SetVisibleIGAWORKSPromotion()
    {
        // Public flag for other code to read; nothing in this class clears it.
        this._isShowPromition = true;
        // The LiveOps popup is treated like other outside UI, so closing it does not trigger a
        // return interstitial.
        SetAdvertisementDontShow();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("donation_popup");
    }

    /// <summary>
    /// Sets the new user tracking activity.
    /// </summary>
    /// <param name="message">Message.</param>
    public void SetNewUserTrackingActivity(string message)
    {
        // Forwards the message unchanged as a first-time experience event; ShowGooGleAchievement
        // is one caller.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(message);            //adbrix-첫UA설정
    }

    /// <summary>
    /// Sets the custom tracking activity.
    /// </summary>
    /// <param name="message">Message.</param>
    public void SetCustomTrackingActivity(string message)              //커스텀 이벤트 - 리텐션 수집 설정
    {
        // Same message as a retention event, so one action can be logged under both event kinds.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(message);                     //adbrix-리텐션 설정 - 리텐션 UA 이벤트로 활용
    }

    /// <summary>
    /// Sets the IA ptracking activity.
    /// </summary>
    /// <param name="productID">Product identifier.</param>
    /// <param name="price">Price.</param>
    /// <param name="productName">Product name.</param>
    public void SetIAPTrackingActivity(string productID, int price, string productName)
    {
        // Every purchase is reported with the same order ID, quantity 1 and currency KR_KRW, and
        // the price passes through unchanged, e.g. 1100 is reported as 1100 won.
        string orderID = "oid_1";
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(orderID, productID, productName, price, 1, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW, string.Empty); //adbrix-과금
    }

    // ---- Ads ----
    /// <summary>
    /// Show interstitial ads
    /// </summary>
    public void SHOW_INTERSTITIAL_ADS(int type)
    {
        // type is an E_AVOIDTIMER_TYPE value cast to int, as OnApplicationFocus does.
        if(null != AdsManager.Instace)
        {
            AdsManager.Instace.SHOW_INTERSTITIAL(type);
        }
    }

    /// <summary>
    /// Show reward video.
    /// </summary>
    /// <param name="onVideoAdsShowComplete">On video ads show complete.</param>
    public void SHOW_REWARD_VIDEO(System.Action onVideoAdsShowComplete)
    {
        // Without an AdsManager nothing is shown and onVideoAdsShowComplete is never called.
        if (null != AdsManager.Instace)
        {
            AdsManager.Instace.SHOW_REWARD_VIDEO(onVideoAdsShowComplete);
        }
    }
    #endregion::

    #region 2(프로모션) 플랫폼별 인앱 사용시 필요한 메서드들
    /// <summary>
    /// 토큰 값 가져오기
    /// </summary>
    /// <returns>The token I.</returns>
    public IEnumerator GetIDToken(bool isLogin, System.Action<string> onCallbackGetIDToken)
    {
        // Nothing is yielded before the work, so the callback runs synchronously as soon as the
        // coroutine is started.
        if(isLogin)
        {
            // Same zero-floored countdown as GoogleLogin.
            if(UtilitySetting.TRY_LOGIN_CNT > 0)
            {
                UtilitySetting.TRY_LOGIN_CNT--;
            }
            // The cast holds once Play Games has been activated in initializeGooglePlayService;
            // with another active Social platform it throws InvalidCastException.
            onCallbackGetIDToken(((GooglePlayGames.PlayGamesLocalUser)Social.localUser).GetIdToken());
        }
        else
        {
            // Null, not an empty string, tells the caller there is no signed-in user.
            onCallbackGetIDToken(null);
        }

        yield break;
    }
    /// <summary>
    /// 토큰 값 가져오기
    /// </summary>
    /// <returns>The token I.</returns>
    public string GetGooglDToken()
    {
        // Returns an empty string when signed out, unlike GetIDToken, which hands null to its
        // callback.
        if(!Social.localUser.authenticated)
        {
            return string.Empty;
        }
        return ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).GetIdToken();
    }

    /// <summary>
    /// Sets the toke n ID.
    /// </summary>
    /// <param name="tokenID">Token I.</param>
    public void SetTokenID(string tokenID)
    {
        // The token is only held here, unchecked; GetToekenID returns it, and it starts as
        // string.Empty.
        _idToken = tokenID;
    }

    /// <summary>
    /// Gets the toeken I.
    /// </summary>
    /// <returns>The toeken I.</returns>
    public string GetToekenID()
    {
        return _idToken;
    }
    #endregion::

    #region 1(구글,애드벡스,아이박스,페이스북등) 해당 플랫폼별 인앱 사용시 필요한 메서드들
    /// <summary>
    /// Applications the quit.
    /// </summary>
    public void ApplicationQuit()
    {
        // Public entry to the same path the exit popup uses: schedule pushes, then quit.
        onApplicationQuit();
    }

    /// <summary>
    /// Initializes the F b_ manager.
    /// </summary>
    private void InitializeFBManager()
    {
        // Created with new rather than as a component, so its lifetime follows this field.
        _fbManager = new FBManager();
        _fbManager.Initialize();
    }

    /// <summary>
    /// OnApplicationFocus
    /// </summary>
    /// <param name="focus">If set to <c>true</c> focus.</param>
    void OnApplicationFocus(bool focus)
    {
        // Only regaining focus is handled; going to the background is handled in
        // OnApplicationPause.
        if (!focus)
        {
            return;
        }
        // A set flag means the app left for its own UI or an ad, so it is consumed once and no ad
        // is shown. Example: sign-in UI closes, the flag is true, it is cleared and no ad appears;
        // the next ordinary return shows one.
        if (null != AdsManager.Instace && AdsManager.Instace._isAdsInterstitialSHOW)
        {
            AdsManager.Instace._isAdsInterstitialSHOW = false;
        }
        else
        {
            // Also runs when there is no AdsManager, and SHOW_INTERSTITIAL_ADS then does nothing.
            SHOW_INTERSTITIAL_ADS((int)UtilitySetting.E_AVOIDTIMER_TYPE.BACK_INTERSTITIAL);
        }
    }

    /// <summary>
    /// OnApplicationPause
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    void OnApplicationPause(bool pause)
    {
        // While the flag is set, both pause and resume skip push and session work;
        // OnApplicationFocus clears it, not this method.
        if (null != AdsManager.Instace && AdsManager.Instace._isAdsInterstitialSHOW)
        {
            return;
        }
        if (pause)
        {
            // Pushes are scheduled before the session is ended.
            setLocalNotification();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();        //igaw Resume~Pause만으로는 세션 타임아웃이 없기 때문에, 명시적인 세션 종료가 필요합니다.
        }
        else
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();      //igaw 세션 재시작
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();           //igaw LiveOps Resume~Pause에 대한 활성화 상태 변화를 명시적으로 알려줍니다.
        }
    }

    // ---- LocalEvent ----
    /// <summary>
    /// Sets the local notification.
    /// </summary>
    private void setLocalNotification()
    {
        // Pushes are scheduled only when DataManager exists and the player's push option is on.
        if (null == DataManager.Instance)
        {
            return;
        }
        if (!DataManager.Instance._optionSetting.GetPushEnable())
        {
            return;
        }
        //6hour(21600sec) 12hour(43200sec) 24hour(86400sec) 72hour(259200sec)
        long six = 21600l;
        long twelve = 43200l;
        long daliy = 86400l;
        long trially = 259200l;
        // Korean devices use messages 4 to 7 and others use 0 to 3, so _pushMessage needs at least
        // eight entries. Each delay keeps the same id from 0 to 3 in both branches.
        if(Application.systemLanguage == SystemLanguage.Korean)
        {
            setLocalPush(six, SceneManager.Instance._pushMessage[4], 0);
            setLocalPush(twelve, SceneManager.Instance._pushMessage[5], 1);
            setLocalPush(daliy, SceneManager.Instance._pushMessage[6], 2);
            setLocalPush(trially, SceneManager.Instance._pushMessage[7], 3);
        }
        else
        {
            setLocalPush(six, SceneManager.Instance._pushMessage[0], 0);
            setLocalPush(twelve, SceneManager.Instance._pushMessage[1], 1);
            setLocalPush(daliy, SceneManager.Instance._pushMessage[2], 2);
            setLocalPush(trially, SceneManager.Instance._pushMessage[3], 3);
        }
    }

    /// <summary>
    /// Sets the local push.
    /// </summary>
    /// <param name="destinationTime">Destination time.</param>
    /// <param name="message">Message.</param>
    /// <param name="id">Identifier.</param>
    private void setLocalPush(long destinationTime, string message, int id)
    {
        // !!! iGAWORKS
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(destinationTime, message, id, false);
    }

    // ---- Input ----
    /// <summary>
    /// Checks the back button.
    /// </summary>
    private void checkBackBtn()
    {
        #region Check BackBtn InputSysten
        // Becomes true when this press closes a shop opened from the dungeon flow, and then stops
        // the dungeon select popup from closing in the same press.
        bool isBuying = false;
        if (null != SceneManager.Instance)
        {
            // CI and PATCH scenes ignore the back key.
            switch (SceneManager.Instance._currentActiveSceneType)
            {
                case UtilitySetting.E_SCENE_TYPE.CI:
                    break;
                case UtilitySetting.E_SCENE_TYPE.PATCH:
                    break;
                case UtilitySetting.E_SCENE_TYPE.LOBBY:
                    {
                        #region 팝업있는지 체크후 닫기 혹은 종료처리
                        //1. STORY SCENE
                        //2. SHOP SCENE
                        //3. RANK SCENE
                        //4. DONATION SCENE
                        //5. EVENT SCENE
                        //6. OPTION SCENE
                        //7. DUNGEON SCENE
                        //8. Buying
                        //9. Buy_Success
                        //10. Buy_Fail
                        //11. GlobalPopup
                        if (null == UIManager.Instance)
                        {
                            // The lobby ignores back presses without a UIManager or while
                            // GameEndNextFlowIndex equals 3.
                            return;
                        }
                        if(UtilitySetting.GameEndNextFlowIndex == 3)
                        {
                            return;
                        }

                        // The lobby panel is found by using the scene type's name as the panel
                        // name.
                        GameObject lobbyPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, SceneManager.Instance._currentActiveSceneType.ToString());
                        LOBBYPanel lobbyPanel = null;
                        if (null != lobbyPanelObj)
                        {
                            lobbyPanel = lobbyPanelObj.GetComponent<LOBBYPanel>();
                        }
                        #region Search GlobalPopup
                        if (null != UIManager.Instance)
                        {
                            // The global popup is checked first and closed by itself, with an
                            // early return, so slots 1 to 10 keep their old values for that press.
                            this._isActivePopupResult[0] = UIManager.Instance.IsActiveGlobalPopup();
                            if(this._isActivePopupResult[0])
                            {
                                UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, string.Empty, string.Empty, 0, null, null, null, null);
                                return;
                            }
                        }
                        #endregion::
                        #region Search StoryPanel
                        // The checks from here on are not exclusive: if several panels are open,
                        // one press can close the story, shop, rank, donation, event and option
                        // panels together, each showing the lobby again.
                        GameObject storyPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "STORY");
                        if (null != storyPanelObj)
                        {
                            this._isActivePopupResult[1] = storyPanelObj.GetComponent<STORYPanel>().IsActivePanel();
                            if (this._isActivePopupResult[1])
                            {
                                storyPanelObj.GetComponent<STORYPanel>().SetActive(false);
                                lobbyPanel.SetActive(true);
                            }
                        }
                        #endregion::
                        #region Search ShopPanel
                        GameObject shopPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "SHOP");
                        if (null != shopPanelObj)
                        {
                            // All four shop slots are refreshed first, then only the innermost
                            // open layer closes: fail, then success, then buying, then the shop
                            // itself.
                            this._isActivePopupResult[10] = shopPanelObj.GetComponent<SHOPPanel>().IsActiveBuyingFailPanel();
                            this._isActivePopupResult[9] = shopPanelObj.GetComponent<SHOPPanel>().IsActiveBuyingSuccessPanel();
                            this._isActivePopupResult[8] = shopPanelObj.GetComponent<SHOPPanel>().IsActiveBuyingPanel();
                            this._isActivePopupResult[2] = shopPanelObj.GetComponent<SHOPPanel>().IsActivePanel();
                            if (this._isActivePopupResult[10])
                            {
                                shopPanelObj.GetComponent<SHOPPanel>().SetCloseBuyingFailPanel();
                            }
                            else if(this._isActivePopupResult[9])
                            {
                                shopPanelObj.GetComponent<SHOPPanel>().SetCloseBuyingSuccessPanel();
                            }
                            else if (this._isActivePopupResult[8])
                            {
                                shopPanelObj.GetComponent<SHOPPanel>().SetCloseBuyingPanel();
                            }
                            else if(this._isActivePopupResult[2])
                            {
                                // A shop opened from the dungeon flow returns to the forced
                                // dungeon select instead of the plain lobby.
                                isBuying = shopPanelObj.GetComponent<SHOPPanel>()._isDungeonFlow;
                                if(shopPanelObj.GetComponent<SHOPPanel>()._isDungeonFlow)
                                {
                                    shopPanelObj.GetComponent<SHOPPanel>().SetActive(false);
                                    lobbyPanel.SetForceActiveDungeonSelect();
                                }
                                else
                                {
                                    shopPanelObj.GetComponent<SHOPPanel>().SetActive(false);
                                    lobbyPanel.SetActive(true);
                                }
                            }
                        }
                        #endregion::
                        #region Search RankPanel
                        GameObject rankPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "RANKING");
                        if (null != rankPanelObj)
                        {
                            this._isActivePopupResult[3] = rankPanelObj.GetComponent<RANKPanel>().IsActivePanel();
                            if (this._isActivePopupResult[3])
                            {
                                rankPanelObj.GetComponent<RANKPanel>().SetActive(false);
                                lobbyPanel.SetActive(true);
                            }
                        }
                        #endregion::
                        #region Search DonationPanel
                        GameObject donationPanelObj = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveSceneType, "DONATION");
                        if (null != donationPanelObj)
                        {
                            this._isActivePopupResult[4] = donationPanelObj.GetComponent<DonationPanel>().IsActivePanel();
                            if (this._isActivePopupResult[4])
                            {
                                donationPanelObj.GetComponent<DonationPanel>().SetActive(false);
                                lobbyPanel.SetActive(true);
                            }
                        }
                        #endregion::
                        #region Search UIManager EventPopup
                        // The event popup belongs to UIManager, not to the lobby panel, so it is
                        // queried there.
                        this._isActivePopupResult[5] = UIManager.Instance.IsActiveEventPopup();
                        if (this._isActivePopupResult[5])
                        {
                            UIManager.Instance.DeActiveEventPopup();
                            lobbyPanel.SetActive(true);
                        }
                        #endregion::
                        #region Search OptionPopup
                        this._isActivePopupResult[6] = lobbyPanel.IsOptionPopupActive();
                        if (this._isActivePopupResult[6])
                        {
                            lobbyPanel.CloseOptionPopup();
                            lobbyPanel.SetActive(true);
                        }
                        #endregion::
                        #region Search DungeonSelectPopup
                        this._isActivePopupResult[7] = lobbyPanel.GetIsDungeonPopupActive();
                        // Example: the shop was opened from dungeon select. The first press closes
                        // the shop and forces dungeon select on, with isBuying true, so the popup
                        // stays; the next press closes it.
                        if (!isBuying && !this._isActivePopupResult[0] && this._isActivePopupResult[7])
                        {
                            lobbyPanel.OnClickDungeonSelectExit();
                        }
                        #endregion::
                        // The quit prompt appears only when slots 1 to 7 are all false; slots 8 to
                        // 10 are not tested. Confirming the two-button popup, with the "sys" and
                        // "exitGame" terms, runs onApplicationQuit.
                        if(!this._isActivePopupResult[1] && !this._isActivePopupResult[2] && !this._isActivePopupResult[3] && !this._isActivePopupResult[4] && !this._isActivePopupResult[5] && !this._isActivePopupResult[6] && !this._isActivePopupResult[7])
                        {
                            // App Exit
                            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.TWO, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("exitGame"), 0, onApplicationQuit, null, null, null);
                        }
                        #endregion::
                    }
                    break;
                case UtilitySetting.E_SCENE_TYPE.GAME:
                    {
                        #region 팝업있는지 체크후 닫기 혹은 일시정지 처리
                        //1. StagePausePopup
                        if(GameManager.Instance != null)
                        {
                            // Each Escape press in a game flips the pause popup, opening it if
                            // closed and closing it if open.
                            if (GameManager.Instance.GAMEUI.IsActivePausePopup())
                            {
                                GameManager.Instance.GAMEUI.SetActivePausePopup(false);
                            }
                            else
                            {
                                GameManager.Instance.GAMEUI.SetActivePausePopup(true);
                            }
                        }
                        #endregion::
                    }
                    break;
            }
        }
        #endregion::
    }

    /// <summary>
    /// Ons the application quit.
    /// </summary>
    private void onApplicationQuit()
    {
        // Quitting this way schedules the same local pushes as going to the background.
        this.setLocalNotification();
        Application.Quit();
    }
    #endregion::
}
