/*
 * Scene panel for the tutorial. It activates itself on load and, when deactivated, asks the UI
 * manager to eliminate it before reporting completion. OnLoad and DeActiveScenePanelSequenceAction
 * each store the caller's callback in a field, which initialize and onDestoryComplete later
 * invoke. Loading completes synchronously, while deactivation finishes at least one frame later
 * from a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialPanel : ScenePanelObject
{
	public Transform[]		_rootTransform;


	//=================================================================================================
	protected override void initialize()
	{
		UtilitySetting.SetDebugLog( " !!!!! TUTORIAL PANEL initialize !!!!! " );
		
		reset();
		
		// Invoked synchronously inside OnLoad, so the caller's callback runs before OnLoad
		// returns.
		_onLoadCompleteCallback();
	}

	public override void ActiveScenePanelSequenceAction()
	{
	}
	//=================================================================================================


	//=================================================================================================
	protected override IEnumerator scenePanelInitiateSequence()
	{
		yield return new WaitForEndOfFrame();
		
		UtilitySetting.SetDebugLog( " !!!!! SCENE PANEL OBJECT START !!!!! " );


		yield return new WaitForEndOfFrame();
	}
	//=================================================================================================

	//=================================================================================================
	public override void DeActiveScenePanelSequenceAction( System.Action onDeActivateScenePanelObjComplete )
	{
		_onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;
		
		StartCoroutine( scenePanelEliminateSequence() );
	}

	protected override IEnumerator scenePanelEliminateSequence()
	{
		yield return new WaitForEndOfFrame();


		UtilitySetting.SetDebugLog( " !!!!! SCENE PANEL OBJECT END !!!!! " );

		// Without a UI manager the elimination is never requested, so onDestoryComplete and the
		// stored callback never run.
		if( null != UIManager.Instance )
			UIManager.Instance.SetEliminateObj( UtilitySetting.E_SCENE_TYPE.LOBBY, onDestoryComplete );


		yield return new WaitForEndOfFrame();
	}


	public override void OnLoad( System.Action onLoadComplete )
	{
		_onLoadCompleteCallback = onLoadComplete;
		
		initialize();
	}
	//=================================================================================================


	//=================================================================================================
	private void setActive( bool isActive )
	{
		// Skips SetActive when the object already has the requested state.
		if( this.gameObject.activeSelf == isActive )
			return;

		this.gameObject.SetActive( isActive );
	}

	private void reset()
	{
		this.gameObject.SetActive( true );
	}
	//=================================================================================================


	//=================================================================================================
	private void onDestoryComplete()
	{
		UtilitySetting.SetDebugLog( " !!!!! TUTORIAL PANEL destory !!!!! " );

		// Skipped when deactivation was started with a null callback.
		if( null != _onDeActivateScenePanelObjComplete )
			_onDeActivateScenePanelObjComplete.Invoke();
	}
	//=================================================================================================
}
