/*
 * Runs the stage-select screen: the stage scroll view reports a selection through a callback, and
 * the start button checks that stage against the stage table and the play rules before recording
 * it globally, sending tracking events and changing to the game scene. Three tab buttons switch
 * between the body-parts panel, the ranking list and the stat panel, and each switch recolors the
 * buttons. Showing the screen resets child tweens, refreshes stats, may show a popup after a stage
 * clear, and then toggles the game object. Most progress reads take the server-data path when
 * ServerUserData.Instance exists and fall back to LocalUserData otherwise. Initialize must run
 * first so the scroll view has its callback; a selection of -1 means nothing is chosen.
 */
using UnityEngine;
using System;

public class DungeonSelect : MonoBehaviour 
{
	public StageScrollView              _stageScrollView;       //일반 스테이지 스크롤
    public Spine.Unity.SkeletonAnimation _skeleton;
    public UILabel                      _currOrganCntLabel;     //현재 몇장기 깻는지
    public UILabel                      _currTodayNumLabel;
    public UILabel                      _currBtnStateLabel;     //현재 활성화 버튼 표시
    public GameObject                   _bodyPartsObj;          //장기 부분
    public CharacterStatInfo            _stateObj;              //장기 상태
    public GameObject                   _stageInfo;             //스테이지 정보
    public UIButton[]                   _buttons;
    public RankingScrollView            _rankingScrollView;

    /// <summary>
    /// Selected stage index, or -1 while nothing is selected. OnCallbackStageSelect sets it, and
    /// Initialize and Reset clear it. OnClickStarGame may overwrite it with a boss-mode index
    /// before it starts play.
    /// </summary>
    private int                         _currSelectStageIndex; 
    //초기화
    public void Initialize()
    {
        // Starting with -1 makes the start button show the select-stage popup until the scroll
        // view reports a cell.
        _currSelectStageIndex = -1;

        //일반스테이지 초기화
        if( null != _stageScrollView )
        {
            // Registering the callback is what feeds scroll-view selections into
            // _currSelectStageIndex.
            _stageScrollView.Initialize(OnCallbackStageSelect);
        }

        OnClickBodyPartsBtn();
        if( null != _stateObj )
        {
            _stateObj.Initialize();
        }
        // The lowercase setActive only toggles the game object, without the tween reset, stat
        // refresh or popup logic of SetActive.
        setActive(false);   //Dungeon Off
    }

    #region 버튼 클릭
    /// <summary>
    /// 내장기 버튼 클릭
    /// </summary>
    public void OnClickBodyPartsBtn()
    {
        activeButtonState(0);
    }

    /// <summary>
    /// 랭크 버튼 클릭
    /// </summary>
    public void OnClickRankBtn()
    {
        activeButtonState(1);
    }

    /// <summary>
    /// 장비 버튼 클릭
    /// </summary>
    public void OnClickEquipBtn()
    {
        activeButtonState(2);
    }

    /// <summary>
    /// 게임 시작 버튼 클릭
    /// </summary>
    public void OnClickStarGame()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_botton_play", false, 1f);
        }

        // -1 means no cell has been reported. A one-button popup opens and nothing else runs.
        if( _currSelectStageIndex == -1 )
        {
            UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), " YOU MUST SELECT STAGE "
                                                    , 0, onCallbackClosePopup, null, null, null);
            return;
        }

        //스테이지가 있는지 확인
        if( !LowData._stageLowData.DataInfoDic.ContainsKey(( byte )_currSelectStageIndex) )
        {
            // The lookup key is the index cast to byte. Returning here avoids the dictionary
            // indexers in startGAMEPlay, which would throw on a missing key.
            UnityEngine.Debug.LogError(" !!!!! NOT FIND STAGE INDEX !!!!! " + _currSelectStageIndex);
            return;
        }

        // Stays -1 when the scroll view or its center cell is missing, which leads to the trykey
        // popup unless test mode is on.
        int isPossibleToPlayStage = -1;
        //스테이지의 상태 확인
        if( null != _stageScrollView && null != _stageScrollView._centerCell )
        {
            //보스모드 라면
            if( _stageScrollView._centerCell.IsBossModeOpen )
            {
                //3개를 클리어했을때 보스게임 activate
                if( LowData._stageLowData.DataInfoDic[(byte)_stageScrollView._centerCell.StageIndex].Tyoe_b == 1 ) // 이벤트 보스
                {
                    // A Tyoe_b of 1 keeps the center cell's own index; any other type adds
                    // MAX_STAGE_INDEX. For example, if MAX_STAGE_INDEX were 10, center cell 5
                    // becomes stage 15. Both use the center cell, not the previous selection.
                    _currSelectStageIndex = _stageScrollView._centerCell.StageIndex;
                    
                }
                else
                {
                    _currSelectStageIndex = _stageScrollView._centerCell.StageIndex + UtilitySetting.MAX_STAGE_INDEX;
                }

                // The first argument is true only when the index is above MAX_STAGE_INDEX, as the
                // offset boss indices are.
                isPossibleToPlayStage = UtilitySetting.IsPossibletoPlayStage(( _currSelectStageIndex > UtilitySetting.MAX_STAGE_INDEX ), _currSelectStageIndex);
            }
            else
            {
                //MAX_STAGE_INDEX는 보스 전 3개임.
                isPossibleToPlayStage = UtilitySetting.IsPossibletoPlayStage(( ( _currSelectStageIndex - 3 ) > UtilitySetting.MAX_STAGE_INDEX ), _currSelectStageIndex);
            }
        }

        //클리어된 스테이지라면
        if( 1 == isPossibleToPlayStage )
        {
            // A result of 1 starts play. Test mode starts play whatever the result is.
            startGAMEPlay();
        }
        else if( UtilitySetting._isTestMode )
        {
            startGAMEPlay();
        }
        else
        {
            // 0 shows the notReady text; any other result, including the untouched -1, shows
            // trykey.
            if( 0 == isPossibleToPlayStage )
            {
                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("notReady")
                                                        , 0, onCallbackClosePopup, null, null, null);
            }
            else
            {
                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), I2.Loc.LocalizationManager.GetTermTranslation("trykey")
                                                        , 0, onCallbackClosePopup, null, null, null);
            }
        }                              
    }
    #endregion

    /// <summary>
    /// 스테이지 상태 업데이트
    /// </summary>
    public void UpdateStageState()
    {
        if( null != _stageScrollView )
        {
            // Only forwards the refresh to the scroll view; nothing happens if it is unassigned.
            _stageScrollView.UpdateStageState();
        }
    }

    //시작
    private void startGAMEPlay()
    {
        // Written to the static setting first, because the tracking branch below reads the table
        // entry through this value.
        UtilitySetting.CURRENT_STAGE_INDEX = _currSelectStageIndex;

        // Type 2 sends boss tracking, and type 0 sends scenario tracking with the index shifted
        // down by 3. Any other type, such as 1, sends nothing.
        if( (LowData._stageLowData.DataInfoDic[( byte )UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 2) ) // 기획 보스 보스 || 이벤트 보스
        {
            setTryBossTrackingData( UtilitySetting.CURRENT_STAGE_INDEX );
        }
        //일반
        else if( LowData._stageLowData.DataInfoDic[( byte )UtilitySetting.CURRENT_STAGE_INDEX].Tyoe_b == 0 )
        {
            // For example, stage index 4 reports scenario_try_1, which also triggers the new-user
            // event.
            setTryScenarioTrackingData( UtilitySetting.CURRENT_STAGE_INDEX - 3 );
        }

        if( ServerUserData.Instance != null )
        {
            // The server character update happens only with server data, and always before the
            // scene change.
            ServerUserData.Instance.UpdateServerCharDate();
        }

        if( null != SceneManager.Instance )
        {
            // The scene change comes last, so every step above has already run.
            SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.GAME);
        }
    }

    private void setTryBossTrackingData( int currStageIndex )
    {
        if( null == NativeManager.Instance )
        {
            return;
        }

        // Worked example: with MAX_STAGE_INDEX 10, index 14 gives tryCnt 1, and the key becomes
        // hell_try_1.
        int tryCnt = currStageIndex - 3 - UtilitySetting.MAX_STAGE_INDEX;
        string currBossEventKey = string.Format("hell_try_{0}" , tryCnt);

        // Only the first try counter is also reported as a new-user activity; every call reports
        // the custom activity.
        if( tryCnt == 1 )
        {
            NativeManager.Instance.SetNewUserTrackingActivity(currBossEventKey);
        }

        NativeManager.Instance.SetCustomTrackingActivity(currBossEventKey);
    }

    private void setTryScenarioTrackingData(int currStageIndex)
    {
        if( null == NativeManager.Instance )
        {
            return;
        }

        string currScenarioEventKey = string.Format("scenario_try_{0}" , currStageIndex);

        // Same rule as the boss path: count 1 adds the new-user event, and the custom event always
        // fires.
        if( currStageIndex == 1 )
        {
            NativeManager.Instance.SetNewUserTrackingActivity(currScenarioEventKey);
        }

        NativeManager.Instance.SetCustomTrackingActivity(currScenarioEventKey);
    }

    #region 스테이지 정보 창
    /// <summary>
    /// 스테이지 정보 보여주기
    /// </summary>
    public void OnClickStageInfo()
    {
        if( null != _stageInfo )
        {
            // Flips the current visibility; stageInfoActive re-runs the translation on both show
            // and hide.
            stageInfoActive(!_stageInfo.activeSelf);        //활성화 상태 반전
        }
    }

    #region 스테이지 스크롤뷰 관련 기능
    /// <summary>
    /// &lt;&lt; 기능
    /// </summary>
    public void OnClickLeft()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null == _stageScrollView )
        {
            return;
        }

        //현재 스테이지 index
        int willBeShownIndex = _stageScrollView._currSelectStageIndex - 1;

        //범위를 초과했다면 최소index로 대체
        if( willBeShownIndex <= 0 )
        {
            // 1 is the lowest reachable index. From 1, stepping left gives 0, which is clamped
            // back to 1.
            willBeShownIndex = 1;
        }

        if( null != _stageScrollView )
        {
            _stageScrollView.MoveScrol(willBeShownIndex);
        }
    }

    /// <summary>
    /// &gt;&gt; 기능
    /// </summary>
    public void OnClickRight()
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if( null == _stageScrollView )
        {
            return;
        }

        //현재 스테이지 index
        int willBeShownIndex = _stageScrollView._currSelectStageIndex + 1;

        // Outside test mode the cap is MAX_STAGE_INDEX + 3 (13 if the constant were 10). In test
        // mode the cap is the stage table count minus 1, so more stages can be reached.
        if(UtilitySetting._isTestMode == false)
        {
            //범위를 초과했다면 최대index로 대체
            if(willBeShownIndex >= UtilitySetting.MAX_STAGE_INDEX + 3)
            {
                willBeShownIndex = UtilitySetting.MAX_STAGE_INDEX + 3;
            }
        }
        else
        {
            if(willBeShownIndex >= LowData._stageLowData.DataInfoDic.Count - 1)
            {
                willBeShownIndex = LowData._stageLowData.DataInfoDic.Count - 1;
            }
        }

        if( null != _stageScrollView )
        {
            _stageScrollView.MoveScrol(willBeShownIndex);
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// 스테이지 정보 창 띄우기
    /// </summary>
    /// <param name="isActive"></param>
    private void stageInfoActive( bool isActive )
    {
        if( null != _stageInfo )
        {
            // Calls GetComponent on every toggle, and the panel must carry a DungeonInfoHelper.
            // The translation is refreshed before the panel becomes visible.
            _stageInfo.GetComponent<DungeonInfoHelper>().Translation();
            _stageInfo.SetActive(isActive);
        }
    }

    /// <summary>
    /// 외부에서 dungeon 상황을 컨트롤 할 적히 사용 (활성&amp;비활성)
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive( bool isActive )
    {
        // The order is tween replay, stat refresh, the data-source branch, the post-clear popup,
        // and activation last.
        resetTween();

        //순서 중요!!! 차례 지켜야함
        if( null != _stateObj )
        {
            _stateObj.UpdateStatData();
        }

        if(ServerUserData.Instance != null)
        {
            // SetActive_SERVER repeats the tween reset and stat refresh itself, then handles the
            // popup and activation, so the local path below is skipped.
            SetActive_SERVER(isActive);
            return;
        }

        //전투후 terminal에서 넘어온 거라면
        if(isActive && UtilitySetting.GameEndNextFlowIndex != -1 && UtilitySetting.IS_STAGE_CLEAR)
        {
            //튜토리얼 중이라면
            int clearIndex =  LocalUserData.Instance.LastClearScenarioStageIndex - 3;
            // The popup needs the last cleared scenario index above 3; for example, 4 gives
            // clearIndex 1 and shows it.
            if(clearIndex > 0)
            {

                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), string.Empty
                                                        , 1, onCallbackClosePopup, null, null, null);
            }

            // Clearing the flag keeps the popup to one showing per clear. GameEndNextFlowIndex is
            // left unchanged.
            UtilitySetting.IS_STAGE_CLEAR = false;   
        }

        //순서 중요!!! 차례 지켜야함
        setActive(isActive);
    }

    /// <summary>
    /// Mirror of the local path in SetActive, but it reads the last cleared index from
    /// ServerUserData.Instance.Ls.
    /// </summary>
    private void SetActive_SERVER(bool isActive)
    {
        resetTween();

        //순서 중요!!! 차례 지켜야함
        if( null != _stateObj )
        {
            _stateObj.UpdateStatData();
        }

        //전투후 terminal에서 넘어온 거라면
        if(isActive && UtilitySetting.GameEndNextFlowIndex != -1 && UtilitySetting.IS_STAGE_CLEAR)
        {
            //튜토리얼 중이라면
            int clearIndex = ServerUserData.Instance.Ls - 3;
            if(clearIndex > 0)
            {
                UIManager.Instance.SetActiveGlobalPopup(true, UtilitySetting.E_POPUP_BTNTYPE.ONE, I2.Loc.LocalizationManager.GetTermTranslation("sys"), string.Empty
                                                        , 1, onCallbackClosePopup, null, null, null);
            }

            UtilitySetting.IS_STAGE_CLEAR = false;   
        }

        //순서 중요!!! 차례 지켜야함
        setActive(isActive);
    }

    public void Reset()
    {
        // Reset clears the selection, the scroll cells, the stats and the spine, but leaves
        // visibility and the active tab alone.
        _currSelectStageIndex = -1;

        //일반스테이지 초기화
        if( null != _stageScrollView )
        {
            _stageScrollView.ResetSelectCellObj();
        }

        //장기 상태 초기화
        if( null != _stateObj )
        {
            _stateObj.UpdateStatData();
        }

        //스파인 초기화
        resetSpine();
    }

    private void onCallbackClosePopup()
    {
        // Closes the global popup, passing placeholder text and itself as the callback.
        UIManager.Instance.SetActiveGlobalPopup(false, UtilitySetting.E_POPUP_BTNTYPE.ONE, " "
                                                , " ", 0, onCallbackClosePopup, null, null, null);
    }

    /// <summary>
    /// 장기 세팅부분 활성화
    /// </summary>
    /// <param name="isActive"></param>
    private void activeBodyPartsObj( bool isActive )
    {
        if( isActive )
        {
            // The label is written only when activating, so deactivating leaves whatever text the
            // chosen tab set.
            setCurrStateLabel("INFO");
        }

        if( null != _bodyPartsObj )
        {
            _bodyPartsObj.SetActive(isActive);
        }
    }

    /// <summary>
    /// 랭크 리스트 활성화
    /// </summary>
    /// <param name="isActive"></param>
    private void activeRankObj( bool isActive )
    {
        // The rank tab only sets the label; activeButtonState shows the ranking list through the
        // list's parent object.
        if( isActive )
        {
            setCurrStateLabel("RANK");
        }
    }

    /// <summary>
    /// 장비 리스트 활성화
    /// </summary>
    /// <param name="isActive"></param>
    private void activeStateObj( bool isActive )
    {
        if( isActive )
        {
            setCurrStateLabel("STAT");
        }

        if( null != _stateObj )
        {
            _stateObj.SetActive(isActive);
        }
    }

    //tween
    private void resetTween()
    {
        // Covers each direct child and the UITweeners beneath it; GetComponentsInChildren without
        // an argument skips inactive objects.
        for( int i = 0; i < transform.childCount; ++i )
        {
            UITweener[] targets = transform.GetChild(i).GetComponentsInChildren<UITweener>();
            if( targets != null )
            {
                for( int j = 0; j < targets.Length; ++j )
                {
                    // Resetting before PlayForward makes each tween replay from its start every
                    // time the screen is shown.
                    targets[j].ResetToBeginning();
                    targets[j].PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// 스테이지 선택 시 보여줄 화면
    /// </summary>
    /// <param name="currSelectStageIndex"></param>
    private void OnCallbackStageSelect( int currSelectStageIndex )
    {
        // The index is written back to the scroll view, whose own _currSelectStageIndex is what
        // OnClickLeft and OnClickRight step from.
        _currSelectStageIndex = currSelectStageIndex;

        if( null != _stageScrollView )
        {
            _stageScrollView._currSelectStageIndex = _currSelectStageIndex;
        }
    }

    /// <summary>
    /// 스파인 초기화
    /// </summary>
    private void resetSpine()
    {
        // Without a skeleton nothing happens, including the organ count label update at the end.
        if( null == _skeleton )
        {
            return;
        }

        if(ServerUserData.Instance != null)
        {
            resetSpine_SERVER();
            return;
        }

        int currCompleteStageIndex = 0;
        // Builds a local year_month_day key without zero padding and compares it as a string with
        // the option setting's last play date.
        string currDateDay = string.Format("{0}_{1}_{2}" , DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        //마지막으로 클리어한 스테이지
        currCompleteStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex - 3;

        //최솟값 제한
        if( currCompleteStageIndex <= 0 )
        {
            // Clamped to the range 0 to MAX_STAGE_INDEX; for example, a last clear of 2 gives -1,
            // which becomes 0.
            currCompleteStageIndex = 0;
        }

        //최대값 제한
        if( currCompleteStageIndex >= UtilitySetting.MAX_STAGE_INDEX )
        {
            currCompleteStageIndex = UtilitySetting.MAX_STAGE_INDEX;
        }

        // The same clamped value drives both the spine choice and the count label.
        int baseOrganIndex = currCompleteStageIndex;
        //아직 장기퀴즈 클리어한게 없을 때
        if( baseOrganIndex < UtilitySetting.MAX_STAGE_INDEX )
        {
            //오늘 장기를 이미 클리어 했을 때 클리어한 장기를 보여준다.
            if( currDateDay.Equals(DataManager.Instance._optionSetting.GetLastPlayDate()) )
            {
                // Already played today, so it shows the spine for the current cleared count.
                playOrganSpine(UtilitySetting.GetCurrActiveSpineName(baseOrganIndex), true);
            }
            //아직 장기를 클리어하지 않았으면 다음 장기를 보여준다.
            else
            {
                // If the last clear is past today's goal plus 3, the next organ spine (base + 1)
                // plays. Otherwise it plays the dungeon-select spine for goal - 1.
                int uTodayClearIndex = UtilitySetting.GetTodayClearGoalStageIndex();

                if(uTodayClearIndex + 3 < LocalUserData.Instance.LastClearScenarioStageIndex)
                {
                    playOrganSpine(UtilitySetting.GetCurrActiveSpineName(baseOrganIndex + 1),  true);
                }
                else
                {
                    playOrganSpine(UtilitySetting.GetCurrActiveSpineDungeonSelect( uTodayClearIndex - 1), true);
                }
            }
        }
        else
        {
            //클리어 할 장기가 없을 때는 꽉찬 장기를 보여준다.
            playOrganSpine(UtilitySetting.GetCurrActiveSpineName(UtilitySetting.MAX_STAGE_INDEX), true);
        }

        //장기 수치 초기화
        resetOrganCnt(baseOrganIndex);
    }
    private void resetSpine_SERVER()
    {
        int currCompleteStageIndex = 0;

        //마지막으로 클리어한 스테이지
        currCompleteStageIndex = ServerUserData.Instance.Ls - 3;

        //최솟값 제한
        if( currCompleteStageIndex <= 0 )
        {
            currCompleteStageIndex = 0;
        }

        //최대값 제한
        if( currCompleteStageIndex >= UtilitySetting.MAX_STAGE_INDEX )
        {
            currCompleteStageIndex = UtilitySetting.MAX_STAGE_INDEX;
        }

        int baseOrganIndex = currCompleteStageIndex;
        //아직 장기퀴즈 클리어한게 없을 때
        if( baseOrganIndex < UtilitySetting.MAX_STAGE_INDEX )
        {
            //오늘 장기를 이미 클리어 했을 때 클리어한 장기를 보여준다.
            if(ServerUserData.Instance.ServerNOWDateDateTime.Date == ServerUserData.Instance.LSD.Date)
            {            
                playOrganSpine(UtilitySetting.GetCurrActiveSpineName(baseOrganIndex), true);
            }
            //아직 장기를 클리어하지 않았으면 다음 장기를 보여준다.
            else
            {
                int uTodayClearIndex = UtilitySetting.GetTodayClearGoalStageIndex();
                // Same threshold as the local path, with Ls in place of
                // LastClearScenarioStageIndex.
                if(uTodayClearIndex + 3 < ServerUserData.Instance.Ls)
                {
                    playOrganSpine(UtilitySetting.GetCurrActiveSpineName(baseOrganIndex + 1),  true);
                }
                else
                {
                    playOrganSpine(UtilitySetting.GetCurrActiveSpineDungeonSelect(uTodayClearIndex - 1), true);
                }
            }
        }
        else
        {
            //클리어 할 장기가 없을 때는 꽉찬 장기를 보여준다.
            playOrganSpine(UtilitySetting.GetCurrActiveSpineName(UtilitySetting.MAX_STAGE_INDEX), true);
        }

        //장기 수치 초기화
        resetOrganCnt(baseOrganIndex);
    }

    /// <summary>
    /// 장기수치 업데이트
    /// </summary>
    private void resetOrganCnt( int currClearStageIndex )
    {
        if( null != _currOrganCntLabel )
        {
            // Shows "cleared/MAX_ORGAN_CNT", for example "3/…" after three clears. The numerator
            // is capped by MAX_STAGE_INDEX, not by MAX_ORGAN_CNT.
            _currOrganCntLabel.text = string.Format("{0}/{1}" , currClearStageIndex, UtilitySetting.MAX_ORGAN_CNT);
        }
    }

    /// <summary>
    /// 남은 Today 랭커 숫자 업데이트
    /// </summary>
    private void resetTodayNum()
    {
        // Displays the today goal index as it is, with no offset.
        int cnt = UtilitySetting.GetTodayClearGoalStageIndex(); 

        if( null != _currTodayNumLabel )
        {
            _currTodayNumLabel.text = cnt.ToString();  
        }
    }

    private void setCurrStateLabel(string currState)
    {
        if( null != _currBtnStateLabel )
        {
            _currBtnStateLabel.text = currState; 
        }
    }

    /*
     * 기존에는 3개에 대한 U+I를 클릭할때마다 자료 갱신하고 재검사하게 되므로
     * 불필요한 행위를 반복하고 있기 때문에 3개에 대해서 모두 활성화 하고 SetActive를 통해서 안보이도록 한다.
     * */
    #region 버튼이벤트 처리
    /// <summary>
    /// 버튼 이벤트 처리
    /// </summary>
    /// <param name="activeBtnState">눌린 버튼 0=Body, 1=Rank, 2=Equip</param>
    private void activeButtonState(int activeBtnState)
    {
        if( null != SoundManager.Instance )
        {
            SoundManager.Instance.PlayEFFECT("ui_button_stone", false, 1f);
        }

        // Each case sets all three panels, so exactly one is visible. Only case 0 refreshes the
        // today label and the spine. Any value outside 0 to 2 only plays the sound and recolors.
        switch( activeBtnState )
        {
            case 0:
            {
                resetTodayNum();
                resetSpine();
                activeStateObj(false);
                activeBodyPartsObj(true);
                if(_rankingScrollView != null)
                {
                    _rankingScrollView.gameObject.transform.parent.gameObject.SetActive(false);
                }
            }
            break;

            case 1:
            {
                activeStateObj(false);
                activeBodyPartsObj(false);
                if(_rankingScrollView != null)
                {
                    _rankingScrollView.gameObject.transform.parent.gameObject.SetActive(true);
                }
            }
            break;

            case 2:
            {
                activeStateObj(true);
                activeBodyPartsObj(false);
                if(_rankingScrollView != null)
                {
                    _rankingScrollView.gameObject.transform.parent.gameObject.SetActive(false);
                }
            }
            break;

        }
        // Button i is highlighted when i equals the tab number, so _buttons must be ordered body,
        // rank, equip.
        setButtonState(activeBtnState);
    }

    /// <summary>
    /// 버튼 상태 변경
    /// </summary>
    /// <param name="currActiveBtnIndex"></param>
    private void setButtonState(int currActiveBtnIndex)
    {
        UILabel btnText = null;

        for( int i = 0; i < _buttons.Length; ++i )
        {
            if( null == _buttons[i] )
            {
                continue;
            }

            // Expects each button's label at child index 1; GetChild throws if a button has fewer
            // than two children.
            btnText = _buttons[i].transform.GetChild(1).GetComponent<UILabel>();

            if( currActiveBtnIndex == i )
            {
                if( _buttons != null )
                {
                    _buttons[i].GetComponent<UIButton>().defaultColor = Color.white;
                }

                if( null != btnText )
                {
                    btnText.color = Color.white;
                }
            }
            else
            {
                if( _buttons != null )
                {
                    // Inactive buttons get a grey default color with black text; the active button
                    // gets white for both.
                    _buttons[i].GetComponent<UIButton>().defaultColor = new Color(0.5390625f, 0.5390625f, 0.5390625f, 1f);
                }

                if(null != btnText)
                {
                    btnText.color = Color.black;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 스파인 세팅
    /// </summary>
    /// <param name="currSpineName"></param>
    private void playOrganSpine(string currSpineName, bool isLoop)
    {
        if( null != SkeletonAnimManager.Instance )
        {
            // Plays the named animation on _skeleton through the manager; nothing plays if the
            // manager is absent.
            SkeletonAnimManager.Instance.PlaySpineAnimation(_skeleton, currSpineName, isLoop, 1f, null);
        }
    }

    /// <summary>
    /// 최상위 부모 비활성화
    /// </summary>
    /// <param name="isActive"></param>
    private void setActive( bool isActive )
    {
        // A plain toggle of this object, used wherever the SetActive side effects are not wanted.
        gameObject.SetActive(isActive);
    }
}
