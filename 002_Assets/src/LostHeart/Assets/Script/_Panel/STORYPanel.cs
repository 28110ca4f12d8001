using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

/// <summary>
/// ===================================================
/// STORY PANEL
/// Comment : STORY 페이지에서 작동할 스크립트 
/// ===================================================
/// </summary>
public class STORYPanel : ScenePanelObject
{
    /// <summary>
    /// ===================================================
    /// STORY SCROLL VIEWS 
    /// ===================================================
    /// </summary>
    public StoryScrollView _scrollView;

    /// <summary>
    /// ===================================================
    /// 현재 스토리의 인디케이터 메인 메뉴 설명서에 있는 페이징과 같은 역할을 해줌.
    /// </summary>
    public GameObject _currStoryCellIndicator;

    /// <summary>
    /// STORY TYPE에 따른 OBJECT 배열  ( EPISODE, ORGAN )
    /// </summary>
    public GameObject[] _storyObj;

    /// <summary>
    /// 스파인 애니메이션 컴포넌트
    /// </summary>
    public SkeletonAnimation _epOneSpine;
    public SkeletonAnimation _epTwoSpine;

    /// <summary>
    /// ===================================================
    /// 현재 선택된 스토리의 슬롯 INDEX 
    /// </summary>
    private int _currActiveStoryIndex = 0;

    /// <summary>
    /// ===================================================
    /// 현재 선택된 STORY 페이지의 TAB 인덱스 
    /// EPISODE / ORGAN
    /// </summary>
    private int _currSelectStoryType = (int)STORY_TYPE.EPISODE;

    /// <summary>
    /// ===================================================
    /// 강제로 스토리 보이도록 처리.
    /// </summary>
    public bool _isForceVisibleStory { get; private set; }

    /// <summary>
    /// ===================================================
    /// STORY UI가 재생이 완료되면 호출되는 핸들러
    /// </summary>
    public void OnCallbackEndofStory()
    {
        StartCoroutine(endofStoryCo(1.5f));
    }

    /// <summary>
    /// ===================================================
    /// FORCE STORY 호출 모드가 아닌경우 UI BTN을 통해 STORY 종료
    /// </summary>
    public void OnClickDeActiveStory()
    {
        if (_isForceVisibleStory == true)
            return;

        StartCoroutine(endofStoryCo(0f));
    }

    /// <summary>
    /// ===================================================
    /// STORY PANEL의 UI터치시 호출되는 로직 
    /// STORY MODE의 EPISODE BTN 터치
    /// ===================================================
    /// </summary>
    public void OnClickEpisodeStory()
    {
        _currSelectStoryType = (int)STORY_TYPE.EPISODE;
        // Scroll View Index에 따른 N, C 색상 지정해줌..
        if (null != _scrollView)
        {
            _scrollView.ChangeStoryScroll(_currSelectStoryType);
        }
    }

    /// <summary>
    /// ===================================================
    /// STORY PANEL의 UI터치시 호출되는 로직 
    /// STORY MODE의 ORGAN BTN 터치
    /// ===================================================
    /// </summary>
    public void OnclickOrganStory()
    {
        _currSelectStoryType = (int)STORY_TYPE.ORGAN;

        // Scroll View Index에 따른 N, C 색상 지정해줌..
        if (null != _scrollView)
        {
            _scrollView.ChangeStoryScroll(_currSelectStoryType);
        }
    }

    /// <summary>
    /// ===================================================
    /// STORY PANEL의 UI터치시 호출되는 로직 
    /// STORY MODE에서 메인 메뉴로 돌아올때 작동함.
    /// ===================================================
    /// </summary>
    public void OnClickExit()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY,
            "LOBBY");

        if (null != lobbyObj)
        {
            lobbyObj.GetComponent<LOBBYPanel>().SetActive(true);
        }

        // 화면상 비활성화.
        setActive(false);
    }

    /// <summary>
    /// ===================================================
    /// STORY INDEX 이동 화살표 로직 좌측으로
    /// </summary>
    public void OnClickLeft()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        if (null == _scrollView)
            return;

        // 스토리 페이지 인덱스 연산 체크.
        int currStoryIndex = _scrollView._currStorySelectIndex - 1;

        // 조건절에 걸리지 않음 보이기.
        if (currStoryIndex <= (int)STORY_ARRAY_INDEX.EPISODE_MIN_INDEX)
        {
            currStoryIndex = (int)STORY_ARRAY_INDEX.EPISODE_MIN_INDEX;
        }

        // SCROLL MOVING.
        if (null != _scrollView)
        {
            _scrollView.MoveScrool(currStoryIndex);
        }
    }

    /// <summary>
    /// ===================================================
    /// STORY INDEX 이동 화살표 로직 우측으로
    /// </summary>
    public void OnClickRight()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        // 스토리 페이지 인덱스 연산 체크.
        int currStoryIndex = _scrollView._currStorySelectIndex + 1;

        if (_currSelectStoryType == (int)STORY_TYPE.EPISODE)
        {
            // 조건절에 걸리지 않음 보이기.
            if (currStoryIndex >= (UtilitySetting.MAX_EPISODE_LENGTH - 1))
            {
                currStoryIndex = UtilitySetting.MAX_EPISODE_LENGTH - 1;
            }
        }
        else
        {
            // 조건절에 걸리지 않음 보이기.
            if (currStoryIndex >= (UtilitySetting.MAX_ORGAN_LENGTH - 1))
            {
                currStoryIndex = UtilitySetting.MAX_ORGAN_LENGTH - 1;
            }
        }

        // SCROLL MOVING.
        if (null != _scrollView)
        {
            _scrollView.MoveScrool(currStoryIndex);
        }
    }

    /// <summary>
    /// ===================================================
    /// 게임에서 타이틀 호출하면 한번만 재생되도록함.
    /// </summary>
    public void SetForceStoryOpen(string storyName)
    {
        if (null == _storyObj)
            return;

        // 스크롤 뷰 처리.
        if (null != _scrollView)
        {
            _scrollView.gameObject.SetActive(false);
        }

        // 지정받은 스토리명에 따른 스토리 인덱스 초기화
        for (int i = 0; i < _storyObj.Length; ++i)
        {
            // 지정받은 스토리와 매칭되는 인덱스값을 검색.
            if (_storyObj[i].gameObject.name.Equals(storyName))
            {
                _currActiveStoryIndex = i;
                break;
            }
        }

        // 현재 선택된 스토리가 보이도록 처리 //소장품일경우 바로 불러올 수 있도록 했음.
        _storyObj[_currActiveStoryIndex].SetActive(true);

        // 소장품 선택으로 보고만 있는 케이스인지 체크.
        if (storyName.Contains("organ"))
        {
            DataManager.Instance._optionSetting.SetOrganState(_currActiveStoryIndex - _scrollView.GetEpisodeStoryMaxCnt(), (int)STORY_STATE.OPEN);
        }
        else
        {
            DataManager.Instance._optionSetting.SetEpsideState(_currActiveStoryIndex, (int)STORY_STATE.OPEN);
        }

        // 강제로 왓나 안왓냐 체크.
        _isForceVisibleStory = true;

        // 시작시 트윈 호출.
        setStartTweener();

        // 턒이기SETaCTIVE.
        setActive(true);
    }

    /// <summary>
    /// ===================================================
    /// 스크롤 뷰를 초기화한 뒤 지정받은 값으로 활성 및 비활성화 처리.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (null != _scrollView)
        {
            _scrollView.ResetScrollView();
        }

        // 최종 화면에 보이기.
        setActive(isActive);
    }

    /// <summary>
    /// ===================================================
    /// 스토리 아이템을 선택하면 해당 스토리를 보이도록함.
    /// </summary>
    public void OnClickReadStory()
    {

    }

    /// <summary>
    /// ===================================================
    /// 현재 스토리 화면이 활생화 되어있는지 여부를 로직으로 받아옴.
    /// </summary>
    public bool IsActivePanel()
    {
        return this.gameObject.activeSelf;
    }

    /// <summary>
    /// ===================================================
    /// STORY UI의 초기화를 담당.
    /// </summary>
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! STORY PANEL initialize !!!!! ");

        // 초기화.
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
    /// STORY가 재생이 완료되면 호출됨. 
    /// 잠시 대기 후 OFF처리 및 SCROLL VIEW 활성화 처리.
    /// </summary>
    private IEnumerator endofStoryCo(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // 기존의 스토리 오브젝트 비활성화.
        if (null != _storyObj[_currActiveStoryIndex])
        {
            _storyObj[_currActiveStoryIndex].SetActive(false);
        }

        // 스토리의 스크롤 뷰 활성화.
        if (null != _scrollView)
        {
            _scrollView.gameObject.SetActive(true);
        }

        // 스토리 ON 사운드,
        if (null != SoundManager.Instance)
        {
            // 스토리 종료 후 타이틀 Bgm
            SoundManager.Instance.PlayBGM("LostHeart_Title", 1f);
        }

        // 홈버튼 처리에 따른 체크!.
        if (string.IsNullOrEmpty(UtilitySetting.openStoryObjName) == false)
        {
            if (ServerUserData.Instance != null)
            {
                if (ServerUserData.Instance.IsTutorialShow == true)
                {
                    OnClickExit();
                }
                else
                {
                    UtilitySetting.openStoryObjName = string.Empty;
                    GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY,
                        "LOBBY");

                    if (null != lobbyObj)
                    {
                        lobbyObj.GetComponent<LOBBYPanel>().SetForceActiveDungeonSelect();
                    }
                }
            }
            else
            {
                if (DataManager.Instance._optionSetting.GetIsTutorialShow() == true)
                {
                    OnClickExit();
                }
                else
                {
                    UtilitySetting.openStoryObjName = string.Empty;
                    GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY,
                        "LOBBY");

                    if (null != lobbyObj)
                    {
                        lobbyObj.GetComponent<LOBBYPanel>().SetForceActiveDungeonSelect();
                    }
                }

            }
            // 화면상 비활성화.
            setActive(false);
        }
        else
        {
            // 타이틀 Cell INDICATOR 활성화 (위치는 SCROLL에 이동함.)
            if (null != _currStoryCellIndicator)
            {
                _currStoryCellIndicator.SetActive(true);
            }

            // 스토리의 스크롤 뷰 활성화.
            setActive(true);
        }

        yield break;
    }

    /// <summary>
    /// ===================================================
    /// 지정받은 값을 통해 활성 및 비활성화 유무 결정.
    /// </summary>
    private void setActive(bool isActive)
    {
        // 지정값과 스토리ActiveState 동일한 값이면 리턴.
        if (this.gameObject.activeSelf == isActive)
            return;

        // 기본값과 다를 경우 지정값 만큼 활성화 처리.
        this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// ===================================================
    /// 화면을 초기화 시켜줌.
    /// </summary>
    private void reset()
    {
        if (null != _scrollView)
        {
            // 스크롤 뷰 스토리 선택한 스크롤 인덱스 및 스토리 select index 0번째 초기화.
            _scrollView.Initialize(onCallbackSelectStoryCell);
        }

        // 타이틀 Cell INDICATOR 활성화 (위치는 SCROLL에 이동함.)
        if (null != _currStoryCellIndicator)
        {
            _currStoryCellIndicator.SetActive(true);
        }

        // 턒이기SETaCTIVE.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ===================================================
    /// 스토리 페이지 내부의 스토리를 터치 했을때. 해당 스토리 연출창이 나타나게끔 처리.
    /// </summary>
    private void onCallbackSelectStoryCell(int currStoryIndex, int currStoryType)
    {
        if (null == _storyObj)
            return;

        // TOUCH EFFECT SOUND.
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal", false, 1f);
        }

        var isStoryOpen = false;

        // 지정받은 스토리가 개방되어 있는지 체크.
        if ((null != DataManager.Instance) && (DataManager.Instance._optionSetting != null))
        {
            // EPSIDE 타입을 선택했으면
            if (currStoryType == (int)STORY_TYPE.EPISODE)
            {
                var episodeState = DataManager.Instance._optionSetting.GetEpsideState(currStoryIndex);

                if (episodeState != (int)STORY_STATE.OPEN)
                {
                    isStoryOpen = false;
                }
                else
                {
                    isStoryOpen = true;
                }
            }
            // ORGAN 타입을 선택했으면
            else
            {
                var organState = DataManager.Instance._optionSetting.GetOrganState(currStoryIndex);

                if (organState != (int)STORY_STATE.OPEN)
                {
                    isStoryOpen = false;
                }
                else
                {
                    isStoryOpen = true;
                }
            }
        }

        if (isStoryOpen == true)
        {
            if (currStoryType == (int)STORY_TYPE.EPISODE)
            {
                _currActiveStoryIndex = currStoryIndex + currStoryType;
            }
            else
            {
                _currActiveStoryIndex = _scrollView.GetEpisodeStoryMaxCnt() + currStoryIndex;
            }

            // 백그라운드 처리.
            if (null != _scrollView)
            {
                _scrollView.gameObject.SetActive(false);
            }

            // 스토리 오브젝트가 보이도록 처리.
            _storyObj[_currActiveStoryIndex].SetActive(true);

            // 강제로 왓나 안왓냐 체크.
            _isForceVisibleStory = false;

            // 시작시 트윈 호출.
            setStartTweener();
        }
        else
        {
            string titleMessage = I2.Loc.LocalizationManager.GetTermTranslation("sys");
            string message = I2.Loc.LocalizationManager.GetTermTranslation("storyunLock");

            UIManager.Instance.SetActiveGlobalPopup(true,
                UtilitySetting.E_POPUP_BTNTYPE.ONE,
                titleMessage,
                message,
                (int)SETTING_BTN_TYPE.BTN_OK,
                onCallbackClosePopup);
        }
    }

    /// <summary>
    /// ===================================================
    /// 스토리 잠금 안내 팝업을 닫아주는 함수
    /// </summary>
    private void onCallbackClosePopup()
    {
        UIManager.Instance.SetActiveGlobalPopup(false,
                UtilitySetting.E_POPUP_BTNTYPE.ONE,
                string.Empty,
                string.Empty,
                (int)SETTING_BTN_TYPE.BTN_OK,
                onCallbackClosePopup);
    }

    /// <summary>
    /// ===================================================
    /// 스토리 보상 UI의 경우 연출효과 시작 컨트롤.
    /// </summary>
    private void setStartTweener()
    {
        // 셀 인디케이터 비활성화.
        if (null != _currStoryCellIndicator)
        {
            _currStoryCellIndicator.SetActive(false);
        }

        if (null == _storyObj || null == _storyObj[_currActiveStoryIndex])
            return;

        // 인트로 스토리 효과 추가.
        if (_currActiveStoryIndex == 0)
        {
            if (null != _epOneSpine)
            {
                SkeletonAnimManager.Instance.PlaySpineAnimation(_epOneSpine, "cut_1", false, UtilitySetting.TimeScale, null);
            }
        }
        else if (_currActiveStoryIndex == 1)
        {
            if (null != _epTwoSpine)
            {
                SkeletonAnimManager.Instance.PlaySpineAnimation(_epTwoSpine, "cut_2", false, UtilitySetting.TimeScale, null);
            }
        }

        // 소장품 스토리면.
        if (_storyObj[_currActiveStoryIndex].gameObject.name.Contains("organ"))
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayBGM("Bgm_Cutscene_2", 1f);
            }
        }
        // 에피소드 스토리면.
        else
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayBGM("Bgm_Cutscene_3", 1f);
            }
        }

        // 스토리 읽기 횟수 추가.
        setTrackingStoryCnt();

        for (int i = 0; i < _storyObj[_currActiveStoryIndex].transform.childCount; ++i)
        {
            // 연출 효과 Tweener들이 담긴 컴포넌트.
            var tweenerResets = _storyObj[_currActiveStoryIndex].transform.GetChild(i).GetComponentsInChildren<UITweener>();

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
    /// 스토리 트래킹.
    /// </summary>
    private void setTrackingStoryCnt()
    {
        string trackingName = _storyObj[_currActiveStoryIndex].name;

        NativeManager.Instance.SetCustomTrackingActivity(trackingName);
    }

    /// <summary>
    /// ===================================================
    /// 스토리 페이지가 닫힐 호출되는 Call back 함수.
    /// </summary>
    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! STORY PANEL destory !!!!! ");

        if (null != _onDeActivateScenePanelObjComplete)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
    #endregion
}
