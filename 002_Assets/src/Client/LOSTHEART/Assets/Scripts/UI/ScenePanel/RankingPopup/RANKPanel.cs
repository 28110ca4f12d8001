/*
 * Shows boss-stage rankings one dungeon at a time inside the lobby scene. _currStageIndex holds
 * the dungeon shown: reset picks its starting value at load, and the arrow buttons step it within
 * 0 to MAX_STAGE_INDEX - 1. Each change goes through getRankDatas, which clears stored ranking
 * data, requests the stage from NetworkManager, updates the label and resets the scroll view. The
 * panel loads hidden, is opened from the lobby's rank button and returns to the lobby through
 * OnClickExit.
 */
using UnityEngine;
using System;
using System.Collections;

public class RANKPanel : ScenePanelObject
{
    public UILabel _dungeonLabel;
    public RankingCell _myRankingCell;
    [HideInInspector]
    public RankingScrollView _rankingScrollView;

    /// <summary>
    /// Zero-based dungeon index shared by the arrows, the label and the request; 0 shows
    /// Dungeon-01.
    /// </summary>
    private int _currStageIndex = 0;
    /// <summary>
    /// TWEEN 이벤트 호출
    /// </summary>
    public void OnCallbackEndOfTween()
    {

    }

    public void OnClickRight()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }


        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, true);
        }

        // Clamped at MAX_STAGE_INDEX - 1, so a right click on the last dungeon keeps the index and
        // requests the same stage again.
        int currIndex = _currStageIndex + 1;
        if(currIndex >= UtilitySetting.MAX_STAGE_INDEX - 1)
        {
            currIndex = UtilitySetting.MAX_STAGE_INDEX - 1;
        }
        _currStageIndex = currIndex;

        requestBossStageRank(_currStageIndex);
    }

    public void OnClickLeft()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }


        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, true);
        }

        // Floored at 0, so a left click on the first dungeon refetches stage 0.
        int currIndex = _currStageIndex - 1;
        if (currIndex < 0)
        {
            currIndex = 0;
        }
        _currStageIndex = currIndex;

        requestBossStageRank(_currStageIndex);
    }

    /// <summary>
    /// Returns through LOBBYPanel.SetActive so the lobby's main-view, promotion and tutorial checks
    /// run. This panel hides even if the lobby lookup fails.
    /// </summary>
    public void OnClickExit()
    {
        GameObject lobbyObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "LOBBY");

        if (null != lobbyObj)
        {
            lobbyObj.GetComponent<LOBBYPanel>().SetActive(true);
        }

        setActive(false);

    }

    public bool IsActivePanel()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Rewinds and replays the child tweens on both show and hide, before the visibility changes.
    /// </summary>
    public void SetActive(bool isActive)
    {
        resetTween();

        setActive(isActive);
    }

    /// <summary>
    /// reset, which fetches the starting rankings and hides the panel, finishes before the load
    /// callback; OnLoad must supply a non-null callback.
    /// </summary>
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! RANK PANEL initialize !!!!! ");

        reset();

        _onLoadCompleteCallback();
    }

    public override void ActiveScenePanelSequenceAction()
    {
    }

    protected override IEnumerator scenePanelInitiateSequence()
    {
        yield return new WaitForEndOfFrame();

        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT START !!!!! ");

        yield return new WaitForEndOfFrame();
    }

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

    /// <summary>
    /// Walks each direct child and every UITweener beneath it, rewinding and replaying forward.
    /// Tweens on the panel's own object are not touched, and GetComponentsInChildren without its
    /// include-inactive flag skips inactive objects.
    /// </summary>
    private void resetTween()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            UITweener[] tweens = transform.GetChild(i).GetComponentsInChildren<UITweener>();

            if (null != tweens)
            {
                for (int j = 0;j < tweens.Length; j++)
                {
                    tweens[j].ResetToBeginning();
                    tweens[j].PlayForward();
                }
            }
        }
    }

    private void setActive(bool isActive)
    {
        if (gameObject.activeSelf == isActive)
        {
            return;
        }

        gameObject.SetActive(isActive);
    }

    private void requestBossStageRank(int currStage)
    {
        getRankDatas(currStage);
    }

    /// <summary>
    /// Stored data is cleared and a request sent only when both NetworkManager and ServerUserData
    /// exist. Without them the label and scroll view still switch to currStage over whatever data
    /// is held. The loading overlay is turned on and off within this call.
    /// </summary>
    private void getRankDatas(int currStage)
    {
        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(true, false);
        }

        if (null != NetworkManager.Instance && null != ServerUserData.Instance)
        {
            DataManager.Instance.ClrearRankingData();
            NetworkManager.Instance.GetRankingData(currStage);
        }

        if (null != UIManager.Instance)
        {
            UIManager.Instance.SetActiveServerLoading(false, true);
        }

        setCurrDungeonLabel(currStage);
        resetRankPanel(currStage);
    }

    private void setCurrDungeonLabel(int currStage)
    {
        string dungeonStr = string.Empty;
        // Indexes 0 to 14 map to Dungeon-01 through Dungeon-15; any other index leaves the label
        // empty.
        switch(currStage)
        {
            case 0:
                dungeonStr = "Dungeon-01";
                break;
            case 1:
                dungeonStr = "Dungeon-02";
                break;
            case 2:
                dungeonStr = "Dungeon-03";
                break;
            case 3:
                dungeonStr = "Dungeon-04";
                break;
            case 4:
                dungeonStr = "Dungeon-05";
                break;
            case 5:
                dungeonStr = "Dungeon-06";
                break;
            case 6:
                dungeonStr = "Dungeon-07";
                break;
            case 7:
                dungeonStr = "Dungeon-08";
                break;
            case 8:
                dungeonStr = "Dungeon-09";
                break;
            case 9:
                dungeonStr = "Dungeon-10";
                break;
            case 10:
                dungeonStr = "Dungeon-11";
                break;
            case 11:
                dungeonStr = "Dungeon-12";
                break;
            case 12:
                dungeonStr = "Dungeon-13";
                break;
            case 13:
                dungeonStr = "Dungeon-14";
                break;
            case 14:
                dungeonStr = "Dungeon-15";
                break;
            default:
                break;
        }

        if (null != _dungeonLabel)
        {
            _dungeonLabel.text = dungeonStr;
        }
    }

    private void resetRankPanel(int currRankIndex)
    {
        if (null != _rankingScrollView)
        {
            _rankingScrollView.ResetRankingData(currRankIndex);
        }
    }

    /// <summary>
    /// With server data the start index is Bs - 4 - MAX_STAGE_INDEX, floored at 0. Without it, the
    /// index is GetCurrBossStageRankingIndex() - 1, with no floor. Rankings are fetched during
    /// load, then the panel stays hidden until opened.
    /// </summary>
    private void reset()
    {
        if (null != ServerUserData.Instance)
        {
            _currStageIndex = ServerUserData.Instance.Bs - 4 - UtilitySetting.MAX_STAGE_INDEX;
            if (_currStageIndex <= 0)
            {
                _currStageIndex = 0;
            }
        }
        else
        {
            _currStageIndex = UtilitySetting.GetCurrBossStageRankingIndex() - 1;
        }
        
        if (null != _rankingScrollView)
        {
            _rankingScrollView.Initialize();
        }
        getRankDatas(_currStageIndex);
       
        gameObject.SetActive(false);
    }

    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! RANK PANEL destory !!!!! ");

        if (_onDeActivateScenePanelObjComplete != null)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
}
