/*
 * Drives the lobby scene panel. It switches between the main lobby view and the dungeon-select
 * view, and it opens the sibling STORY, SHOP, RANKING and DONATION panels, hiding itself when it
 * hands off to one of them. Loading runs OnLoad, which stores the completion callback, then
 * initialize and reset, which prepare the hidden views and start the title music before that
 * callback runs. Activation runs scenePanelInitiateSequence, which either plays the day-alert
 * animation first or goes straight to setActiveNextFlow. That method and setDecideNextMoveFlow
 * pick the first view from shared UtilitySetting state such as openStoryObjName and
 * GameEndNextFlowIndex. Deactivation stores its callback and hands the panel to UIManager for
 * removal, calling back from onDestoryComplete.
 */
using UnityEngine;
using System;
using System.Collections;

public class LOBBYPanel : ScenePanelObject
{
    /// <summary>
    /// Main lobby view. It is hidden while dungeon select is open and is shown through
    /// activeMainLobby, which also refreshes _mainLobbyInfoset.
    /// </summary>
    [HideInInspector]
    public GameObject _mainLobby;
    /// <summary>
    /// Day-alert animation. activeSkeletonObj shows and hides its parent object, not the skeleton
    /// object itself.
    /// </summary>
    [HideInInspector]
    public Spine.Unity.SkeletonAnimation _dayAlertSpine;
    /// <summary>
    /// Dungeon-select view shown in place of _mainLobby; every path in this class that opens it
    /// calls Reset on it first.
    /// </summary>
    [HideInInspector]
    public DungeonSelect _dungeonSelectLobby;
    /// <summary>
    /// Info overlay toggled by OnClickInfo, which the first-time tutorial checks also call.
    /// </summary>
    public GameObject _infoObj;
    public LobbyInfoSet _mainLobbyInfoset;
    /// <summary>
    /// Holds the number from UtilitySetting.GetTodayClearGoalStageIndex; it is written only on the
    /// day-alert path.
    /// </summary>
    public UILabel _dayNumLabel;

    /// <summary>
    /// TWEEN 이벤트 호출
    /// </summary>
    public void OnCallbackEndOfTween()
    {
        
    }

    public void OnClickStory()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_story");
        }

        // The same pattern is used by the Shop, Rank and Donation buttons: open the named sibling
        // panel if it is found, then hide this panel even when the lookup returned nothing.
        GameObject storyPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "STORY");

        if (null != storyPanelObj)
        {
            storyPanelObj.GetComponent<STORYPanel>().SetActive(true);
        }

        setActive(false);
    }

    public void OnClickShop()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEffectChannelSecond("ui_button_shop");
        }

        GameObject shopPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "SHOP");

        if (null != shopPanelObj)
        {
            shopPanelObj.GetComponent<SHOPPanel>().SetActive(true);
        }

        setActive(false);
    }

    public void OnClickRank()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_rank");
        }
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEffectChannelSecond("ui_pannel_slide_chain");
        }
        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.SetCustomTrackingActivity("rank");
        }

        GameObject rankPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "RANKING");

        if (null != rankPanelObj)
        {
            rankPanelObj.GetComponent<RANKPanel>().SetActive(true);
        }

        setActive(false);
    }

    /// <summary>
    /// Plays a sound, runs Translate on the main lobby's TranslateLobbyGuide, and flips the
    /// overlay, so a second call hides what the first showed.
    /// </summary>
    public void OnClickInfo()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }

        if (null != _mainLobby)
        {
            _mainLobby.GetComponent<TranslateLobbyGuide>().Translate();
        }

        if (null != _infoObj)
        {
            _infoObj.SetActive(!_infoObj.activeSelf);
        }
    }

    /// <summary>
    /// Swaps the main lobby for dungeon select while this panel stays active, unlike the buttons
    /// that open other panels. Reset runs before SetActive so the view opens with refreshed state.
    /// </summary>
    public void OnClickStartGame()
    {
        if (null != _mainLobby)
        {
            _mainLobby.SetActive(false);
        }

        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_dungeon");
        }
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEffectChannelSecond("ui_pannel_slide_chain");
        }

        if (null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.Reset();
            _dungeonSelectLobby.SetActive(true);
        }
    }

    /// <summary>
    /// Only records tracking and asks NativeManager to show achievements; no lobby view changes.
    /// </summary>
    public void OnclickAchievement()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_achieve");
        }
        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.SetCustomTrackingActivity("achieve");
        }
        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.ShowGooGleAchievement();
        }
    }

    public void OnClickDonation()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_drag");
        }
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEffectChannelSecond("ui_pannel_slide_chain");
        }

        if (null != NativeManager.Instance)
        {
            NativeManager.Instance.SetNewUserTrackingActivity("donation");
            NativeManager.Instance.SetCustomTrackingActivity("donation");
        }

        GameObject donationPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "DONATION");

        if (null != donationPanelObj)
        {
            donationPanelObj.GetComponent<DonationPanel>().SetActive(true);
        }

        setActive(false);
    }

    /// <summary>
    /// Public way back into the lobby; RANKPanel.OnClickExit uses it. It restores the main lobby
    /// view if hidden and shows the promotion if it has not been shown. It then runs the first-time
    /// tutorial: it uses server data when ServerUserData exists, otherwise local option settings,
    /// and clears the flag so the overlay opens automatically only once.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if(null != _mainLobby && false == _mainLobby.activeSelf)
        {
            activeMainLobby(true);
        }

        if (null != ServerUserData.Instance)
        {       
            if (null != NativeManager.Instance && false == NativeManager.Instance._isShowPromition)
            {
                NativeManager.Instance.SetVisibleIGAWORKSPromotion();
            }
            if (ServerUserData.Instance.IsTutorialShow == true)
            {
                OnClickInfo();
                ServerUserData.Instance.SetIsTutorialShow(false);
                ServerUserData.Instance.UpdateServerCharDate();
            }
        }
        else
        {
            if (null != NativeManager.Instance && false == NativeManager.Instance._isShowPromition)
            {
                NativeManager.Instance.SetVisibleIGAWORKSPromotion();
            }
            if (DataManager.Instance._optionSetting.GetIsTutorialShow())
            {
                OnClickInfo();
                DataManager.Instance._optionSetting.SetIsTutorialShow(false);
            }
        }

        setActive(isActive);
    }

    /// <summary>
    /// Returns false when no info set is assigned, so a missing info set counts as no open popup.
    /// </summary>
    public bool IsOptionPopupActive()
    {
        if (null != _mainLobbyInfoset)
        {
            return _mainLobbyInfoset.IsOptionPopupActive();
        }
        return false;
    }

    public void CloseOptionPopup()
    {
        if (null != _mainLobbyInfoset)
        {
            _mainLobbyInfoset.CloseOptionPopup();
        }
    }

    /// <summary>
    /// Judges the popup by the dungeon-select object's own active flag, ignoring its parents; false
    /// when none is assigned.
    /// </summary>
    public bool GetIsDungeonPopupActive()
    {
        if(null != _dungeonSelectLobby)
        {
            return _dungeonSelectLobby.gameObject.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Forcing index 0 makes setDecideNextMoveFlow take the dungeon-select branch (hide the main
    /// lobby, reset and show dungeon select) before the panel is shown. GameEndNextFlowIndex is
    /// shared static state, so later flows read this value too.
    /// </summary>
    public void SetForceActiveDungeonSelect()
    {
        UtilitySetting.GameEndNextFlowIndex = 0;
        setDecideNextMoveFlow();
        setActive(true);
    }

    public void OnClickDungeonSelectExit()
    {
        if(null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.SetActive(false);
        }

        activeMainLobby(true);
    }

    /// <summary>
    /// Opens SHOP on tabIndex, passing isDungeonFlow through, then hides dungeon select and this
    /// panel even if the shop panel was not found.
    /// </summary>
    public void MoveShopPanelSelectTab(int tabIndex, bool isDungeonFlow)
    {
        GameObject shopPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "SHOP");
        if(null != shopPanelObj)
        {
            shopPanelObj.GetComponent<SHOPPanel>().SetActivePanelTab(tabIndex, true, isDungeonFlow);
        }

        if(null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.SetActive(false);
        }
        setActive(false);
    }

    public void UpdateDungeonState()
    {
        if(null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.UpdateStageState();
        }
    }

    /// <summary>
    /// Unlike private reset, this only reloads info data and resets dungeon select, leaving every
    /// object's visibility as it is.
    /// </summary>
    public void Reset()
    {
        if(null != _mainLobbyInfoset)
        {
            _mainLobbyInfoset.UpdateInfoData();
        }

        if(null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.Reset();
        }
    }

    /// <summary>
    /// reset must finish before the callback runs. The callback is invoked without a null check, so
    /// OnLoad must be given a non-null action.
    /// </summary>
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! LOBBY PANEL initialize !!!!! ");

        reset();

        _onLoadCompleteCallback();
    }

    public override void ActiveScenePanelSequenceAction()
    {
        StartCoroutine(scenePanelInitiateSequence());       
    }

    protected override IEnumerator scenePanelInitiateSequence()
    {
        yield return new WaitForEndOfFrame();

        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT START !!!!! ");

        if(null != UIManager.Instance)
        {
            UIManager.Instance.LoadEventPopup();
        }

        // The flag is cleared here, so the animation plays once per time it is set. The next view
        // is then chosen only from onSkeletonAnimEndCallback when the animation ends. That
        // callback replaces the 3 with -1; both are non-zero, so a finished game would land on the
        // main lobby in setDecideNextMoveFlow.
        if (UtilitySetting.isActiveDaySpine == true)
        {
            UtilitySetting.GameEndNextFlowIndex = 3;
            UtilitySetting.isActiveDaySpine = false;
            setDayNum();
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayEFFECT("sfx_intro");
            }
            if (null != NativeManager.Instance)
            {
                NativeManager.Instance.SetNewUserTrackingActivity("lobby");
                NativeManager.Instance.SetCustomTrackingActivity("lobby");
            }
            if (null != _dayAlertSpine)
            {
                SkeletonAnimManager.Instance.PlaySpineAnimation(_dayAlertSpine, "01_dream", false, 1.0f, onSkeletonAnimEndCallback);
            }
        }
        else
        {
            // Without the animation, its container (shown by reset) is hidden and the next view is
            // chosen at once.
            activeSkeletonObj(false);

            setActiveNextFlow();
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The callback must be stored before the coroutine starts, because onDestoryComplete reads it
    /// once UIManager finishes removal.
    /// </summary>
    public override void DeActiveScenePanelSequenceAction(Action onDeActivateScenePanelObjComplete)
    {
        _onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;

        StartCoroutine(scenePanelEliminateSequence());
    }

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

    public override void OnLoad(Action onLoadComplete)
    {
        _onLoadCompleteCallback = onLoadComplete;

        initialize();
    }

    private void setDayNum()
    {
        int currDayNum = UtilitySetting.GetTodayClearGoalStageIndex();

        if (null != _dayNumLabel)
        {
            _dayNumLabel.text = currDayNum.ToString();
        }
    }

    /// <summary>
    /// Returns early when the object is already in the requested state, so repeated shows or hides
    /// do nothing.
    /// </summary>
    private void setActive(bool isActive)
    {
        if(gameObject.activeSelf == isActive)
        {
            return;
        }

        gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Ignores the animation end if the panel was hidden while it played, so no lobby view is
    /// reopened behind another panel.
    /// </summary>
    private void onSkeletonAnimEndCallback()
    {
        if(false == gameObject.activeSelf)
        {
            return;
        }

        // 왕복 처리를 위해 -1로 맵이동.
        UtilitySetting.GameEndNextFlowIndex = -1;

        setActiveNextFlow();

        activeSkeletonObj(false);
    }

    private void activeSkeletonObj(bool isActive)
    {
        if(null != _dayAlertSpine)
        {
            _dayAlertSpine.transform.parent.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Chooses the view shown after activation. A non-empty openStoryObjName wins and forces the
    /// STORY panel open on that name, leaving the lobby views untouched. Otherwise, outside a
    /// finished game, it runs the tutorial and promotion checks, may show the event popup, and
    /// opens the main lobby with dungeon select hidden. After a finished game the choice passes to
    /// setDecideNextMoveFlow.
    /// </summary>
    private void setActiveNextFlow()
    {
        bool isForceOpenStory = false;

        if (UtilitySetting.openStoryObjName != null && !string.IsNullOrEmpty(UtilitySetting.openStoryObjName))
        {
            // 강제 설정
            isForceOpenStory = true;
        }

        if(isForceOpenStory)
        {
            GameObject storyPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "STORY");

            if (null != storyPanelObj)
            {
                storyPanelObj.GetComponent<STORYPanel>().SetForceStoryOpen(UtilitySetting.openStoryObjName);
            }
        }
        else
        {
            bool isGameEnd = false;

            // isGameEnd stays false when GameManager is absent, so without a game manager the
            // normal lobby path is taken.
            if (GameManager.Instance != null)
            {
                if (GameManager.Instance.IsGameEnd())
                {
                    isGameEnd = GameManager.Instance.IsGameEnd();
                }
            }

            if (false == isGameEnd)
            {
                // 스킵 기록 확인
                if (null != ServerUserData.Instance)
                {
                    if (ServerUserData.Instance.IsTutorialShow == true)
                    {
                        OnClickInfo();
                        ServerUserData.Instance.SetIsTutorialShow(false);
                        ServerUserData.Instance.UpdateServerCharDate();
                    }
                }
                else
                {
                    if (DataManager.Instance._optionSetting.GetIsTutorialShow())
                    {
                        OnClickInfo();
                        DataManager.Instance._optionSetting.SetIsTutorialShow(false);
                    }
                }

                // Promotion Vist Event
                if(null != NativeManager.Instance && false == NativeManager.Instance._isShowPromition)
                {
                    NativeManager.Instance.SetVisibleIGAWORKSPromotion();
                }

                // AD POPUP
                if(null != UIManager.Instance)
                {
                    // The int overload returns 0 to 9 with the upper bound excluded, so values 0
                    // through 5 show the popup: 6 of 10 outcomes, about a 60% chance.
                    int randNum = UnityEngine.Random.RandomRange(0, 10);
                    if(randNum <= 5)
                    {
                        UIManager.Instance.ActiveEventPopup();
                    }
                }
                
                // Main Lobby Active
                activeMainLobby(true);

                if (null != _dungeonSelectLobby)
                {
                    _dungeonSelectLobby.SetActive(false);
                }
            }
            else
            {
                setDecideNextMoveFlow();
            }
        }
    }

    /// <summary>
    /// Only index 0 opens dungeon select. Any other value, including the 3 and -1 set on the
    /// day-alert path, opens the main lobby after the promotion and popup checks. This main-lobby
    /// branch skips the tutorial check that setActiveNextFlow runs, and resets dungeon select
    /// before hiding it.
    /// </summary>
    private void setDecideNextMoveFlow()
    {
        if (UtilitySetting.GameEndNextFlowIndex == 0)//DUNGEON SELECT LOBBY
        {           
            if (null != _mainLobby)
            {
                _mainLobby.SetActive(false);
            }

            bool isForceOpenStory = false;
            if (null != UIManager.Instance)
            {
                STORYPanel storyPanel = UIManager.Instance.FindScenePanelObj(SceneManager.Instance._currentActiveScene._type, "STORY").GetComponent<STORYPanel>();
                isForceOpenStory = storyPanel._isForceVisibleStory;
            }           

            if (null != _dungeonSelectLobby)
            {
                _dungeonSelectLobby.Reset();
                _dungeonSelectLobby.SetActive(true);
            }
        }
        else //MAIN LOBBY
        { 
            // Promotion Vist Event
            if (null != NativeManager.Instance && false == NativeManager.Instance._isShowPromition)
            {
                NativeManager.Instance.SetVisibleIGAWORKSPromotion();
            }

            // AD POPUP
            if (null != UIManager.Instance)
            {
                // Same 6-in-10 draw as in setActiveNextFlow.
                int randNum = UnityEngine.Random.RandomRange(0, 10);
                if (randNum <= 5)
                {
                    UIManager.Instance.ActiveEventPopup();
                }
            }
           
            if (null != _dungeonSelectLobby)
            {
                _dungeonSelectLobby.Reset();
                _dungeonSelectLobby.SetActive(false);
            }
            activeMainLobby(true);
        }
    }

    /// <summary>
    /// Info data is refreshed on every call, even when hiding, before the main lobby's visibility
    /// is set.
    /// </summary>
    private void activeMainLobby(bool isActive)
    {
        if(null != _mainLobbyInfoset)
        {
            _mainLobbyInfoset.UpdateInfoData();
        }
        
        if (null != _mainLobby)
        {
            _mainLobby.SetActive(isActive);
        }
    }

    /// <summary>
    /// Load-time setup. It shows the day-alert container so the animation can play, initializes the
    /// info set and dungeon select, and hides the main lobby and info overlay. It leaves the panel
    /// itself active with the title BGM playing; which view appears is decided later, on
    /// activation.
    /// </summary>
    private void reset()
    {
        activeSkeletonObj(true);

        if (null != _mainLobby)
        {         
            // The info set is initialized only when _mainLobby is also assigned.
            if(null != _mainLobbyInfoset)
            {
                _mainLobbyInfoset.Initialize();
            }
            _mainLobby.SetActive(false);
        }

        if (null != _mainLobby)
        {
            _mainLobby.GetComponent<TranslateLobbyGuide>().ResetSlider();
        }
        
        if(null != _dungeonSelectLobby)
        {
            _dungeonSelectLobby.Initialize();
        }

        if (null != _infoObj)
        {
            _infoObj.SetActive(false);
        }

        // Time.time counts seconds since startup; dividing by 3600 and truncating gives whole
        // hours. For example, 3599 s gives 0 and 3600 s gives 1, so achievement 13 is checked only
        // after an hour of play.
        int hourTime = (int)(Time.time / 3600f);
        if(hourTime >= 1)
        {
            if (null != NativeManager.Instance)
            {
                NativeManager.Instance.CheckAchievement(13);
            }
        }

        setPlayTimeTrackingData();

        // BGM 플레이
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayBGM("LostHeart_Title", 1.0f);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The cast applies to Time.time before the division, giving whole minutes. For example, 250.7
    /// s becomes 250 / 60 = 4, which falls in the 3-to-5 bucket and sends "3minutes". Under 60 s
    /// nothing is sent. Buckets include their lower bound only, so exactly 5 minutes sends
    /// "5minutes".
    /// </summary>
    private void setPlayTimeTrackingData()
    {
        string playTimeTrackingTitle = string.Empty;
        int timeGap = (int)Time.time / 60;
        if(timeGap >= 1 && timeGap < 3)
        {
            playTimeTrackingTitle = "1minutes";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
        else if (timeGap >= 3 && timeGap < 5)
        {
            playTimeTrackingTitle = "3minutes";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
        else if (timeGap >= 5 && timeGap < 10)
        {
            playTimeTrackingTitle = "5minutes";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
        else if (timeGap >= 10 && timeGap < 15)
        {
            playTimeTrackingTitle = "10minutes";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
        else if (timeGap >= 15 && timeGap < 30)
        {
            playTimeTrackingTitle = "15minutes";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
        else if (timeGap >= 30)
        {
            playTimeTrackingTitle = "30minutes_over";
            NativeManager.Instance.SetNewUserTrackingActivity(playTimeTrackingTitle);
            NativeManager.Instance.SetCustomTrackingActivity(playTimeTrackingTitle);
        }
    }

    /// <summary>
    /// Called by UIManager when removal finishes; forwards to the callback stored by
    /// DeActiveScenePanelSequenceAction, if one was given.
    /// </summary>
    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! LOBBY PANEL destory !!!!! ");

        if (_onDeActivateScenePanelObjComplete != null)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
}
