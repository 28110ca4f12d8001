using UnityEngine;

/// <summary>
/// 일반 스테이지의 상태 : 잠김, 클리어, 클리어 X
/// 출력할 UI를 On/Off 해주어서 표현한다.
/// </summary>
public class NormalStageState : MonoBehaviour {
    public GameObject[] _normalStageClearState;         //클리어 시 출력할 UI들
    public GameObject[] _normalStageNotClearState;      //클리어 하지 않았을 때 출력할 UI
    public GameObject[] _normalStageLockState;          //Lock되어있을 때
    public GameObject[] _normalStageReadyState;          //해당 스테이지 출제 준비

    //초기화
    public void Initialize()
    {
        setDeActiveContents();      //전부 비활성화
    }

    /// <summary>
    /// (Dungeon Select 에서 호출됨)
    /// DungeonSelect > Stage Scroll View > Stage Scroll Cell > "Normal Stage Cell" UI에 설정
    /// 상태에 따른 세팅 
    /// </summary>
    /// <param name="state">
    ///     state[0] = isClear
    ///     state[1] = isNotClear
    ///     state[2] = isLock
    ///     state[3] = isCurrentPlayStage
    /// </param>
    public void SetState( int state )
    {
        switch( state )
        {
            //클리어 했다.
            case 0:
            {
                if( _normalStageClearState != null )
                {
                    for( int i = 0; i < _normalStageClearState.Length; ++i )
                    {
                        _normalStageClearState[i].SetActive(true);
                    }
                }
            }
            break;

            //클리어하지 않았다.
            case 1:
            {
                if( _normalStageNotClearState != null )
                {
                    for( int i = 0; i < _normalStageNotClearState.Length; ++i )
                    {
                        _normalStageNotClearState[i].SetActive(true);
                    }
                }
            }
            break;

            //Lock 되어있다.
            case 2:
            {
                if( _normalStageLockState != null )
                {
                    for( int i = 0; i < _normalStageLockState.Length; ++i )
                    {
                        _normalStageLockState[i].SetActive(true);
                    }
                }
            }
            break;

            //이 스테이지는 출제 예정이에요.
            case 3:
            {
                if( _normalStageReadyState != null )
                {
                    for( int i = 0; i < _normalStageReadyState.Length; ++i )
                    {
                        _normalStageReadyState[i].SetActive(true);
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// 괄련 UI 전부 비활성화
    /// </summary>
    private void setDeActiveContents()
    {
        if( _normalStageClearState != null )
        {
            for( int i = 0; i < _normalStageClearState.Length; ++i )
            {
                _normalStageClearState[i].SetActive(false);
            }
        }

        if( _normalStageNotClearState != null )
        {
            for( int i = 0; i < _normalStageNotClearState.Length; ++i )
            {
                _normalStageNotClearState[i].SetActive(false);
            }
        }

        if( _normalStageLockState != null )
        {
            for( int i = 0; i < _normalStageLockState.Length; ++i )
            {
                _normalStageLockState[i].SetActive(false);
            }
        }

        if( _normalStageReadyState != null )
        {
            for( int i = 0; i < _normalStageReadyState.Length; ++i )
            {
                _normalStageReadyState[i].SetActive(false);
            }
        }
    }
}
