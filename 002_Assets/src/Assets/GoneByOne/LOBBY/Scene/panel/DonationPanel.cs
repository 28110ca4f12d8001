/*
 * Shows a donation panel whose slider reflects stage progress. initialize hides the panel at load,
 * and SetActive restarts child tweens, refreshes the slider and then shows or hides the panel.
 * OnClickExit shows the LOBBY panel again before hiding this one. ActiveScenePanelSequenceAction
 * is empty, so the initiate coroutine is not started from here. Removal goes through UIManager
 * under the LOBBY scene type, and the stored completion callback is invoked once that removal
 * reports back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DonationPanel : ScenePanelObject
{

	public UISlider _slider;
	/// <summary>
	/// Tweens and the slider are reset before visibility changes, so they start from their
	/// beginning whether the panel is being shown or hidden.
	/// </summary>
	public void SetActive(bool isActive)
	{
		resetTween();

		resetSliderValue();

		setActive(isActive);
	}

	public bool IsActivePanel()
	{
		return gameObject.activeSelf;
	}

	public void OnClickExit()
	{
		// The lobby is found by scene type and the name "LOBBY". If it is not found, this panel is
		// still hidden.
		var lobbyPanelObj = UIManager.Instance.FindScenePanelObj(UtilitySetting.E_SCENE_TYPE.LOBBY, "LOBBY");
		if(null != lobbyPanelObj)
		{
			lobbyPanelObj.GetComponent<LOBBYPanel>().SetActive(true);
		}
		setActive(false);
	}




	protected override void initialize()
	{
		UtilitySetting.SetDebugLog(" !!!!! DONATION PANEL initialize !!!!! ");

		reset();
		_onLoadCompleteCallback();
	}

	public override void ActiveScenePanelSequenceAction()
	{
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
			// The removal is requested under LOBBY rather than a scene type of its own.
			UIManager.Instance.SetEliminateObj(UtilitySetting.E_SCENE_TYPE.LOBBY, onDestoryComplete);
		}

		yield return new WaitForEndOfFrame();		
	}
	
	public override void OnLoad(System.Action onLoadComplete)
	{
		_onLoadCompleteCallback = onLoadComplete;

		initialize();
	}

	private void resetSliderValue()
	{
		if(null != _slider)
		{
			var settingIndex = 0;

			if(null != ServerUserData.Instance)
			{
				// The first three stages keep the slider at zero, and after that the index trails
				// by three. For example, Ls 3 gives 0 and Ls 10 gives 7.
				settingIndex = ServerUserData.Instance.Ls < 4 ? 0 : ServerUserData.Instance.Ls - 3;
			}
			else
			{
				// Local save data is used only when there is no server user data instance.
				settingIndex = LocalUserData.Instance.LastClearScenarioStageIndex < 4 ? 0 : LocalUserData.Instance.LastClearScenarioStageIndex - 3;
			}
			// The float casts avoid integer division. For example, index 7 over MAX_STAGE_INDEX 70
			// gives 0.1.
			var val = (float)settingIndex / (float)(UtilitySetting.MAX_STAGE_INDEX);
			if (null != _slider) {
				_slider.value = val;
			}
		}
	}

	private void resetTween()
	{
		// Only the children are walked, so UITweeners on the panel's own root object are not
		// restarted.
		for(int childCnt = 0 ; childCnt < transform.childCount ; childCnt++)
		{
			var tweens = transform.GetChild(childCnt).GetComponentsInChildren<UITweener>();
			if(null != tweens)
			{
				for(int cnt = 0 ; cnt < tweens.Length ; cnt ++)
				{
					// Each tween rewinds to its start before playing forward, so a repeated open
					// replays the full animation.
					tweens[cnt].ResetToBeginning();
					tweens[cnt].PlayForward();
				}
			}
		}
	}	

	private void setActive(bool isActive)
	{
		transform.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Loading leaves the panel hidden until SetActive(true) is called.
	/// </summary>
	private void reset()
	{
		setActive(false);

	}

	private void onDestoryComplete()
	{
		UtilitySetting.SetDebugLog(" !!!!! DONATION PANEL destory !!!!! ");

		if(null != _onDeActivateScenePanelObjComplete)
		{
			_onDeActivateScenePanelObjComplete();
		}
	}

}
