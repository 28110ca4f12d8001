/*
 * Flies a missile straight along _archDir and, when its pattern's table entry enables reflection,
 * bounces it off colliders whose names contain "bottom" or "reflect" until a time limit from the
 * table passes. Update runs only in PLAY state after a shot. It can turn the missile toward its
 * motion, ticks the reflect timer and calls move, which resets the missile outside the half-screen
 * bounds.
 */
using UnityEngine;


public class MissileArch : Missile
{
	private float _deadTime;
	private float _deadLimitTime;
	private Vector3 _prevPos;
	private Rigidbody2D _rigidBody2D;


	public override void Initialize (E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir)
	{
		base.Initialize (type, missileSpeed, scale, isUseDir );
	}


	public override void Initialize (E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType)
	{
		_isReflect = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[patternIndex].MissileIndex_i].MissileIsReflectType_b == 0 ? false : true;
		_deadLimitTime = LowData._missileLowData.DataInfoDic [LowData._missilePatternLowData.DataInfoDic [patternIndex].MissileIndex_i].MissileDeadTimer_b;

		if (_isReflect) {
			// The body lets collision callbacks reach OnCollisionEnter2D for the bounce, while
			// FreezeAll keeps physics from moving the missile.
			_rigidBody2D = gameObject.AddComponent<Rigidbody2D> ();
			_rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
		}

		base.Initialize (type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType);
	}


	public override void Shoot (int index , Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed , int shootDir)
	{
		_prevPos = transform.localPosition;

		_deadTime = 0;
		// This is read again on every shot because Update clears _isReflect when the timer
		// expires, so a reused missile would otherwise never bounce again.
		_isReflect = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[PATTERNINDEX].MissileIndex_i].MissileIsReflectType_b == 0 ? false : true;
		_deadLimitTime = LowData._missileLowData.DataInfoDic [LowData._missilePatternLowData.DataInfoDic [PATTERNINDEX].MissileIndex_i].MissileDeadTimer_b;

		// Taking Abs and then negating keeps the x scale negative on every shot instead of
		// toggling the mirror.
		transform.localScale = new Vector3 (-Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);
		base.Shoot (index, shootPos, targetPos, hostDir, moveSpeed , shootDir);
	}


	public override bool IsShoot ()
	{
		return base.IsShoot ();
	}


	public override void EnableBoxCollider (bool isEnable)
	{
		base.EnableBoxCollider (isEnable);
	}


	public override void Reset ()
	{
		_deadTime = 0;
		base.Reset ();
	}


	void Update ()
	{
		if(GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY )
			return;

		if (_isShoot == false)
			return;

		// 자동변경 각도
		if (IsUserDir) {
			var dir = transform.localPosition - _prevPos;
			var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			// Slerp clamps its weight to 0..1, so a MOVESPEED of 1 or more snaps straight to the
			// travel angle.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0,0,angle), MOVESPEED);
			_prevPos = transform.localPosition;
		}


		if (!_isReflect) {
			move ();
		} else {
			_deadTime += Time.deltaTime * UtilitySetting.TimeScale;

			// Example: with a limit of 2 and TimeScale 1, bouncing ends after 2 seconds of play.
			// The missile then keeps flying and leaves through the bounds check in move.
			if (_deadTime >= _deadLimitTime) {
				_isReflect = false;
				_deadTime = 0 ;

				move ();
			} else {
				move ();
			}
		}
	}


	void OnCollisionEnter2D (Collision2D collision)
	{
		if (!_isReflect)
			return;

		for (int i = 0; i < collision.contacts.Length; i++) 
		{
			if (collision.contacts[i].collider.gameObject.name.Contains ("bottom") || collision.contacts[i].collider.gameObject.name.Contains ("reflect")) {
				_archDir = Vector2.Reflect (_archDir, collision.contacts[i].normal.normalized);

				break;
			}
		}
	}


	void move()
	{
		Vector2 pos = transform.localPosition;
		pos += (Time.deltaTime * MOVESPEED * _archDir.normalized);
		transform.localPosition = pos;

		// 상하좌우 밖으로 나가면 삭제
		if(pos.y >= Screen.height/2f)
			Reset ();
		
		if(pos.y <= -(Screen.height/2f))
			Reset ();


		if(pos.x >= Screen.width/2f)
			Reset ();

		if( pos.x <= -(Screen.width/2f))
			Reset ();
	}
}
