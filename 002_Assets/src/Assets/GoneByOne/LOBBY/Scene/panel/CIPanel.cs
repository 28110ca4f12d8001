/*
 * Runs the opening logo screen: OnLoad stores the load callback and calls initialize, which runs
 * reset and then that callback. reset shows the panel, sets the 1.5-second limit and may switch
 * the localization language. Update then counts scaled time and moves to the TITLE scene once the
 * limit is reached. Deactivation stores a completion callback, waits a frame and asks UIManager to
 * remove the CI object. The stored callback is invoked from onDestoryComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CIPanel : ScenePanelObject {

	/// <summary>
	/// Only reset writes this, and it sets it to false.
	/// </summary>
	public bool isActiveDurationTime { get; private set; }

	public GameObject _ci;

	/// <summary>
	/// Scaled seconds counted since the last reset or scene change.
	/// </summary>
	private float _dTimer;
	private float _limitTimer;

	private void Update()
	{
		// The time is scaled by UtilitySetting.TimeScale, so changing that value stretches or
		// shortens the logo duration.
		_dTimer += Time.deltaTime * UtilitySetting.TimeScale;
		if(_dTimer >= _limitTimer)
		{
			// The counter is cleared before ChangeScene so the next frame does not request the
			// change again.
			_dTimer = 0f;
			SceneManager.Instance.ChangeScene(UtilitySetting.E_SCENE_TYPE.TITLE);
		}
	}



	protected override void initialize()
	{
		UtilitySetting.SetDebugLog(" !!!!! CIPANEL initialize !!!!! ");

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

	/// <summary>
	/// The callback is held in a field because it is invoked later from onDestoryComplete, not from
	/// this coroutine.
	/// </summary>
	public override void DeActiveScenePanelSequenceAction(System.Action onDeActivateScenePanelObjComplete)
	{
		_onDeActivateScenePanelObjComplete = onDeActivateScenePanelObjComplete;
		StartCoroutine(scenePanelEliminateSequence());
	}

	protected override IEnumerator scenePanelEliminateSequence()
	{
		yield return new WaitForEndOfFrame();

		UtilitySetting.SetDebugLog(" !!!!! SCENE PANEL OBJECT END !!!!! ");

		// If UIManager.Instance is null, onDestoryComplete is never invoked and the stored
		// callback never runs.
		if(null != UIManager.Instance)
		{
			UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.CI, onDestoryComplete);
		}

		yield return new WaitForEndOfFrame();		
	}
	
	public override void OnLoad(System.Action onLoadComplete)
	{
		_onLoadCompleteCallback = onLoadComplete;

		initialize();
	}


	private void reset()
	{
		_dTimer = 0f;

		_limitTimer = 1.5f;

		isActiveDurationTime = false;

		if(null != NativeManager.Instance)
		{
			NativeManager.Instance.SetNewUserTrackingActivity("bi");
			NativeManager.Instance.SetCustomTrackingActivity("bi");
		}

		var curLang = string.Empty;
		var changeLang = string.Empty;
		// The language is only considered when the tutorial flag is set and the current language
		// name does not contain "English".
		if(DataManager.Instance._optionSetting.GetIsTutorialShow())
		{
			curLang = I2.Loc.LocalizationManager.CurrentLanguage;
			if(!I2.Loc.LocalizationManager.CurrentLanguage.Contains("English"))
			{
				// Each pass overwrites changeLang, so it ends as the last listed language that
				// differs from the current one. For example, with the list English, Korean,
				// Japanese and Korean current, it becomes Japanese.
				for (int i = 0 ; i < I2.Loc.LocalizationManager.GetAllLanguages().Count ; i++)
				{
					if(curLang.Equals(I2.Loc.LocalizationManager.GetAllLanguages()[i].ToString()))
					{
						continue;
					}
					changeLang = I2.Loc.LocalizationManager.GetAllLanguages()[i].ToString();
				}

				if(I2.Loc.LocalizationManager.HasLanguage(changeLang))
				{
					I2.Loc.LocalizationManager.CurrentLanguage = changeLang;
		   		}				
			}
		}

			
		transform.gameObject.SetActive(true);
	}


	private void onDestoryComplete()
	{
		UtilitySetting.SetDebugLog(" !!!!! CI PANEL destory !!!!! ");

		if(null != _onDeActivateScenePanelObjComplete)
		{
			_onDeActivateScenePanelObjComplete();
		}
	}

}
