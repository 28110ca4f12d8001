/*
 * ActivateScene stores the caller's callback, then initialize sets the type and an expected count
 * of two. It loads two prefabs from Resources, the InGameUI panel and one named after the scene
 * type, and hands each to UIManager with onLoadPanelCompleteCallback. The stored callback runs
 * only when a reported count equals two. Deactivation passes this scene's type to UIManager and
 * relays its completion to the caller.
 */
using UnityEngine;
using System;

public class Scene_Game : Scene
{
	private void initialize()
	{
		_type = UtilitySetting.E_SCENE_TYPE.GAME;
		// This must be set before the panels load, because load callbacks compare against it.
		_loadScenePanelCnt = 2;
		initializeScenePanelObj();
	}

	private void onLoadPanelCompleteCallback( int loadCnt )
	{
		// Any other count is ignored, so the caller hears nothing until a count of two arrives.
		if(_loadScenePanelCnt == loadCnt)
		{
			if(null != _ActivateSceneCompleteCallback )
			{
				_ActivateSceneCompleteCallback();
			}
		}
	}

	/// <summary>
	/// 해당 씬에서 필요한 프리팹들을 로드
	/// </summary>
	protected override void initializeScenePanelObj()
	{
		string filePath = string.Format(UtilitySetting.SCENE_ROOT_PREFABS_PATH,_type,"InGameUI");
		UnityEngine.Object loadObj = Resources.Load(filePath) as GameObject;	
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetVisibleObj(_type, loadObj as GameObject,onLoadPanelCompleteCallback);
		}

		filePath = string.Format(UtilitySetting.SCENE_ROOT_PREFABS_PATH,_type,_type);
		loadObj = Resources.Load(filePath) as GameObject;	
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetVisibleObj(_type, loadObj as GameObject,onLoadPanelCompleteCallback);
		}
	}

	/// <summary>
	/// 씬이 활성화 될 경우
	/// </summary>
	public override void ActivateScene (System.Action activeCompletecCllBack)
	{
		// The callback is stored before initialize, so a load callback that fires during loading
		// can already reach it.
		_ActivateSceneCompleteCallback = activeCompletecCllBack;

		UtilitySetting.SetDebugLog (" !!!!! SCENE GAME ACTIVATE ");

		initialize ();
	}

	/// <summary>
	/// 씬이 비활성화 될 경우
	/// </summary>
	public override void DeActiveScene (Action deActiveCompletecCllBack)
	{
		_DeActivateSceneCompleteCallback = deActiveCompletecCllBack;

		if(null != UIManager.Instance)
		{
			UIManager.Instance.DeActivateScenePanel (_type, onDeActivateScenePanelObjComplete);
		}
	}
	
	private void onDeActivateScenePanelObjComplete()
	{
		UtilitySetting.SetDebugLog (" !!!!! SCENE GAME DEACTIVATE ");

		if(null != _DeActivateSceneCompleteCallback )
		{
			_DeActivateSceneCompleteCallback();
		}

	}
}
