/*
 * Fills the lobby story list with StoryBtn prefab cells: MAX_EPISODE_LENGTH cells in episode mode
 * or MAX_ORGAN_LENGTH in organ mode, chosen by _isActiveEpisode. Both the cell's
 * UICenterOnClick.onCentered and the grid's UICenterOnChild.onCenter feed OnCenterCallback, which
 * keeps _currStorySelectIndex in step with the centered cell. Clicking a cell scrolls to it and,
 * 0.5 seconds later, passes the index and type to the callback given to Initialize. Resetting
 * always returns to episode mode at index 0. Cells are spaced 230 units apart.
 */
using BackEnd;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryScrollView : MonoBehaviour
{
    public UIReuseGrid _reUseGrid;
    public UIGrid _grid;

    private bool _isActiveEpisode;

    private Action<int, int> _onCallbackStorySelect;

    public int _currStorySelectIndex { get; private set; }

    /// <summary>
    /// Read once from UtilitySetting when the component is created; the shown code never changes
    /// them.
    /// </summary>
    private int _episodeStoryMaxCnt = UtilitySetting.MAX_EPISODE_LENGTH;
    private int _organStoryMaxCnt = UtilitySetting.MAX_ORGAN_LENGTH;


    public void Initialize(Action<int, int> onCallbackStorySelect)
    {       
        if (null != onCallbackStorySelect)
        {
            _onCallbackStorySelect = onCallbackStorySelect;
        }

        // reset builds cells without clearing the old ones first; ResetScrollView clears before
        // calling it.
        reset();
    }

    public void OnClickStoryCell(int selectStoryIndex, int selectStoryType)
    {
        MoveScrool(selectStoryIndex);
        // The scroll happens immediately, and the callback fires later from the coroutine.
        StartCoroutine(startStoryEvents(selectStoryIndex, selectStoryType));
    }

    public void MoveScrool(int index)
    {
        _currStorySelectIndex = index;
        // The clip offset and the position move together in opposite directions. For example,
        // index 2 gives a clipOffset of 460 and x −460.
        GetComponent<UIPanel>().clipOffset = new Vector2(_currStorySelectIndex * 230f, 0);
        transform.localPosition = new Vector3(-(_currStorySelectIndex * 230f), transform.localPosition.y, transform.localPosition.z);

        if (null != _grid)
        {
            _grid.Reposition();
        }
    }

    public void ChangeStoryScroll(int type)
    {     
        StartCoroutine(changeStoryScroll(type));
    }

    public int GetEpisodeStoryMaxCnt()
    {
        return _episodeStoryMaxCnt;
    }

    public int GetOrganStoryMaxCnt()
    {
        return _organStoryMaxCnt;
    }

    public void ResetScrollView()
    {       
        clearStoryCellData();
        reset();
    }

    #region Private Functions

    private IEnumerator changeStoryScroll(int type)
    {
        // The old cells are destroyed, and the new ones are built only after the end-of-frame
        // wait.
        clearStoryCellData();


        yield return new WaitForEndOfFrame();

        // Only StoryType.EPISODE selects episode mode; any other value builds the organ list.
        if (type == (int)StoryType.EPISODE)
        {
            reSetEpisodeView();
        }
        else
        {
            reSetOrganView();
        }
    }

    public void OnCenterCallback(GameObject centeredObject)
    {
        StoryCell centeredCell = centeredObject.GetComponent<StoryCell>();
        // Objects without a StoryCell leave the current selection unchanged.
        if(null != centeredCell)
        {
            _currStorySelectIndex = centeredCell.StageIndex;                      
        }            
    }

    #endregion

    #region Private Functions

    private IEnumerator startStoryEvents(int selectStoryIndex, int selectStoryType)
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 holds the callback back.
        yield return new WaitForSeconds(0.5f);
        _onCallbackStorySelect.Invoke(selectStoryIndex, selectStoryType);      
    }

    private void reSetEpisodeView()
    {
        _isActiveEpisode = true;
        initialize();
    }

    private void reSetOrganView()
    {
        _isActiveEpisode = false;
        initialize();
    }

    private void initialize()
    {
        if (null == _grid)
        {
            return;
        }

        if (_isActiveEpisode)
        {
            setEpisodeData();            
        }
        else
        {
            setOrganData();
        }             
        
        // After the cells are built, the panel returns to the start of the list.
        transform.localPosition = Vector3.zero;
        GetComponent<UIPanel>().clipOffset = Vector2.zero;
        _grid.Reposition();
    }

    private void setEpisodeData()
    {
        for (int i = 0; i < _episodeStoryMaxCnt; ++i)
        {
            GameObject item = Instantiate(Resources.Load("UI/Prefabs/LOBBY/StoryBtn") as GameObject);

            item.transform.SetParent(_grid.transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;

            StoryCellData data = new StoryCellData();
            data.StoryType = (int)StoryType.EPISODE;           

            item.GetComponent<StoryCell>().SetData(i, data);
            // Each new cell gets its own subscription; the grid's event is removed before being
            // added, so it keeps a single handler across rebuilds.
            item.GetComponent<UICenterOnClick>().onCentered += OnCenterCallback;
        }   

        if (null != _grid)
        {
            _grid.GetComponent<UICenterOnChild>().onCenter -= OnCenterCallback;
            _grid.GetComponent<UICenterOnChild>().onCenter += OnCenterCallback;
        }
    }

    private void setOrganData()
    {
        for (int i = 0; i < _organStoryMaxCnt; ++i)
        {
            GameObject item = Instantiate(Resources.Load("UI/Prefabs/LOBBY/StoryBtn") as GameObject);

            item.transform.SetParent(_grid.transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;

            StoryCellData data = new StoryCellData();
            data.StoryType = (int)StoryType.ORGAN;            

            item.GetComponent<StoryCell>().SetData(i, data);
            item.GetComponent<UICenterOnClick>().onCentered += OnCenterCallback;
        }

        if (null != _grid)
        {
            _grid.GetComponent<UICenterOnChild>().onCenter -= OnCenterCallback;
            _grid.GetComponent<UICenterOnChild>().onCenter += OnCenterCallback;
        }
    }

    private void clearStoryCellData()
    {
        if (null == _grid)
        {
            return;
        }

        while (true)
        {
            int childCnt = _grid.transform.childCount;

            if(childCnt <= 0)
            {
                break;
            }

            DestroyImmediate(_grid.transform.GetChild(0).gameObject);
        }
    }

    private void reset()
    {
        // Always returns to episode mode with the first story selected.
        _isActiveEpisode = true;
        _currStorySelectIndex = 0;
        initialize();
    }

    #endregion
}
