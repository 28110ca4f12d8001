/*
 * Holds one object per tutorial step plus the step's monsters and shows only the requested step's
 * object. It also tells the tutorial manager when every monster is dead during step 2.
 */
using UnityEngine;

public class TutorialMap : Map
{
	public GameObject[]		_tutorialMap;

	public TutorialMonster[]	_monsters;


	//=================================================================================================
	public void Init()
	{
		reset();
	}
	//=================================================================================================


	//=================================================================================================
	void Update()
	{
		// A missing monster array counts as -1, so this check does not fire then; ChangeState
		// ignores the repeated RESULT requests of later frames.
		if( GetAliveTutorialMonsterCnt() == 0 && null != TutorialManger.Instance && TutorialManger.Instance.TutorialStep == 2 )
		{
			if( null != TutorialManger.Instance )
				TutorialManger.Instance.ChangeState( UtilitySetting.E_TUTORIAL_STATE.RESULT );

			return;
		}
	}
	//=================================================================================================


	//=================================================================================================
	public int GetAliveTutorialMonsterCnt()
	{
		if( _monsters == null )
			return -1;

		int totalCnt = 0;

		for( int i=0; i<_monsters.Length; i++ )
		{
			if( _monsters[i].IsGetAlive() )
				totalCnt++;
		}

		return totalCnt;
	}

	public void SetActiveTutorialStepSequence( int index )
	{
		if( _tutorialMap == null )
			return;	
		
		// Indices past the end of the array leave the map unchanged.
		if( _tutorialMap.Length <= index )
			return;

		// Hides every step object and resets all monsters before showing the one step, so only one
		// step is visible at a time.
		reset();


		if( !_tutorialMap[index].activeSelf )
			_tutorialMap[index].SetActive( true );
	}
	//=================================================================================================


	//=================================================================================================
	private void reset()
	{
		for( int i=0; i<_tutorialMap.Length; i++ )
		{
			_tutorialMap[i].SetActive( false );
		}

		for( int i=0; i<_monsters.Length; i++ )
		{
			_monsters[i].Reset();
		}
	}
	//=================================================================================================
}
