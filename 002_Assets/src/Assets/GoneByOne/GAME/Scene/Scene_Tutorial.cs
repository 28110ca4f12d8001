/*
 * Starts the tutorial scene by setting the current stage index to 1 and loading two prefabs, the
 * in-game UI and the game prefab. Both are registered with UIManager under the tutorial scene
 * type. Activation completes only when UIManager reports a count equal to the preset expected
 * value, and teardown goes through UIManager and back to the stored callback.
 */
using UnityEngine;

[System.Serializable]
public class Scene_Tutorial : Scene
{
	private void initialize()
	{
		_type = UtilitySetting.E_SCENE_TYPE.TUTORIAL;
		// The expected count is fixed at 2 here to match the two SetVisibleObj calls, since
		// initializeScenePanelObj never increments it.
		_loadScenePanelCnt = 2;
		UtilitySetting.CURRENT_STAGE_INDEX = 1;
		initializeScenePanelObj();
	}

	private void onLoadPanelCompleteCallback(int loadCnt)
	{
		if(_loadScenePanelCnt == loadCnt)
		{
			if(null != _ActivateSceneCompleteCallback)
			{
				_ActivateSceneCompleteCallback();
			}
		}
	}

	private void onDeActivateScenePanelObjComplete()
	{
		UtilitySetting.SetDebugLog(" !!!!! SCENE TUTORIAL DEACTIVATE ");

		if(null != _DeActivateSceneCompleteCallback)
		{
			_DeActivateSceneCompleteCallback();
		}
	}

	protected override void initializeScenePanelObj()
	{
		var prefab = Resources.Load("UI/Prefabs/GAME/InGameUI") as GameObject;

		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetVisibleObj(_type, prefab, onLoadPanelCompleteCallback);
		}	

		prefab = Resources.Load("UI/Prefabs/GAME/GAME") as GameObject;

		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetVisibleObj(_type, prefab, onLoadPanelCompleteCallback);
		}
	}


	public override void ActivateScene (System.Action activeCompletecCllBack)
	{
		_ActivateSceneCompleteCallback = activeCompletecCllBack;

		UtilitySetting.SetDebugLog(" !!!!! SCENE TUTORIAL ACTIVATE ");

		initialize();
	}

	public override void DeActiveScene (System.Action deActiveCompletecCllBack)
	{
		_DeActivateSceneCompleteCallback = deActiveCompletecCllBack;


		if(null != UIManager.Instance)
		{
			UIManager.Instance.DeActivateScenePanel(_type, onDeActivateScenePanelObjComplete);
		}
	}
}
