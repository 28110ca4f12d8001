/*
 * Drives the title scene the same way as the other scenes. ActivateScene saves the completion
 * callback, resets the panel count and loads one root prefab whose path is built from the scene
 * type. UIManager's load and teardown callbacks are then passed on to the caller. Unlike the patch
 * scene, it initializes DataManager before the prefab is loaded.
 */
using UnityEngine;

[System.Serializable]
public class Scene_Title : Scene
{
	private void initialize()
	{
		_type = UtilitySetting.E_SCENE_TYPE.TITLE;
		_loadScenePanelCnt = 0;
		initializeScenePanelObj();
	}

	private void onLoadPanelCompleteCallback(int loadCnt)
	{
		// Uses <= so that a reported count at or above the one requested here also completes
		// activation.
		if(_loadScenePanelCnt <= loadCnt)
		{
			if(null != _ActivateSceneCompleteCallback)
			{
				_ActivateSceneCompleteCallback();
			}
		}
	}

	private void onDeActivateScenePanelObjComplete()
	{
		UtilitySetting.SetDebugLog(" !!!!! SCENE TITLE DEACTIVATE ");

		if(null != _DeActivateSceneCompleteCallback)
		{
			_DeActivateSceneCompleteCallback();
		}
	}

	protected override void initializeScenePanelObj()
	{
		if(null != DataManager.Instance)
		{
			DataManager.Instance.Initialize();
		}

		var path = string.Format(UtilitySetting.SCENE_ROOT_PREFABS_PATH, _type, _type);
		var prefab = Resources.Load(path) as GameObject;

		_loadScenePanelCnt += 1;


		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetVisibleObj(_type, prefab, onLoadPanelCompleteCallback);
		}
	}


	public override void ActivateScene (System.Action activeCompletecCllBack)
	{
		_ActivateSceneCompleteCallback = activeCompletecCllBack;


		UtilitySetting.SetDebugLog(" !!!!! SCENE TITLE ACTIVATE ");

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
