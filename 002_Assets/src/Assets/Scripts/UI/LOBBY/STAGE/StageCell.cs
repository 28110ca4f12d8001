/*
 * Builds one stage button in the lobby stage list from the stage table row found under StageIndex
 * (cast to byte) in LowData._stageLowData. SetData hides all three roots, then shows the normal
 * root for table types 0 and 2 or the episode root for any other type, and finally sets the label.
 * On the normal path, a NormalStageType state is chosen from today's goal stage and the last
 * cleared stage, read from ServerUserData when its Instance exists and from LocalUserData
 * otherwise. setStageState stores that state, turns a CLEAR into a BossStageType value with the
 * boss root shown, sets IsBossModeOpen, and passes the final value to NormalStageState.
 * UpdateState repeats the root activation without the reset.
 */
using UnityEngine;

public class StageCell : MonoBehaviour
{
    public int StageIndex { get; private set; }
    /// <summary>
    /// Set only in setStageState, so it is meaningful only after the normal root has been activated
    /// for this StageIndex.
    /// </summary>
    public bool IsBossModeOpen { get; private set; }
    
    public UILabel _label;

    public GameObject _episodeDungeonRoot;
    public NormalStageState _normalDungeonRoot;
    public GameObject _bossDungeonRoot;

    public BoxCollider _boxCollider;

    /// <summary>
    /// Holds either a NormalStageType value or, once a CLEAR is converted in setStageState, a
    /// BossStageType value; both are passed as plain ints.
    /// </summary>
    private int _stateClearType;

    private int _currSelectItemIndex;

    public void SetData(int index)
    {
        // The (byte) cast keeps only the low eight bits, so an index of 256 looks up key 0.
        StageIndex = index;
        if(!LowData._stageLowData.DataInfoDic.ContainsKey((byte)StageIndex))
        {
            Debug.LogError(" !!!! NOT FIND STAGE INDEX !!!!! : " + StageIndex);
            return;
        }

        // Hides every root first, so that only the root chosen below stays visible when a reused
        // cell is given a new index.
        resetStageRoot();                 

        StageLowData.DataInfo info = LowData._stageLowData.DataInfoDic[(byte)StageIndex];
        if (null != info)
        {
            if (info.Tyoe_b == 0 || info.Tyoe_b == 2)
            {
                activeNormalDungeonRoot(true);
            }
            else
            {
                activeEpisodeDungeonRoot(true);
            }
        }

        // The label switch relies on IsBossModeOpen having just been set through
        // activeNormalDungeonRoot and setStageState. For example, StageIndex 7 with boss mode open
        // shows "Hell_4".
        if(info.Tyoe_b == 0)
        {
            if(IsBossModeOpen)
            {
                if(null != _label)
                {
                    _label.text = string.Format("Hell_{0}", StageIndex - 3);
                }
            }
            else
            {
                if (null != _label)
                {
                    _label.text = info.StageName_c;                   
                }
            }
        }
        else
        {
            if (null != _label)
            {
                _label.text = info.StageName_c;
            }
        }     
    }

    public void OnClickStageSelect()
    {      
        // Only checks that the index exists in the table and logs an error when it does not;
        // nothing else happens on a click.
        if(!LowData._stageLowData.DataInfoDic.ContainsKey((byte)StageIndex))
        {
            Debug.LogError(" !!!!! NOT FIND STAGE INDEX !!!!! ");
            return;
        }
    }

    /// <summary>
    /// Re-runs root activation and state selection for the stored StageIndex, but does not hide the
    /// other roots or change the label. It indexes the dictionary directly, so it needs a
    /// StageIndex that exists in the table.
    /// </summary>
    public void UpdateState()
    {
        StageLowData.DataInfo info = LowData._stageLowData.DataInfoDic[(byte)StageIndex];
        if (null != info)
        {
            if (info.Tyoe_b == 0 || info.Tyoe_b == 2)
            {
                activeNormalDungeonRoot(true);
            }
            else
            {
                activeEpisodeDungeonRoot(true);
            }
        }
    }

    #region Private Functions
    
    private void resetStageRoot()
    {
        // Clears the selected item to -1, meaning nothing is selected.
        _currSelectItemIndex = -1;

        activeEpisodeDungeonRoot(false);
        activeNormalDungeonRoot(false);
        activeBossDungeonRoot(false);
    }

    private void activeEpisodeDungeonRoot(bool isActive)
    {
        // Stage 1 shows the episode root's child 2 and hides child 1, while every other stage does
        // the reverse, so the root needs at least three children.
        if(StageIndex == 1)
        {
            _episodeDungeonRoot.transform.GetChild(2).gameObject.SetActive(true);
            _episodeDungeonRoot.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            _episodeDungeonRoot.transform.GetChild(1).gameObject.SetActive(true);
            _episodeDungeonRoot.transform.GetChild(2).gameObject.SetActive(false);
        }

        setBoxcolliderEnable(true);

        if (null != _episodeDungeonRoot)
        {
            _episodeDungeonRoot.gameObject.SetActive(isActive);
        }
    }

    private void activeNormalDungeonRoot(bool isActive)
    {
        int lastClearStageIdx = -1;
               
        // When ServerUserData exists, the server variant decides the state and this method returns
        // early; the local path below reads LocalUserData.
        if(ServerUserData.Instance != null)
        {
            activeNormalDungeonRoot_SERVER(isActive);
            return;
        }
        else
        {
            lastClearStageIdx = LocalUserData.Instance.LastClearScenarioStageIndex;
        }
       
        if (null != _normalDungeonRoot)
        {
            _normalDungeonRoot.Initialize();
        }

        // Worked example with goal 5: stages up to 8 (5 + 3) are CLEAR if the last cleared stage
        // is at or beyond them, otherwise FAIL. With last cleared 8, stage 9 is the next stage:
        // EARTH if no item key was bought, FAIL if one was bought and UseKeyCnt is 0, otherwise
        // KEY. Stage 10 and above fall to KEY.
        int goalIndex = UtilitySetting.GetTodayClearGoalStageIndex();       

        if(goalIndex + 3 >= StageIndex)
        {
            if (lastClearStageIdx >= StageIndex)
            {               
                setStageState((int)NormalStageType.CLEAR);
            }
            else
            {
                setStageState((int)NormalStageType.FAIL);
            }                     
        }
        else
        {
            if (lastClearStageIdx + 1 == StageIndex)
            {
                if (LocalUserData.Instance.IsItemKeyBuying)              
                {                 
                    if(LocalUserData.Instance.UseKeyCnt == 0)
                    {                        
                        setStageState((int)NormalStageType.FAIL);
                    }
                    else
                    {
                        setStageState((int)NormalStageType.KEY);
                    }
                }
                else
                {
                    setStageState((int)NormalStageType.EARTH);
                }              
            }
            else
            {              
                setStageState((int)NormalStageType.KEY);
            }        
        }
        
        if (null != _normalDungeonRoot)
        {
            _normalDungeonRoot.gameObject.SetActive(isActive);
        }
    }

    private void activeNormalDungeonRoot_SERVER(bool isActive)
    {       
        // Same decision tree as the local path, using Ls as the last cleared stage and IK and IKUC
        // in place of IsItemKeyBuying and UseKeyCnt.
        int lastClearStageIdx = ServerUserData.Instance.Ls;
                                     
        if (null != _normalDungeonRoot)
        {
            _normalDungeonRoot.Initialize();
        }

        int goalIndex = UtilitySetting.GetTodayClearGoalStageIndex();
        if (goalIndex + 3 >= StageIndex)
        {
            if (lastClearStageIdx >= StageIndex)
            {
                setStageState((int)NormalStageType.CLEAR);
            }
            else
            {
                setStageState((int)NormalStageType.FAIL);
            }
        }
        else
        {
            if (lastClearStageIdx + 1 == StageIndex)
            {
                if (ServerUserData.Instance.IK)
                {
                    if (ServerUserData.Instance.IKUC == 0)
                    {
                        setStageState((int)NormalStageType.FAIL);
                    }
                    else
                    {
                        setStageState((int)NormalStageType.KEY);
                    }
                }
                else
                {
                    setStageState((int)NormalStageType.EARTH);
                }
            }
            else
            {
                setStageState((int)NormalStageType.KEY);
            }
        }

        if (null != _normalDungeonRoot)
        {
            _normalDungeonRoot.gameObject.SetActive(isActive);
        }
    }

    private void setStageState(int stateClearType)
    {
        _stateClearType = stateClearType;
        // Disables the collider first and re-enables it only for CLEAR or FAIL, so KEY and EARTH
        // cells end up with it disabled.
        setBoxcolliderEnable(false);
        if (_stateClearType == (int)NormalStageType.CLEAR || _stateClearType == (int)NormalStageType.FAIL)
        {
            setBoxcolliderEnable(true);
        }

        if(_stateClearType == (int)NormalStageType.CLEAR)
        {
            if (ServerUserData.Instance != null)
            {
                // Boss mode is open for every stage up to Ls.
                if(StageIndex <= ServerUserData.Instance.Ls)
                {
                    if (StageIndex <= ServerUserData.Instance.Bs - UtilitySetting.MAX_STAGE_INDEX)
                    {
                        _stateClearType = (int)BossStageType.CLEAR;
                    }
                    IsBossModeOpen = true;
                }
                else
                {
                    IsBossModeOpen = false;
                }

                // A stage's boss counts as cleared once Bs reaches StageIndex + MAX_STAGE_INDEX.
                // For example, with MAX_STAGE_INDEX = M, stage 3 needs Bs ≥ 3 + M; below that the
                // state becomes BossStageType.FAIL.
                if (StageIndex + UtilitySetting.MAX_STAGE_INDEX <= ServerUserData.Instance.Bs)
                {
                    _stateClearType = (int)BossStageType.CLEAR;
                }
                else
                {
                    _stateClearType = (int)BossStageType.FAIL;
                }
            }
            else
            {
                if (StageIndex <= LocalUserData.Instance.LastClearScenarioStageIndex)
                {
                    if (StageIndex <= LocalUserData.Instance.LastClearBossStageIndex - UtilitySetting.MAX_STAGE_INDEX)
                    {
                        _stateClearType = (int)BossStageType.CLEAR;
                    }
                    IsBossModeOpen = true;
                }
                else
                {
                    IsBossModeOpen = false;
                }

                if (StageIndex + UtilitySetting.MAX_STAGE_INDEX <= LocalUserData.Instance.LastClearBossStageIndex)
                {
                    _stateClearType = (int)BossStageType.CLEAR;
                }
                else
                {
                    _stateClearType = (int)BossStageType.FAIL;
                }
            }       
                    
            // The boss root is shown only for cells whose normal state was CLEAR; every other
            // state hides it.
            activeBossDungeonRoot(true);
        }
        else
        {
            activeBossDungeonRoot(false);
        }

        if (null != _normalDungeonRoot)
        {
            // Receives the converted boss value for cleared stages and the NormalStageType value
            // for all others.
            _normalDungeonRoot.SetState(_stateClearType);
        }
    }

    private void setBoxcolliderEnable(bool isEnable)
    {
    }

    private void activeBossDungeonRoot(bool isActive)
    {
        if(null != _bossDungeonRoot)
        {
            _bossDungeonRoot.gameObject.SetActive(isActive);
        }
    }
   
    #endregion
}
