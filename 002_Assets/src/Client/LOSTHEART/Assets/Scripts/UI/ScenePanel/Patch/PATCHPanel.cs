/*
 * Runs the patch scene panel's load and teardown through base-class hooks. OnLoad stores the load
 * callback, and initialize calls it at once. Deactivation stores a separate callback, then waits a
 * frame. It then asks UIManager to eliminate the PATCH scene object and passes completion on
 * through onDestoryComplete.
 */
using UnityEngine;
using System;
using System.Collections;

public class PATCHPanel : ScenePanelObject
{
    protected override void initialize()
    {
        UtilitySetting.SetDebugLog(" !!!!! PATCH PANEL initialize !!!!! ");

        // Called without a null check, so initialize depends on OnLoad having stored the callback
        // first.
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

    public override void DeActiveScenePanelSequenceAction(Action onDeActivateScenePanelObjComplete)
    {
        _onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;

        StartCoroutine(scenePanelEliminateSequence());
    }

    protected override IEnumerator scenePanelEliminateSequence()
    {
        yield return new WaitForEndOfFrame();

        UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT END !!!!! ");

        if(null != UIManager.Instance)
        {
            // With no UIManager instance, onDestoryComplete never runs, so the stored deactivation
            // callback is never invoked.
            UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.PATCH, onDestoryComplete);
        }

        yield return new WaitForEndOfFrame();
    }

    public override void OnLoad(Action onLoadComplete)
    {
        _onLoadCompleteCallback = onLoadComplete;

        initialize();
    }

    private void onDestoryComplete()
    {
        UtilitySetting.SetDebugLog(" !!!!! PATCH PANEL destory !!!!! ");

        if (_onDeActivateScenePanelObjComplete != null)
        {
            _onDeActivateScenePanelObjComplete();
        }
    }
}
