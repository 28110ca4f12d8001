/*
 * Moves a fired missile straight down the screen each frame while the game is in play, and resets
 * it once it reaches half the screen height above or below the origin; every other member only
 * forwards to the base missile.
 */
using UnityEngine;

public class MissileVertical : Missile
{
	//=================================================================================================
	public override void Initialize( E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir )
	{
		base.Initialize( type, missileSpeed, scale, isUseDir );
	}

	public override void Initialize( E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType )
	{
		base.Initialize( type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType );
	}

	public override void Shoot( int index, Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed, int shootDir )
	{
		base.Shoot( index, shootPos, targetPos, hostDir, moveSpeed, shootDir );
	}

	public override bool IsShoot()
	{
		return base.IsShoot();
	}

	public override void EnableBoxCollider( bool isEnable )
	{
		base.EnableBoxCollider( isEnable );
	}

	public override void Reset()
	{
		base.Reset();
	}
	//=================================================================================================


	//=================================================================================================
	void Update()
	{
		if( GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY )
			return;
		
		if( !_isShoot )
			return;
		
		Vector3 nowPos = transform.localPosition;
		// Moves down by MOVESPEED units per second of frame time, so the speed does not depend on
		// the frame rate.
		nowPos.y -= Time.deltaTime * MOVESPEED;
		transform.localPosition = nowPos;

		// Bounds are half the screen height: with a 1920-pixel-tall screen, the missile resets at
		// a local y of 960 or -960.
		if( nowPos.y >= Screen.height/2f )
			Reset();

		if( nowPos.y <= -(Screen.height/2f) )
			Reset();
	}
	//=================================================================================================
}
