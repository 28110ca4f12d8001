using UnityEngine;
using System.Collections;

/// <summary>
/// ===================================================
/// ScenePanelObject.
/// Comment : 상속받는 ScenePanelObject 들 연출 효과 데이터등을 관리해줌.
/// ===================================================
/// </summary>
public class ScenePanelObject : MonoBehaviour
{
    /// <summary>
    /// 최초 화면이 작동했을때 백그라운드 로딩을 완료시킨뒤 호출되는 Callback 함수.
    /// </summary>
    protected System.Action _onLoadCompleteCallback;

    /// <summary>
    /// 화면이 닫힐때 호출되는 Callback 함수.
    /// </summary>
    protected System.Action _onDeActivateScenePanelObjComplete;

    /// <summary>
    /// 화면의 연출 효과들을 시작해줌.
    /// </summary>
    public virtual void ActiveScenePanelSequenceAction() { }

    /// <summary>
    /// 최초 화면의 연출 효과들을 종료해줌.
    /// </summary>
    public virtual void DeActiveScenePanelSequenceAction(System.Action oonDeActivateScenePanelObjComplete) { }

    /// <summary>
    /// 화면이 호출됨.
    /// </summary>
    public virtual void OnLoad(System.Action OnLoadComplete) { }

    /// <summary>
    /// 화면의 초기화를 담당.
    /// </summary>
    protected virtual void initialize() { }


    /// <summary>
    /// 화면의 연출 효과들을 시작해줌.
    /// </summary>
    protected virtual IEnumerator scenePanelInitiateSequence()
    {
        yield break;
    }

    /// <summary>
    /// 최초 화면의 연출 효과들을 종료해줌.
    /// </summary>
    protected virtual IEnumerator scenePanelEliminateSequence()
    {
        yield break;
    }
}
