/*
 * Drives the tutorial as a small state machine over a step counter and a popup text index.
 * Creating it registers the static Instance and enters STOP. STOP pauses the game, shows the
 * current step's map sequence and opens a popup. Closing popups advances the text index until play
 * resumes. When RESULT is requested, a final popup for the step appears. Closing that popup moves
 * to the next step or, after the last text, advances the stage and resets the game.
 */
using UnityEngine;

public class TutorialManger
{
	public static	TutorialManger		Instance;

	public			int					TutorialStep { get; private set; }

	private UtilitySetting.E_TUTORIAL_STATE _currentTutorialState;

	private GameObject	_currentScenePanelObj;

	private TutorialMap	_tutorialMap;
	
	private int			_tutorialTextIndex;


	//=================================================================================================
	public TutorialManger()
	{
		Instance = this;

		reset();
	}

	public void Reset()
	{
		reset();
	}

	public void SetNextStep()
	{
		UtilitySetting.CURRENT_STAGE_INDEX += 1;

		if( null != NativeManager.Instance )
		{
			NativeManager.Instance.SetNewUserTrackingActivity( "tutorial" ); // tutorial complete (new user)
			NativeManager.Instance.SetCustomTrackingActivity( "tutorial" ); // tutorial complete (custom)
		}

		if( null != GameManager.Instance )
			GameManager.Instance.Reset();
	}

	public void ChangeState( UtilitySetting.E_TUTORIAL_STATE newState )
	{
		changeState( newState );
	}
	//=================================================================================================


	//=================================================================================================
	private void changeState( UtilitySetting.E_TUTORIAL_STATE newState )
	{
		// Repeated requests for the current state are ignored, so a caller that polls every frame
		// triggers each state's action only once.
		if( _currentTutorialState == newState )
			return;
		
		_currentTutorialState = newState;
		
		activeStateAction();
	}

	private void activeStateAction()
	{
		switch( _currentTutorialState )
		{
		case UtilitySetting.E_TUTORIAL_STATE.PLAY:
			break;
		case UtilitySetting.E_TUTORIAL_STATE.STOP:
		if( null != GameManager.Instance )
		{
			GameManager.Instance.ChangeGameState( UtilitySetting.E_GAME_STATE.PAUSE );

			if( null != GameManager.Instance.MAP )
				GameManager.Instance.MAP.GetComponent<TutorialMap>().SetActiveTutorialStepSequence( TutorialStep );
			
			GameManager.Instance.GAMEUI.SetActiveTutorialPopup( _tutorialTextIndex, true, onCallbackPopupCancel );
		}
			break;
		case UtilitySetting.E_TUTORIAL_STATE.RESULT:
		if( null != GameManager.Instance )
		{
			GameManager.Instance.ChangeGameState( UtilitySetting.E_GAME_STATE.PAUSE );
			GameManager.Instance.GAMEUI.SetActiveTutorialPopup( _tutorialTextIndex, true, onCallbackAllTutorialEnd );
		}
			break;
		}
	}

	private void onCallbackAllTutorialEnd()
	{
		TutorialStep += 1;
		_tutorialTextIndex += 1;

		// Each step uses three texts, two in STOP and one in RESULT: step 0 shows 0, 1 and then 2,
		// and after step 2's result text 8 the index reaches 9 and the tutorial ends.
		if( _tutorialTextIndex >= 9 )
		{
			SetNextStep();
			
			return;
		}

		changeState( UtilitySetting.E_TUTORIAL_STATE.STOP );
		
		// Runs after the next STOP popup is already open, and returns the hero and joystick to
		// their starting state for the new step.
		resetNextStep();
	}

	private void onCallbackPopupCancel()
	{
		_tutorialTextIndex += 1;

		// Index 2, 5 or 8 is a RESULT text, so play resumes instead of showing it here; it is
		// shown later, when RESULT is entered.
		if( _tutorialTextIndex%3 == 2 )
		{
			changeState( UtilitySetting.E_TUTORIAL_STATE.PLAY );
			
			if( null != GameManager.Instance )
				GameManager.Instance.ChangeGameState( UtilitySetting.E_GAME_STATE.PLAY );
		}
		else
		{
			GameManager.Instance.GAMEUI.SetActiveTutorialPopup( _tutorialTextIndex, true, onCallbackPopupCancel );
		}
	}

	private void resetNextStep()
	{
		if( null != GameManager.Instance && null != GameManager.Instance.HERO )
			GameManager.Instance.HERO.Reset();

		if( null != GameManager.Instance && null != GameManager.Instance.GAMEUI )
			GameManager.Instance.GAMEUI.ResetJoystick();
	}

	private void reset()
	{
		_currentTutorialState = UtilitySetting.E_TUTORIAL_STATE.NONE;

		TutorialStep			= 0;
		_tutorialTextIndex		= 0;
		
		
		if( null != GameManager.Instance && null != GameManager.Instance.MAP )
			_tutorialMap = GameManager.Instance.MAP.GetComponent<TutorialMap>();
		
		
		changeState( UtilitySetting.E_TUTORIAL_STATE.STOP );
	}
	//=================================================================================================
}
