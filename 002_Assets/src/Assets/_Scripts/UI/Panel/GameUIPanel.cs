/*
 * Drives the in-game HUD: heart icons, the play timer and time-based score, the move pad and
 * action buttons, and the tutorial, pause, result, end-game and next-flow popups. Button and drag
 * callbacks turn touches into InputManager or hero calls, and Update repeats attacks while the
 * shoot button is held and refreshes the timer and score during PLAY. OnLoad runs initialize, then
 * reset, which prepares every popup, resets hearts, score and button layout, and then calls the
 * load-complete callback. SetResult turns the time score into a total, shows the result panel, and
 * next-flow handling returns to the lobby. Heart methods share _maxHeartCnt, so setMaxHeartCnt has
 * to run before ResetHeroHeartCnt or SetHeroHeartCnt.
 */
using System.Collections;
using UnityEngine;

public class GameUIPanel : ScenePanelObject
{
    public GameObject _padRoot;
    public GameObject _btnRoot;

    /// <summary>
    /// Popup that shows a next-flow choice; ActiveNextFLowMovePopup opens it, and reset and ResetUI
    /// initialize and clear it.
    /// </summary>
    public InGameResultNextFlowPopup _nextFlowPopup;
    public ResultSuccessState _resultSuccess;
    public ResultFailState _resultFail;

    public UIButton _btnJoystick;
    public UIButton _btnJump;
    public UIButton _btnShoot;

    /// <summary>
    /// Set by OnPressed and cleared by OnReleased and the reset paths; while it is true, Update
    /// calls attackSequence every frame and OnDragEnd fires a shot instead of releasing input.
    /// </summary>
    bool _isPressed;
    bool _isContinuedPressed;
    bool _isDraged;
    /// <summary>
    /// Set when a drag start finds a touch that began or moved, or when a left/right button is
    /// pressed; onMoveTOUCH only moves the knob while it is true.
    /// </summary>
    bool _isTouched;

    float _prevX;
    /// <summary>
    /// Smallest scaled horizontal touch delta that onMoveTOUCH reacts to; reset sets it to 150.
    /// </summary>
    float _offset;
    /// <summary>
    /// Clamp for the knob's local x and y in onMoveTOUCH, so the knob stays within ±85 after reset.
    /// </summary>
    float _limitX;

    Vector2 _moveOffset;
    /// <summary>
    /// Holds -1 until OnDragStart records a touch's fingerId.
    /// </summary>
    int _currInputTouchIndex;

    public Transform _energyRoot;

    public UILabel _labelTimer;
    /// <summary>
    /// Normalized reverse of the knob offset, written by onMoveTOUCH whenever the knob moves
    /// vertically.
    /// </summary>
    public Vector3 _shootAngle;
    public int _shootDirIndex;

    public UILabel _fpsLabel;

    /// <summary>
    /// Written only by SetResult with the total from calculateTotalScore; ResetScore sets it back
    /// to 0.
    /// </summary>
    public int _totalScore { get; private set; }

    public UIJoystick _joystick;

    public TutorialPopup _tutorialPopup;

    /// <summary>
    /// Kept across calls, so a callback stored by one tutorial opening still fires when a later
    /// call closes the popup.
    /// </summary>
    System.Action _onCallbackPopupCancel;

    public GameObject _stageBossName;
    public UILabel _bossNameLabel;

    /// <summary>
    /// Count of heart slots in use; setMaxHeartCnt writes it, and ResetHeroHeartCnt and
    /// SetHeroHeartCnt loop over this many children of _energyRoot.
    /// </summary>
    int _maxHeartCnt;

    /// <summary>
    /// Multiplier used by calculateTotalScore; it starts at UtilitySetting.DefaultTimeScore and
    /// drops by one each _defaultLimitTime of scaled play time, never below 1.
    /// </summary>
    int _defaultTimeScore;
    float _defaultLimitTime;
    float _defaultTimer;
    public PausePopup _pausePopup;

    float _deltaTime;

    /// <summary>
    /// Missile delay from the user data scaled by 0.1, worked out in ResetUI and again in reset.
    /// </summary>
    float _limitPressedTime;
    float _pressedTimer;

    public EndGamePopup _endGamePopup;

    public void OnCallbackEndOfTween()
    {

    }

    /// <summary>
    /// Shows the boss name banner with the given text and restarts its tweens from the start, so
    /// the banner plays again on each call.
    /// </summary>
    public void ActiveStageBossNameEffect(string bossName)
    {
        if (null != _bossNameLabel)
        {
            _bossNameLabel.text = bossName;
        }

        if (null != _stageBossName)
        {
            _stageBossName.SetActive(true);
        }

        resetTween();
    }

    public bool GetIsPressed()
    {
        return this._isPressed;
    }

    /// <summary>
    /// Walks down from _maxHeartCnt to 0 and sets child i-1 to the empty icon for each i above cnt;
    /// for example with 5 slots and cnt 3, i = 5 and 4 empty children 4 and 3 and leave children 0
    /// to 2 alone. It only empties icons and never refills them.
    /// </summary>
    public void SetHeroHeartCnt(int cnt)
    {
        if (null == _energyRoot)
        {
            return;
        }

        for (int i = _maxHeartCnt; i >= 0; i--)
        {
            if (i > cnt)
            {
                UISprite sprite = _energyRoot.GetChild(i - 1).GetComponent<UISprite>();
                if (null != sprite)
                {
                    sprite.spriteName = "icon_hp_empty";
                }
            }
        }
    }

    public void ResetJoystick()
    {
        _shootDirIndex = 1;

        if (null != _joystick)
        {
            _joystick.Reset();
        }
    }

    /// <summary>
    /// Returns the HUD to its in-play state: clears press flags, resets the joystick and popups,
    /// hides the boss banner and both result panels, then sets heart slots and filled hearts. It
    /// reads from ServerUserData when that instance exists and from LocalUserData otherwise.
    /// </summary>
    public void ResetUI(int defaultReset = 0)
    {
        _shootDirIndex = 1;

        _isPressed = false;
        _isContinuedPressed = false;

        if (null != _fpsLabel)
        {
            _fpsLabel.text = string.Empty;
        }

        // The pad is made active before VisibleUIBtn runs, because VisibleUIBtn keeps an inactive
        // pad inactive.
        if (null != _padRoot)
        {
            _padRoot.SetActive(true);
        }

        if (null != _tutorialPopup)
        {
            _tutorialPopup.Reset();
        }

        if (null != _joystick)
        {
            _joystick.Reset();
        }

        if (null != _stageBossName)
        {
            _stageBossName.SetActive(false);
        }

        if (null != _resultSuccess)
        {
            _resultSuccess.SetActive(string.Empty, -1, false);
        }

        if (null != _resultFail)
        {
            _resultFail.SetActive(string.Empty, -1, false);
        }

        if (null != _nextFlowPopup)
        {
            _nextFlowPopup.Reset();
        }

        if (ServerUserData.Instance != null)
        {
            _limitPressedTime = UtilitySetting.GetCurrMissileDelay(ServerUserData.Instance.Md,
                                                                    ServerUserData.Instance.Em) * 0.1f;
        }
        else
        {
            _limitPressedTime = UtilitySetting.GetCurrMissileDelay(LocalUserData.Instance.MissileDelay,
                                                                LocalUserData.Instance.EquipMissileIndex) * 0.1f;
        }

        // setMaxHeartCnt has to run before the ResetHeroHeartCnt calls below, since those loop
        // only over _maxHeartCnt slots.
        if (ServerUserData.Instance != null)
        {
            setMaxHeartCnt(ServerUserData.Instance.Ch);
        }
        else
        {
            setMaxHeartCnt(LocalUserData.Instance.CharacterHeartCnt);
        }

        // Mode 1 refills hearts to the user's heart count and asks the server data to update
        // items; any other value, including the default 0 used by reset and retry, leaves one
        // filled heart.
        if (defaultReset == 1)
        {
            VisibleUIBtn(true);

            // Stage indices 2 and 3 use one slot less than UtilitySetting.MAX_HEART_CNT, whatever
            // the user's heart count; in mode 1 every one of those slots is filled.
            if (UtilitySetting.CURRENT_STAGE_INDEX == 2 || UtilitySetting.CURRENT_STAGE_INDEX == 3)
            {
                ResetHeroMaxHeartCnt(UtilitySetting.MAX_HEART_CNT - 1);
                ResetHeroHeartCnt(UtilitySetting.MAX_HEART_CNT - 1);
            }
            else if (ServerUserData.Instance != null)
            {
                ResetHeroHeartCnt(ServerUserData.Instance.Ch);
            }
            else
            {
                ResetHeroHeartCnt(LocalUserData.Instance.CharacterHeartCnt);
            }
           

            if (ServerUserData.Instance != null)
            {
                ServerUserData.Instance.UpdateServerItemData();
            }
        }
        else
        {
            VisibleUIBtn(true);

            if (UtilitySetting.CURRENT_STAGE_INDEX == 2 || UtilitySetting.CURRENT_STAGE_INDEX == 3)
            {
                ResetHeroMaxHeartCnt(UtilitySetting.MAX_HEART_CNT - 1);
                ResetHeroHeartCnt(1);
            }
            else
            {
                ResetHeroHeartCnt(1);
            }
        }
    }

    /// <summary>
    /// The pad follows isVisible only while it is already active; once inactive it is set inactive
    /// again, so only code that activates _padRoot directly, as ResetUI does, brings it back. The
    /// button root always follows isVisible.
    /// </summary>
    public void VisibleUIBtn(bool isVisible)
    {
        if (null != _padRoot && _padRoot.activeSelf)
        {
            _padRoot.SetActive(isVisible);
        }
        else if (null != _padRoot)
        {
            _padRoot.SetActive(false);
        }

        if (null != _btnRoot)
        {
            _btnRoot.SetActive(isVisible);
        }
    }



    /// <summary>
    /// Hides both result panels, stores the total score, shows an interstitial ad, plays the clear
    /// or fail sound, checks achievements and end-game popups on success, then opens the matching
    /// result panel with the timer text. It reads _labelTimer.text, so that label must be assigned.
    /// </summary>
    public void SetResult(bool isSuccess)
    {
        if (null != _resultSuccess)
        {
            _resultSuccess.SetActive(string.Empty, -1, false);
        }

        if (null != _resultFail)
        {
            _resultFail.SetActive(string.Empty, -1, false);
        }

        int totalScore = calculateTotalScore(isSuccess);
        _totalScore = totalScore;

        if(null != NativeManager.Instance)
        {
            NativeManager.Instance.SHOW_INTERSTITIAL_ADS(0);
        }

        if (isSuccess)
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayEFFECT("ui_stage_clear", false, 1.0f);
            }    

            int stageIndex = -1;

            if (ServerUserData.Instance != null)
            {
                // Both branches take three off the stage index, so stage 5 gives 2 and stage 18
                // gives 15; indices at or below 3 are clamped to 0 below.
                stageIndex = UtilitySetting.CURRENT_STAGE_INDEX - 3;
            }
            else
            {
                stageIndex = UtilitySetting.CURRENT_STAGE_INDEX - 3;
            }

			if (stageIndex <= 0)
			{
				stageIndex = 0;
			}

            // Type 0 of the end-game popup opens only the first time stage index 2 is cleared,
            // because the assessment option flag is set at the same moment.
            if (stageIndex == 2)
            {
                if (!DataManager.Instance._optionSetting.GetIsAssessment())
                {
                    DataManager.Instance._optionSetting.SetAssessment(true);
                    if (null != _endGamePopup)
                    {
                        _endGamePopup.SetActive(0, true);
                    }
                }
            }
            else if (stageIndex == 15)
            {
                if (null != _endGamePopup)
                {
                    _endGamePopup.SetActive(1, true);
                }
            }

            if (GameManager.Instance != null && null != GameManager.Instance.HERO && null != NativeManager.Instance)
            {
                // Game timer in whole minutes, so a clear in under 60 seconds gives 0 and checks
                // achievement 1.
                int resultMinute = (int)GameManager.Instance._gameTimer / 60;

                if (resultMinute < 1)
                {
                    NativeManager.Instance.CheckAchievement(1);
                }

                if (UtilitySetting.IsPossibleToRise)
                {
                    var currentHeart = GameManager.Instance.HERO.GetHeartCnt();
                    var maximumHeart = GameManager.Instance.HERO.GetMAXHeartCnt();
                    // Achievement 0 is checked only when rising is allowed and the hero finished
                    // with every heart it can hold.
                    if (maximumHeart == currentHeart)
                    {
                        NativeManager.Instance.CheckAchievement(0);
                    }
                }
            }

            if (null != _resultSuccess)
            {
                _resultSuccess.SetActive(_labelTimer.text, totalScore, isSuccess);
            }
        }
        else
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayEFFECT("ui_stage_fail", false, 1.0f);
            }     

            if (null != _resultFail)
            {
                _resultFail.SetActive(_labelTimer.text, totalScore, !isSuccess);
            }
        }
    }

    /// <summary>
    /// A non-null callback replaces the stored one before the popup changes; closing the popup with
    /// isActive false then runs whichever callback is stored, even one from an earlier call.
    /// </summary>
    public void SetActiveTutorialPopup(int tutorialIndex, bool isActive, System.Action onCallbackPopupCancel = null)
    {
        if (null != onCallbackPopupCancel)
        {
            _onCallbackPopupCancel = onCallbackPopupCancel;
        }

        if (null != _tutorialPopup)
        {
            _tutorialPopup.SetActivePopup(tutorialIndex, isActive);
        }

        if (!isActive)
        {
            if (null != _onCallbackPopupCancel)
            {
                _onCallbackPopupCancel();
            }
        }
    }

    /// <summary>
    /// Fills the first heartCnt of the _maxHeartCnt slots and empties the rest; for example with 4
    /// slots and heartCnt 1, child 0 is full and children 1 to 3 are empty. Slots at or above
    /// _maxHeartCnt are left alone, so their lock icon from setMaxHeartCnt stays.
    /// </summary>
    public void ResetHeroHeartCnt(int heartCnt)
    {
        if (null == _energyRoot)
        {
            return;
        }

        for (int i = 0; i < _maxHeartCnt; i++)
        {
            UISprite sprite = _energyRoot.GetChild(i).GetComponent<UISprite>();
            if (i < heartCnt)
            {
                if (null != sprite)
                {
                    sprite.spriteName = "icon_hp_full";
                }
            }
            else
            {
                if (null != sprite)
                {
                    sprite.spriteName = "icon_hp_empty";
                }
            }
        }
    }

    public void ResetHeroMaxHeartCnt(int heartCnt)
    {
        setMaxHeartCnt(heartCnt);
    }

    public void SetSliderValue(float value)
    {
        if (null != _resultFail)
        {
            _resultFail.SetSlider(value);
        }
    }

    /// <summary>
    /// Shows the server loading indicator, plays the button sound, and starts the coroutine that
    /// changes the scene over the next frames.
    /// </summary>
    public void SetNextFLowMoveType(int nextFlowType, bool isSuccess = false)
    {
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, false);
        }
        
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f);
        }

        StartCoroutine(nextFlowMoveTypeCo(nextFlowType, isSuccess));
    }

    /// <summary>
    /// Each end-of-frame wait keeps the server stage-end update, hiding the loading indicator and
    /// the scene change in separate frames. Success goes through moveLobbyPanel, which may set a
    /// story object name; failure clears that name before loading the lobby.
    /// </summary>
    IEnumerator nextFlowMoveTypeCo(int nextFlowType, bool isSuccess)
    {
        yield return new WaitForEndOfFrame();

        if(ServerUserData.Instance != null)
        {
            ServerUserData.Instance.UpdateServerStageEndDate();
        }

        yield return new WaitForEndOfFrame();
        
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false, false);
        }

        yield return new WaitForEndOfFrame();
        
        if (isSuccess)
        {
            moveLobbyPanel();
        }
        else
        {
            UtilitySetting.openStoryObjName = string.Empty;
            if (null != SceneManager.Instance)
            {
                SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
            }
        }
    }

    public void ActiveNextFLowMovePopup(int type)
    {
        if (null != _nextFlowPopup)
        {
            _nextFlowPopup.SetActive(type, true);
        }
    }

    /// <summary>
    /// Restores the time score and its interval from the settings and zeroes the timers and total,
    /// so calculateTimeScore counts from the start again.
    /// </summary>
    public void ResetScore()
    {
        _defaultTimeScore = UtilitySetting.DefaultTimeScore;
        _defaultLimitTime = UtilitySetting.DefaultLimitTime;
        _defaultTimer = 0.0f;
        _totalScore = 0;
        _deltaTime = 0.0f;
    }

    public void OnClickPopupCancel()
    {
        // Index -1 with isActive false closes the tutorial popup and runs the stored cancel
        // callback.
        SetActiveTutorialPopup(-1, false);
    }

    /// <summary>
    /// Marks a drag and records the fingerId of the last touch found in the Began or Moved phase,
    /// setting _isTouched when one exists; _prevX takes the mouse position's x.
    /// </summary>
    public void OnDragStart()
    {
        _isDraged = true;
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                _currInputTouchIndex = Input.GetTouch(i).fingerId;
                _isTouched = true;
            }
        }
        _prevX = Input.mousePosition.x;
    }

    public void OnDraged()
    {
        _isDraged = true;
    }

    /// <summary>
    /// Ends the drag and puts the joystick knob back at the center. If the shoot button is still
    /// held the drag end fires a shot; otherwise the move input is released.
    /// </summary>
    public void OnDragEnd()
    {
        _isDraged = false;
        _prevX = 0.0f;
        if (!_isPressed)
        {
            if (null != InputManager.Instance)
            {
                InputManager.Instance.OnReleaseINPUT();
            }
        }
        else
        {
            if (null != InputManager.Instance)
            {
                InputManager.Instance.OnClickShoot();
            }
        }

        if (null != _btnJoystick)
        {
            _btnJoystick.transform.localPosition = Vector3.zero;
        }
    }

    public void OnPressed()
    {
        _isPressed = true;
    }

    /// <summary>
    /// Clears the shoot press and reads _joystick.isPressed, so _joystick must be assigned. With
    /// the joystick released all input is released; with it held, a move-attack left or right drops
    /// back to the plain move in the same direction, and a dash moving left or right returns to the
    /// MOVE state.
    /// </summary>
    public void OnReleased()
    {
        _isPressed = false;
        if (!_joystick.isPressed)
        {
            if (null != InputManager.Instance)
            {
                InputManager.Instance.OnReleaseINPUT();
            }
        }
        else
        {
			if (GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.MOVEATTACK)
			{
	            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_ATTACK_L)
	            {
	                GameManager.Instance.HERO.ResetShoot();
	                GameManager.Instance.HERO.ChangeMoveState(E_HERO_MOVE_STATE.MOVE_L);
	            }
	            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_ATTACK_R)
	            {
	                GameManager.Instance.HERO.ResetShoot();
	                GameManager.Instance.HERO.ChangeMoveState(E_HERO_MOVE_STATE.MOVE_R);
	            }
			}
            else if (GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.DASH)
            {
                if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_L || GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_R)
                {
                    GameManager.Instance.HERO.ChangeState(E_HERO_STATE.MOVE);
                }
            }
        }
    }

    public void OnClicked()
    {
        if (null != InputManager.Instance)
        {
            InputManager.Instance.OnClickJump();
        }
    }

    /// <summary>
    /// The left and right pad buttons set or clear _isTouched and send the matching move or release
    /// to InputManager.
    /// </summary>
    public void OnPressRight()
    {
        _isTouched = true;
        if (null != InputManager.Instance)
        {
            InputManager.Instance.OnMoveRIGHT();
        }
    }

    public void OnReleaseRight()
    {
        _isTouched = false;
        if (null != InputManager.Instance)
        {
            InputManager.Instance.OnReleaseINPUT();
        }
    }

    public void OnPressLeft()
    {
        _isTouched = true;
        if (null != InputManager.Instance)
        {
            InputManager.Instance.OnMoveLEFT();
        }
    }

    public void OnReleaseLeft()
    {
        _isTouched = false;
        if (null != InputManager.Instance)
        {
            InputManager.Instance.OnReleaseINPUT();
        }
    }
    
    /// <summary>
    /// Resets the score, takes the story object name for the current stage from the stage table
    /// (key cast to byte) and stores it unless it contains the text "null", then loads the lobby.
    /// </summary>
    public void OnClickClearGame()
    {
        ResetScore();

        string openStoryObjName = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].OpenStoryObjName_c;
        if (!string.IsNullOrEmpty(openStoryObjName) || openStoryObjName != null)
        {
            if (!openStoryObjName.Contains("null"))
            {
                UtilitySetting.openStoryObjName = openStoryObjName;
            }
        }

       

        if (null != SceneManager.Instance)
        {
            SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
    }



    public void OnClickGameEnd()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f);
        }
        SetActivePausePopup(true);
    }

    /// <summary>
    /// ResetUI(0) leaves the hero with one filled heart before the game state is set to RESET.
    /// </summary>
    public void OnClickRetrayStage()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f);
        }

        ResetUI(0);

        if (GameManager.Instance != null)
        {
            GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.RESET);
        }
    }

    /// <summary>
    /// Does nothing when the popup is already in the requested state, so repeated pause presses do
    /// not rerun SetActive.
    /// </summary>
    public void SetActivePausePopup(bool isActive)
    {
        if (null != _pausePopup)
        {
            if (isActive == _pausePopup.gameObject.activeSelf)
            {
                return;
            }
            _pausePopup.SetActive(isActive);
        }
    }

    public bool IsActivePausePopup()
    {
        if(null != _pausePopup)
        {
            return _pausePopup.gameObject.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// Works only while a GameManager exists and the state is PLAY; a move direction of exactly 1.0
    /// dashes with argument 1, any other direction with 0.
    /// </summary>
    public void OnPressedDash()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1.0f);
        }

        if (GameManager.Instance == null)
        {
            return;
        }

        if (null != GameManager.Instance && GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY)
        {
            return;
        }

        if (GameManager.Instance.HERO.GetCurrentMoveDir() == 1.0f)
        {
            GameManager.Instance.HERO.Dash(1);
        }
        else
        {
            GameManager.Instance.HERO.Dash(0);
        }
    }

    /// <summary>
    /// Replays the boss banner animation by rewinding and playing forward every UITweener found
    /// under each child of the banner object.
    /// </summary>
    void resetTween()
    {
        if (null == _stageBossName)
        {
            return;
        }

        for (int i = 0; i < _stageBossName.transform.childCount; i++)
        {
            UITweener[] tweens = _stageBossName.transform.GetChild(i).GetComponentsInChildren<UITweener>();
            if (null != tweens)
            {
                for (int j = 0; j < tweens.Length; j++)
                {
                    tweens[j].ResetToBeginning();
                    tweens[j].PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// attackSequence runs every frame the shoot button is held, whatever the game state; the time
    /// score and timer label change only in PLAY.
    /// </summary>
    void Update()
    {
        if (_isPressed)
        {
            attackSequence();
        }

        if (GameManager.Instance != null && GameManager.Instance.GetCurrentGameState() == UtilitySetting.E_GAME_STATE.PLAY)
        {
            calculateTimeScore();

            if (null != _labelTimer)
            {
                // Whole seconds of the game timer as hours, minutes and seconds; for example 3725
                // seconds gives 01:02:05.
                _labelTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                    (((int)GameManager.Instance._gameTimer) / 3600),
                    (((int)GameManager.Instance._gameTimer) / 60 % 60),
                    (((int)GameManager.Instance._gameTimer) % 60)
                    );
            }

            if (null != _fpsLabel)
            {
                _fpsLabel.text = SceneManager.Instance._fps;
            }
        }
    }

    /// <summary>
    /// Picks the attack that matches the hero's state and move direction. In the air, a jump-idle
    /// gives a jump attack and each move direction its move attack; on the move, each direction
    /// gives its move attack; in IDLE a plain shot is fired. Other states send nothing.
    /// </summary>
    void attackSequence()
    {
        // HERO IS IN THE AIR
		if (GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.JUMP || 
			GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.DOUBLEJUMP)
        {
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.JUMP_IDLE)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnJumpAttack();
                }
            }
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_L)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackLEFT();
                }
            }
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_R)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackRIGHT();
                }
            }

			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_LU)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackLEFTUP();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_LD)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackLEFTDOWN();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_RU)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackRIGHTUP();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_RD)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackRIGHTDOWN();
				}
			}
        }
        // HERO IS NOW MOVING
        else if (GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.MOVE)
        {
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_L)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackLEFT();
                }
            }
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_R)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackRIGHT();
                }
            }

            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_L)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackLEFT();
                }
            }
            if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_R)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnMoveAttackRIGHT();
                }
            }

			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_LU)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackLEFTUP();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_LD)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackLEFTDOWN();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_RU)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackRIGHTUP();
				}
			}
			if (GameManager.Instance.HERO.GetCurrentMoveSTATE() == E_HERO_MOVE_STATE.MOVE_RD)
			{
				if (null != InputManager.Instance)
				{
					InputManager.Instance.OnMoveAttackRIGHTDOWN();
				}
			}
        }
        // HERO IS NOW IDLE
        else
        {
            if (GameManager.Instance.HERO.GetCurrentSTATE() == E_HERO_STATE.IDLE)
            {
                if (null != InputManager.Instance)
                {
                    InputManager.Instance.OnClickShoot();
                }
            }
        }
    }

    /// <summary>
    /// reset runs before the load-complete callback, so the panel is fully prepared and active when
    /// the loader continues.
    /// </summary>
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! GAME UI PANEL initialize !!!!! ");
    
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

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The completion callback is stored first, because the elimination sequence ends by calling it
    /// through onDestoryComplete.
    /// </summary>
    public override void DeActiveScenePanelSequenceAction(System.Action onDeActivateScenePanelObjComplete)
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
            // UIManager removes the game scene objects and then calls onDestoryComplete.
            UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.GAME, onDestoryComplete);
        }
        
        yield return new WaitForEndOfFrame();
    }

    public override void OnLoad(System.Action onLoadComplete)
    {
        // Stored before initialize, because initialize invokes this callback when reset finishes.
        _onLoadCompleteCallback = onLoadComplete;

        initialize();
    }

    /// <summary>
    /// Moves the joystick knob from the stored touch's delta, scaled by 100, only when the
    /// horizontal part beats _offset. For example a delta x of 2 gives 200 &gt; 150, and at 0.02 s
    /// per frame the knob moves 4 units, clamped at ±_limitX, sending OnMoveRIGHT. Vertical
    /// movement uses the same clamp and updates _shootAngle.
    /// </summary>
    void onMoveTOUCH()
    {
       if (_isTouched)
        {
            // A touch that ended puts the knob back at the center, but the delta below is still
            // read in the same call.
            if (Input.GetTouch(_currInputTouchIndex).phase == TouchPhase.Ended)
            {
                _btnJoystick.transform.localPosition = Vector3.zero;
                _isTouched = false;
                _moveOffset = Vector2.zero;
            }
            float deltaX = Input.GetTouch(_currInputTouchIndex).deltaPosition.x * 100.0f;
            float deltaY = Input.GetTouch(_currInputTouchIndex).deltaPosition.y * 100.0f;

            Vector3 btnPos = _btnJoystick.transform.localPosition;

            if (Mathf.Abs(deltaX) > _offset)
            {
                _moveOffset = new Vector2(deltaX, deltaY);
                if (_moveOffset.x < 0.0f)
                {
                    btnPos.x += Time.deltaTime * _moveOffset.x;

                    if (btnPos.x <= -_limitX)
                    {
                        btnPos.x = -_limitX;
                    }

                    _btnJoystick.transform.localPosition = btnPos;
                    if (null != InputManager.Instance)
                    {
                        InputManager.Instance.OnMoveLEFT();
                    }
                }
                if (_moveOffset.x > 0.0f)
                {
                    btnPos.x += Time.deltaTime * _moveOffset.x;

                    if (btnPos.x >= _limitX)
                    {
                        btnPos.x = _limitX;
                    }

                    _btnJoystick.transform.localPosition = btnPos;
                    if (null != InputManager.Instance)
                    {
                        InputManager.Instance.OnMoveRIGHT();
                    }
                }
        
                if (_moveOffset.y < 0.0f)
                {
                    btnPos.y += Time.deltaTime * _moveOffset.y;

                    if (btnPos.y <= -_limitX)
                    {
                        btnPos.y = -_limitX;
                    }

                    _btnJoystick.transform.localPosition = btnPos;
                    _shootAngle = new Vector3(-btnPos.x, -btnPos.y, 0).normalized;
                }
                if (_moveOffset.y > 0.0f)
                {
                    btnPos.y += Time.deltaTime * _moveOffset.y;

                    if (btnPos.y >= _limitX)
                    {
                        btnPos.y = _limitX;
                    }

                    _btnJoystick.transform.localPosition = btnPos;
                    _shootAngle = new Vector3(-btnPos.x, -btnPos.y, 0).normalized;
                }
            }
        }
    }

    /// <summary>
    /// Stores the current stage's story object name for the lobby, or an empty string when it
    /// contains the text "null", then loads the lobby.
    /// </summary>
    void moveLobbyPanel()
    {
        string openStoryObjName = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].OpenStoryObjName_c;
        UtilitySetting.openStoryObjName = openStoryObjName.Contains("null") ? string.Empty : openStoryObjName;
        if (null != SceneManager.Instance)
        {
            SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.LOBBY);
        }
    }

    /// <summary>
    /// Sets the slot count and marks the first maxHearCnt children of _energyRoot full and every
    /// other child locked; for example 3 with 5 children gives 3 full and 2 locked. Every child
    /// needs a UISprite, as no null check is made here.
    /// </summary>
    void setMaxHeartCnt(int maxHearCnt)
    {
        if (null == _energyRoot)
        {
            return;
        }

        _maxHeartCnt = maxHearCnt;

        for (int i = 0; i < _energyRoot.childCount; i++)
        {
            if (i < _maxHeartCnt)
            {
                _energyRoot.GetChild(i).gameObject.GetComponent<UISprite>().spriteName = "icon_hp_full";
            }
            else
            {
                _energyRoot.GetChild(i).gameObject.GetComponent<UISprite>().spriteName = "icon_hp_lock";
            }
        }
    }

    /// <summary>
    /// Advances a timer by scaled frame time and takes one off the time score each time it reaches
    /// _defaultLimitTime; for example with a 10 second limit and a score of 5, after 30 seconds the
    /// score is 2, and it stops at 1.
    /// </summary>
    void calculateTimeScore()
    {
        _defaultTimer += Time.deltaTime * UtilitySetting.TimeScale;
        if (_defaultTimer >= _defaultLimitTime)
        {
            _defaultTimer = 0.0f;
            _defaultTimeScore--;
        }

        if (_defaultTimeScore <= 1)
        {
            _defaultTimeScore = 1;
        }
    }

    /// <summary>
    /// Success adds the boss score times the time score, the monster score times the clear count
    /// times the time score, and the heart score; for example time score 3, boss 1000, monster 100
    /// and 5 clears give 3000 + 1500 plus the heart score. Failure leaves out the boss term.
    /// </summary>
    int calculateTotalScore(bool isSuccess)
    {
        int totalScore = 0;

        if (isSuccess)
        {
            totalScore =
                UtilitySetting.BossClearScore * _defaultTimeScore
                + UtilitySetting.MonsterClearScore * (UtilitySetting.MonsterClearCnt * _defaultTimeScore)
                +UtilitySetting.calculateHeartScore(_defaultTimeScore)
                ;
        }
        else
        {
            totalScore =
                0 * _defaultTimeScore
                + UtilitySetting.MonsterClearScore * (UtilitySetting.MonsterClearCnt * _defaultTimeScore)
                + UtilitySetting.calculateHeartScore(_defaultTimeScore);
        }

        return totalScore;
    }

    /// <summary>
    /// Controller type 0 puts the pad at the right (x 427) and the three action buttons at the
    /// left; any other type mirrors those x positions.
    /// </summary>
    void resetBtnPos()
    {
        if (DataManager.Instance._optionSetting.GetControllerType() == 0)
        {
            if (null != _padRoot)
            {
                _padRoot.transform.localPosition = new Vector3(427, -245, 0);
            }

            if (null != _btnRoot)
            {
                _btnRoot.transform.GetChild(0).transform.localPosition = new Vector3(-149, -245, 0);
                _btnRoot.transform.GetChild(1).transform.localPosition = new Vector3(-334, -245, 0);
                _btnRoot.transform.GetChild(2).transform.localPosition = new Vector3(-514, -245, 0);
            }
        }
        else
        {
            if (null != _padRoot)
            {
                _padRoot.transform.localPosition = new Vector3(-427, -245, 0);
            }

            if (null != _btnRoot)
            {
                _btnRoot.transform.GetChild(0).transform.localPosition = new Vector3(149, -245, 0);
                _btnRoot.transform.GetChild(1).transform.localPosition = new Vector3(334, -245, 0);
                _btnRoot.transform.GetChild(2).transform.localPosition = new Vector3(514, -245, 0);
            }
        }
    }

    /// <summary>
    /// Sets touch constants and clears input flags, locks every heart slot, prepares each popup,
    /// then runs ResetUI, ResetScore and resetBtnPos before showing or hiding btn_X from the
    /// tutorial flag and activating the panel.
    /// </summary>
    void reset()
    {
        _offset = 150.0f;
        _limitX = 85.0f;
        _prevX = 0.0f;
        _currInputTouchIndex = -1;
        _moveOffset = Vector2.zero;

        _shootAngle = Vector3.zero;

        _isDraged = false;
        _isPressed = false;
        _isContinuedPressed = false;
        _isTouched = false;

        _shootDirIndex = 1;     

        // All heart slots start locked; ResetUI then sets the real slot count from the user data.
        setMaxHeartCnt(0);

        if (null != _tutorialPopup)
        {
            _tutorialPopup.Initialize();
        }

        if (null != _nextFlowPopup)
        {
            _nextFlowPopup.Initialize();
        }

        if (null != _resultSuccess)
        {
            _resultSuccess.Initialize();
        }

        if (null != _resultFail)
        {
            _resultFail.Initialize();
        }

        if (null != _pausePopup)
        {
            _pausePopup.Initialize();
        }

        if (null != _endGamePopup)
        {
            _endGamePopup.Initialize();
        }

        ResetUI();
        ResetScore();

        resetBtnPos();

        if (ServerUserData.Instance != null)
        {
            _limitPressedTime = UtilitySetting.GetCurrMissileDelay(ServerUserData.Instance.Md,
                                                                    ServerUserData.Instance.Em) * 0.1f;
        }
        else
        {
            _limitPressedTime = UtilitySetting.GetCurrMissileDelay(LocalUserData.Instance.MissileDelay,
                                                                LocalUserData.Instance.EquipMissileIndex) * 0.1f;
        }

        _pressedTimer = 0.0f;

        if (null != _btnRoot)
        {
            if (ServerUserData.Instance != null)
            {
                // btn_X is hidden while the tutorial flag is set and shown otherwise; the server
                // user data is read when it exists, and the option setting otherwise.
                if (ServerUserData.Instance.IsTutorialShow)
                {
                    _btnRoot.transform.FindChild("btn_X").gameObject.SetActive(false);
                }
                else
                {
                    _btnRoot.transform.FindChild("btn_X").gameObject.SetActive(true);
                }
            }

            else if (DataManager.Instance._optionSetting.GetIsTutorialShow() == true)
            {
                _btnRoot.transform.FindChild("btn_X").gameObject.SetActive(false);
            }
            else
            {
                _btnRoot.transform.FindChild("btn_X").gameObject.SetActive(true);
            }
        }                         

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs once UIManager has finished removing the game objects, and passes completion on to the
    /// callback stored by DeActiveScenePanelSequenceAction.
    /// </summary>
    void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! GAME UI PANEL destory !!!!! ");

        if (null != _onDeActivateScenePanelObjComplete)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
}
