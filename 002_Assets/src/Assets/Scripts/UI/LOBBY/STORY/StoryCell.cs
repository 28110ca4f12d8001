/*
 * Binds one story list cell to its data and passes clicks to the enclosing scroll view. SetData
 * stores the index and type, then reads the episode or organ state from the option settings. It
 * shows either the lock object or the unlock label, whose text is built from the one-based index.
 * OnClickVisibleStory finds the StoryScrollView through the drag-scroll component's scroll view
 * and passes it the stored index and type, so SetData must run first.
 */
using System;
using UnityEngine;

public class StoryCell : MonoBehaviour
{
    public UILabel _unLocklabel;

    public GameObject _lockObj;

    public int StageIndex { get; private set; }

    public Action<int, int> _onClickStoryOpen;

    public int _type;

    public void SetData(int index, StoryCellData data)
    {
        StageIndex = index;
        _type = data.StoryType;

        // If the data manager or its option settings are missing, the index and type are still
        // stored, but the lock and label keep their previous state.
        if(null != DataManager.Instance && DataManager.Instance._optionSetting != null)
        {
            if(_type == (int)StoryType.EPISODE)
            {
                int episodeState = DataManager.Instance._optionSetting.GetEpsideState(StageIndex);
                // The label shows a one-based number, so index 2 gives "Ep.3".
                setEpisodeState(StageIndex, episodeState, string.Format("Ep.{0}", StageIndex + 1));
            }
            else
            {
                int organState = DataManager.Instance._optionSetting.GetOrganState(StageIndex);
                setOrganState(StageIndex, organState, string.Format("OrganEp.{0}", StageIndex + 1));
            }                
        }        
    }

    public void OnClickVisibleStory()
    {
        UIDragScrollView scrollView = GetComponent<UIDragScrollView>();

        if(null != scrollView)
        {
            StoryScrollView storyScrollView = scrollView.scrollView.GetComponent<StoryScrollView>();

            if(null != storyScrollView)
            {
                storyScrollView.OnClickStoryCell(StageIndex, _type);
            }                       
        }      
    }

    #region Private Functions

    private void setEpisodeState(int currStageIndex, int state, string message)
    {
        if(state == (int)StoryState.LOCK)
        {
            setLockStage(true);
            setUnLockLabel(false, message);
        }
        else
        {
            setLockStage(false);
            setUnLockLabel(true, message);
        }
    }

    private void setOrganState(int currStageIndex, int state, string message)
    {
        if (state == (int)StoryState.LOCK)
        {
            setLockStage(true);
            setUnLockLabel(false, message);
        }
        else
        {
            setLockStage(false);
            setUnLockLabel(true, message);
        }
    }

    private void setUnLockLabel(bool isActive, string message)
    {
        if (null != _unLocklabel)
        {
            // A hidden label keeps its old text, and only an active label gets the new message.
            if(isActive)
            {
                _unLocklabel.text = message;
            }
            
            _unLocklabel.gameObject.SetActive(isActive);
        }
    }

    private void setLockStage(bool isLock)
    {
        if(null != _lockObj)
        {
            _lockObj.gameObject.SetActive(isLock);
        }
    }

    #endregion
}
