/*
 * Hosts a game session. Loading creates a fresh GameManager, sets up the tutorial manager for
 * exceptional stages, shows the panel and reports load completion, after which Unity's Update
 * drives the GameManager every frame. Teardown waits a frame, asks UIManager to eliminate
 * GAME-type objects and forwards its completion to the callback saved by
 * DeActiveScenePanelSequenceAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GAMEPanel : ScenePanelObject {

	public Transform[] _rootTransform;

	/// <summary>
	/// Stays null until reset runs, so Update does nothing before the panel is loaded.
	/// </summary>
	GameManager gm = null; 
	
	void Update()
	{
		if(null != gm)
		{
			gm.Update();
		}
	}

	protected override void initialize()
	{
		UtilitySetting.SetDebugLog(" !!!!! GAMEPANEL initialize !!!!! ");

		reset();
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

	public override void DeActiveScenePanelSequenceAction(System.Action onDeActivateScenePanelObjComplete)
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
			UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.GAME, onDestoryComplete);
		}

		yield return new WaitForEndOfFrame();		
	}
	
	public override void OnLoad(System.Action onLoadComplete)
	{
		// Stored before initialize because initialize calls it right after reset.
		_onLoadCompleteCallback = onLoadComplete;

		initialize();
	}

	private void reset()
	{
		gm = new GameManager();

		if(UtilitySetting.IsExceptionalStage())
		{
			// Creates the tutorial manager when none exists; otherwise the existing one is reset
			// for reuse.
			if(null == TutorialManger.Instance)
			{
				new TutorialManger();
			}
			else
			{
				TutorialManger.Instance.Reset();
			}
		}

		transform.gameObject.SetActive(true);

	}

	private void onDestoryComplete()
	{
		UtilitySetting.SetDebugLog(" !!!!! GAME PANEL destory !!!!! ");

		if(null != _onDeActivateScenePanelObjComplete)
		{
			_onDeActivateScenePanelObjComplete();
		}
	}

}
