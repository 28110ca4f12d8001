/*
 * Drives a homing projectile. While its per-shot timer is below a limit, it re-aims every frame at
 * the opposing character: the boss for a hero shot, the hero otherwise. After the limit it keeps
 * flying along the last aimed direction. Shoot clears the per-shot state before the base class
 * launches it, and Update moves and rotates it only while the game state is PLAY. Destruction puts
 * it into a state where it plays the child explosion animation and then returns through Reset, as
 * it also does once it leaves the screen rectangle measured in local units around the origin.
 */
using UnityEngine;

public class MissileTargetFollow : Missile
{
	private Vector3		_prevPos;
	private Vector3		_targetPos;

	private float		_deadLimitTime;
	private float		_deadTimer;

	private Vector2		_currDir;

	private GameObject	_destructEffect;
	private UISpriteAnimation	_destSprAni;

	private bool		_isDestruction;


	//=================================================================================================
	public override void Initialize( E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir )
	{
		base.Initialize( type, missileSpeed, scale, isUseDir );
	}

	/// <summary>
	/// Hero shots always get a 5 second homing limit. Other hosts read it from the missile table
	/// row that the pattern table row at patternIndex points to, so patternIndex must be a key in
	/// that table. The first child of this object must exist and is taken as the explosion effect.
	/// </summary>
	public override void Initialize( E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType )
	{
		if( type == E_HOST_TYPE.HERO )
			_deadLimitTime = 5.0f;
		else
			_deadLimitTime = LowData._missileLowData.DataInfoDic [LowData._missilePatternLowData.DataInfoDic[patternIndex].MissileIndex_i].MissileDeadTimer_b;

		_destructEffect = transform.GetChild( 0 ).gameObject;
		_destSprAni = _destructEffect.GetComponent<UISpriteAnimation>();

		base.Initialize( type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType );
	}

	public override void Shoot( int index, Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed, int shootDir )
	{
		_deadTimer = 0.0f;
		_currDir = Vector2.zero;
		_targetDir = Vector2.zero;

		_isDestruction = false;

		_targetPos = targetPos;
		if( null != _destructEffect )
			_destructEffect.SetActive( false );

		// Rotation in Update is derived from movement since _prevPos, so it is captured here
		// together with the cleared timer and directions.
		_prevPos = transform.localPosition;
		// The x scale is forced negative on every shot, whatever sign it had before.
		transform.localScale = new Vector3( -Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z );

		base.Shoot( index, shootPos, targetPos, hostDir, moveSpeed, shootDir );
	}

	public override void Shoot( Vector3 shootPos, Vector2 dir, float moveSpeed )
	{
		base.Shoot( shootPos, dir, moveSpeed );
	}

	public override bool IsShoot()
	{
		return base.IsShoot();
	}

	public override void EnableBoxCollider( bool isEnable )
	{
		base.EnableBoxCollider( isEnable );
	}

	public override void Destruction()
	{
		// The flag makes repeat calls harmless, so a missile already exploding does not restart
		// its animation.
		if( _isDestruction )
			return;

		if( null != _destructEffect )
		{
			// Rewinding to frame 0 matters because Update ends the explosion once frameIndex
			// reaches 4.
			if( null != _destSprAni )
				_destSprAni.frameIndex = 0;
			
			_destructEffect.SetActive( true );
		}

		_isDestruction = true;
	}

	public override void Reset()
	{
		_deadTimer = 0.0f;
		_currDir = Vector2.zero;
		_targetDir = Vector2.zero;

		_isDestruction = false;

		_targetPos = Vector3.zero;

		base.Reset();
	}
	//=================================================================================================


	//=================================================================================================
	void Update()
	{
		if( GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY )
			return;

		// For hero shots, once the base class's broken effect reaches frame 4 the lowercase base
		// reset is called, and this check runs even when the missile is not shooting.
		if( TYPE == E_HOST_TYPE.HERO && null != _brokenEffect && _brokenEffect.activeSelf && _brokenSprAnim.frameIndex >= 4 )
			reset();
		
		if( !_isShoot )
			return;
		
		if( _isDestruction )
		{
			// Nothing moves during the explosion; the missile only waits until the effect has
			// shown frame 4 and then recycles itself.
			if( null != _destructEffect && _destructEffect.activeSelf && _destSprAni.frameIndex >= 4 )
			{
				Reset();
				return;
			}
		}
		else
		{
			Vector3 distance = transform.localPosition - _prevPos;

			// Heading comes from the actual displacement, e.g. a move of (0, 1) gives 90 degrees.
			// A zero result (no movement, or moving straight along +x) leaves rotation and
			// _prevPos unchanged. MOVESPEED serves as the Slerp fraction, which Unity clamps to
			// 0..1, so a speed of 1 or more snaps straight to the heading.
			float angleValue = Mathf.Atan2( distance.y, distance.x ) * Mathf.Rad2Deg;
			
			if( angleValue != 0 )
			{
				transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0, 0, angleValue ), MOVESPEED );
				_prevPos = transform.localPosition;
			}

			// Timer and limit are in seconds scaled by UtilitySetting.TimeScale, e.g. a 5 second
			// limit with TimeScale 0.5 stops steering after 10 real seconds.
			_deadTimer += Time.deltaTime * UtilitySetting.TimeScale;

			Vector2 nowPos = transform.localPosition;

			if( _deadTimer >= _deadLimitTime )
			{
				// After the limit the last steering direction is reused, so the missile flies
				// straight. If the limit is zero or less, _currDir is still zero from Shoot and
				// the missile does not move.
				nowPos = nowPos + (Time.deltaTime * MOVESPEED * _currDir);
				transform.localPosition = nowPos;
			}
			else
			{
				if( TYPE == E_HOST_TYPE.HERO )
				{
					// The target's current local position is read every frame, so the shot follows
					// a moving target.
					_targetDir = (GameManager.Instance.BOSS.transform.localPosition - transform.localPosition).normalized;
					_currDir = _targetDir;
				}
				else
				{
					_targetDir = (GameManager.Instance.HERO.transform.localPosition - transform.localPosition).normalized;
					_currDir = _targetDir;
				}


				nowPos = nowPos + (Time.deltaTime * MOVESPEED * _targetDir);
				transform.localPosition = nowPos;
			}

		
			// Half the screen size in pixels is compared with the local position, so a shot is
			// recycled once it passes any edge around the parent's origin; more than one of these
			// checks can call Reset in the same frame.
			if( nowPos.x >= Screen.width/2f )
				Reset();

			if( nowPos.x <= -(Screen.width/2f) )
				Reset();

			if( nowPos.y >= Screen.height/2f )
				Reset();

			if( nowPos.y <= -(Screen.height/2f) )
				Reset();
		}
	}
	//=================================================================================================
}
