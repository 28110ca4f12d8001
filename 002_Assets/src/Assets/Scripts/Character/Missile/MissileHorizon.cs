/*
 * Moves a missile horizontally, or along _shootDir when _dir is zero, and missile type 2 adds a
 * sine wave to its height. It resets the missile when it leaves the half-screen bounds. Initialize
 * gives it a frozen Rigidbody2D so OnCollisionEnter2D can destroy a MissileTargetFollow it hits.
 * Update, in PLAY state after a shot, turns hero missiles toward their motion before moving them.
 */
using UnityEngine;

public class MissileHorizon : Missile
{
	private Vector3 _prevPos;
	private float _t;
	private Rigidbody2D _rigidBody;
	

	public override void Initialize (E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir)
	{
		_rigidBody = gameObject.AddComponent<Rigidbody2D> ();
		_rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;

		base.Initialize (type, missileSpeed, scale, isUseDir);
	}

	public override void Initialize (E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType)
	{
		base.Initialize (type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType);
	}


	/// <summary>
	/// This overload clears only the wave phase; unlike the other overload it neither records
	/// _prevPos nor flips the scale.
	/// </summary>
	public override void Shoot (int index , Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed , int shootDir)
	{
		_t = 0;
	
		base.Shoot (index, shootPos, targetPos, hostDir, moveSpeed, shootDir);
	}


	public override void Shoot (Vector3 shootPos, Vector2 dir, float moveSpeed)
	{
		_prevPos = transform.localPosition;

		_t = 0;
		transform.localScale = new Vector3 (-Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);
		base.Shoot (shootPos, dir, moveSpeed);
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
		_t = 0;
		base.Reset ();
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		for (int i = 0; i < collision.contacts.Length; i++) 
		{
			// Only the first contact whose name contains "Missile" is handled, and if it has no
			// MissileTargetFollow the method returns without checking later contacts.
			if (collision.contacts [i].collider.gameObject.name.Contains ("Missile")) {
				var targetFollow = collision.contacts [i].collider.gameObject.GetComponent <MissileTargetFollow> ();
				if (null == targetFollow)
					return;
				
				targetFollow.Destruction ();
				Reset ();

				break;
			}
		}
	}

	void Update ()
	{
		if (TYPE == E_HOST_TYPE.HERO) {
			// This is checked before the game-state test, so a finished broken effect on a hero
			// missile is cleared even outside PLAY.
			if (null != _brokenEffect && _brokenEffect.activeSelf) {
				if (_brokenSprAnim.frameIndex >= 4)
					reset ();
			}
		}

		if(GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY )
			return;


		if (_isShoot == false)
			return;
		
		switch (TYPE) {
		case E_HOST_TYPE.HERO:
		{
			var dir = transform.localPosition - _prevPos;
			var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0,0,angle), MOVESPEED);
			_prevPos = transform.localPosition;
		} break;
		}

		Vector3 pos = transform.localPosition;

		if (_dir == 0f) {
			pos -= Time.deltaTime * MOVESPEED * _shootDir;
			transform.localPosition = pos;
			
		} else {
			// 포물선
			if (_missileType == 2) {
				// y gains Sin(_t) each frame, so the missile rises while the sine is positive and
				// falls while it is negative. A MOVESPEED of 400 makes _t grow by 2 per second,
				// giving one wave about every 3.1 seconds.
				_t += Time.deltaTime * (MOVESPEED * 0.005f);

				pos.y += Mathf.Sin(_t);
				pos.x -= Time.deltaTime * MOVESPEED * _dir;
			} else {
				pos.x -= Time.deltaTime * MOVESPEED * _dir;
			}

			transform.localPosition = pos;
		}


		// 상하좌우 밖으로 나가면 삭제
		if(pos.x >= Screen.width/2f)
			reset ();

		if( pos.x <= -(Screen.width/2f))
			reset ();

		if(pos.y >= Screen.height/2f)
			reset ();

		if(pos.y <= -(Screen.height/2f))
			reset ();
	}
}
