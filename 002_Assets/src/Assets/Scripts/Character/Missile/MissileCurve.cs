/*
 * Flies a missile on a quadratic Bezier curve from its shoot position, arching over a control
 * point down to a randomized end below. Shoot builds the points. Update, in PLAY state after a
 * shot, steps _t from 1 to 0, places and turns the missile, and resets it at the curve's end or
 * off-screen.
 */
using UnityEngine;

public class MissileCurve : Missile
{
	private float _timer = 0;
	private float _t;

	private Vector3 _p0;
	private Vector3 _p1;
	private Vector3 _p2;
	private Vector3 _p3;

	private Vector3 _shootPos;
	private Vector3 _targetPos;
	private Vector3 _prevPos;

	public override void Initialize (E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir)
	{
		base.Initialize (type, missileSpeed, scale, isUseDir);
	}

	public override void Initialize (E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType)
	{
		base.Initialize (type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType);
	}

	public override void Shoot (int index , Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed , int shootDir)
	{
		_prevPos = transform.localPosition;

		transform.localScale = new Vector3 (-Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);

		_timer = 0;
		_t = _timer;

		int addX = UnityEngine.Random.RandomRange (-200, 200);

		// The end point is shootPos.x shifted by -200..199, with y forced negative, and the
		// control point sits 100 above its mirror. Example: shootPos (0,50) and addX 100 give end
		// (100,-150) and control (100,250).
		_targetPos = new Vector3 (shootPos.x + addX, -Mathf.Abs (shootPos.y + 100), 0);
		_shootPos = shootPos;
			
		_p0 = new Vector3 (_targetPos.x, Mathf.Abs(_targetPos.y) + 100, _targetPos.z);
		_p1 = new Vector3 (_shootPos.x, _shootPos.y, _shootPos.z);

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
		_timer = 0;
		base.Reset ();
	}

	void Update ()
	{
		if(GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY )
			return;

		if (_isShoot == false)
			return;


		Vector3 pos = transform.localPosition;
		// The curve takes 1/(MOVESPEED*0.001) seconds, so a MOVESPEED of 500 gives 2 seconds.
		_timer += Time.deltaTime * (MOVESPEED * 0.001f);

		_t = 1 - _timer;

		var dir = transform.localPosition - _prevPos;
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		if (angle != 0) {
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, 0, angle), _t);
			_prevPos = transform.localPosition;
		}

		_p2 = Vector3.Lerp (_targetPos, _p0, _t);
		_p3 = Vector3.Lerp (_p0, _p1, _t);

		// At _t 1 this is _p1, the shoot position, and at _t 0 it is _targetPos. With the example
		// points, _t 0.5 gives (75,100).
		pos = Vector3.Lerp (_p2, _p3, _t);
		transform.localPosition =  pos;

		// 상하좌우 밖으로 나가면 삭제
		if(pos.y >= Screen.height/2f)
			Reset ();

		if(pos.y <= -(Screen.height/2f))
			Reset () ;

		if(pos.x >= Screen.width/2f)
			Reset ();

		if( pos.x <= -(Screen.width/2f))
			Reset ();
		
		if (_t <= 0)
			Reset ();
	}
}
