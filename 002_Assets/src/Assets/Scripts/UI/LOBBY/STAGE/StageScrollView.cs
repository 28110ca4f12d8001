/*
 * Fills the lobby's horizontal stage list. It creates one StageBtn prefab per row of the stage
 * table, skipping type 2 rows unless test mode is on, and configures each one through
 * StageCell.SetData. When UICenterOnChild centers a cell, its StageIndex is stored and forwarded
 * to the callback given to Initialize. ResetSelectCellObj destroys and rebuilds every cell, then
 * scrolls the panel to a stage derived from the last cleared stage. Cells are spaced 200 units
 * apart from a base x position of 280.
 */
using BackEnd;
using System;
using UnityEngine;

public class StageScrollView : MonoBehaviour
{
    public UIReuseGrid _reUseGrid;
    public UIGrid _grid;
    int _stageCnt;

    private Action<int> _onCallbackStageSelect;
    /// <summary>
    /// Updated by ResetSelectCellObj, MoveScrol and the centering callback.
    /// </summary>
    public int _currSelectStageIndex;  

    public StageCell _centerCell;
   
    public void Initialize(Action<int> onCallbackStageSelect)
    {      
        // A null argument keeps any callback that was stored earlier.
        if (null != onCallbackStageSelect)
        {
            _onCallbackStageSelect = onCallbackStageSelect;
        }
        initializeStageBtn();
    }

    public void ResetSelectCellObj()
    {
        // The panel is moved back to x 280 first, because the offset applied below is subtracted
        // from the current position.
        resetPosition();
        clearStageCellData();

        initializeStageBtn();
        
        if(ServerUserData.Instance != null)
        {
            // Below 4, the last cleared stage is used as is, with 0 or less raised to 1; from 4
            // up, one is subtracted. For example, Ls 0 gives 1, Ls 2 gives 2 and Ls 6 gives 5.
            if (ServerUserData.Instance.Ls < 4)
            {
                _currSelectStageIndex = ServerUserData.Instance.Ls;

                if(_currSelectStageIndex <= 0)
                {
                    _currSelectStageIndex = 1;
                }
                else
                {
                    _currSelectStageIndex = ServerUserData.Instance.Ls;
                }
            }
            else
            {
                _currSelectStageIndex = ServerUserData.Instance.Ls - 1;
            }
        }
        else
        {
            if (LocalUserData.Instance.LastClearScenarioStageIndex < 4)
            {
                _currSelectStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex;

                if (_currSelectStageIndex <= 0)
                {
                    _currSelectStageIndex = 1;
                }
                else
                {
                    _currSelectStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex;
                }
            }
            else
            {
                _currSelectStageIndex = LocalUserData.Instance.LastClearScenarioStageIndex - 1;
            }
        }

        // The clip offset and the panel position move by the same amount in opposite directions,
        // so the list scrolls without the visible clip area moving. With index 5, the offset is
        // 1000 and x becomes 280 − 1000 = −720.
        GetComponent<UIPanel>().clipOffset = new Vector2(_currSelectStageIndex * 200f, 0);
        transform.localPosition = new Vector3(transform.localPosition.x - _currSelectStageIndex * 200f, transform.localPosition.y, transform.localPosition.z);

        if (null != _grid)
        {
            _grid.Reposition();
        }
    }

    public void MoveScrol(int index)
    {
        // The stored selection is index + 1, while the scroll uses index − 1. For example, index 3
        // selects 4, sets clipOffset to 400 and sets x to 280 − 400 = −120.
        _currSelectStageIndex = index + 1;
        GetComponent<UIPanel>().clipOffset = new Vector2((index - 1) * 200f, 0);
        transform.localPosition = new Vector3(280f - (index -1) * 200f, transform.localPosition.y, transform.localPosition.z);

        if (null != _grid)
        {
            _grid.GetComponent<UICenterOnChild>().Recenter();
            _grid.Reposition();
        }
    }

    public void UpdateStageState()
    {
        if(null != _grid)
        {
            // Every child of the grid must carry a StageCell, because the result of GetComponent
            // is used without a check.
            for (int i = 0; i < _grid.transform.childCount; ++i)
            {  
                _grid.transform.GetChild(i).gameObject.GetComponent<StageCell>().UpdateState();
            }
        }       
    }

    public void UpdateCellData(int keyUseCell)
    {
        Debug.Log(" !!!!! " + keyUseCell);
        // Only logs; _centerCell is whatever the centering callback stored last.
        Debug.Log(" !!!!! " + _centerCell.StageIndex);
    }

    #region Private Functions

    private void initializeStageBtn()
    {
        foreach (var element in LowData._stageLowData.DataInfoDic)
        {
            if(!UtilitySetting._isTestMode)
            {
                if(element.Value.Tyoe_b == 2)
                {
                    continue;
                }
            }
           
            StageCellData cellData = new StageCellData();
            cellData.Index = element.Value.Index_b;

            GameObject item = Instantiate(Resources.Load("UI/Prefabs/LOBBY/StageBtn") as GameObject);

            item.transform.SetParent(_grid.transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;

            item.GetComponent<StageCell>().SetData(element.Value.Index_b);
        }

        if(null != _grid)
        {
            // This method runs on every reset, so the handler is removed before it is added to
            // keep exactly one subscription.
            _grid.GetComponent<UICenterOnChild>().onCenter -= OnCenterCallback;
            _grid.GetComponent<UICenterOnChild>().onCenter += OnCenterCallback;
        }
    }

    private void OnCenterCallback(GameObject centeredObject)
    {       
        StageCell centeredCell = centeredObject.GetComponent<StageCell>();
        _centerCell = centeredCell;
        _currSelectStageIndex = _centerCell.StageIndex;
        _onCallbackStageSelect.Invoke(_currSelectStageIndex);
    }

    private void resetPosition()
    {
        GetComponent<UIPanel>().clipOffset = Vector2.zero;
        transform.localPosition = new Vector3(280f, transform.localPosition.y, transform.localPosition.z);

        if(null != _grid)
        {
            _grid.Reposition();
        }
    }

    private void clearStageCellData()
    {
        if (null == _grid)
        {
            return;
        }

        while (true)
        {
            int childCnt = _grid.transform.childCount;

            if (childCnt <= 0)
            {
                break;
            }

            // DestroyImmediate removes the child at once, so childCount falls and the loop ends;
            // with the deferred Destroy the count would not change inside this loop.
            DestroyImmediate(_grid.transform.GetChild(0).gameObject);
        }
    }

    #endregion    
}
