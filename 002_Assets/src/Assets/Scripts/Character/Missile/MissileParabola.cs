/*
 * Moves a missile along a ballistic arc in its parent's local space. Shoot derives launch
 * velocities from the start point, a landing point 500 units away against hostDir, and a peak
 * height. Update then advances a scaled time value each frame, places the missile on the arc,
 * turns it along its path, and calls Reset once it leaves the half-screen bounds.
 */
using UnityEngine;

public class MissileParabola : Missile
{
    private Vector3 _prevPos;

    private float _t;
    private float _velocityX;
    private float _velocityY;
    private float _velocityZ;
    private float v;
    private float g = 9.8f;
    private float MAX_HIGHT;
    private Vector3 STARTPOS;
    private Vector3 ENDPOS;
    private float _flightTime;

    public override void Initialize(E_HOST_TYPE type, float missileSpeed, float scale, bool isUseDir)
    {
        base.Initialize(type, missileSpeed, scale, isUseDir);
    }

    public override void Initialize(E_HOST_TYPE type, float missileSpeed, int patternIndex, float scale, bool isUseDir, int ownEnemyIndex, int missileType)
    {
        base.Initialize(type, missileSpeed, patternIndex, scale, isUseDir, ownEnemyIndex, missileType);
    }

    public override void Shoot(int index, Vector3 shootPos, Vector2 targetPos, float hostDir, float moveSpeed, int shootDir)
    {
        _prevPos = transform.localPosition;
        // Forces the x scale negative; Abs keeps it negative on repeated shots instead of flipping
        // back.
        transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

        STARTPOS =  shootPos;
        // The landing point shares the launch height, so S1 is zero. hostDir 1 lands 500 units to
        // the left, and -1 to the right.
        ENDPOS = new Vector3(STARTPOS.x + 500 * -hostDir, STARTPOS.y, STARTPOS.z);

        // The peak is 100 above launch when shootPos.y is zero or positive, and higher when it is
        // negative. Example: y = -50 gives MAX_HIGHT 150 and S2 200.
        MAX_HIGHT = Mathf.Abs(shootPos.y) + 100;

        float S1 = ENDPOS.y - STARTPOS.y;
        float S2 = MAX_HIGHT - STARTPOS.y;
        // From v² = 2gh: with S2 = 100, _velocityY = √1960 ≈ 44.3.
        _velocityY = Mathf.Sqrt(2 * g * S2);

        float a, b, c;
        a = g; b = -2 * _velocityY; c = 2 * S1;
        // Larger root of g·t² − 2·vy·t + 2·S1 = 0. With S1 zero this is 2·vy/g ≈ 9.04, giving
        // _velocityX ≈ −500/9.04 ≈ −55.3 for hostDir 1.
        _flightTime = (-b + Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
        _velocityX = -(STARTPOS.x - ENDPOS.x) / _flightTime;
        _velocityZ = -(STARTPOS.z - ENDPOS.z) / _flightTime;

        _t = 0;

        base.Shoot(index, shootPos, targetPos, hostDir, moveSpeed, shootDir);
    }

    public override bool IsShoot()
    {
        return base.IsShoot();
    }

    public override void EnableBoxCollider(bool isEnable)
    {
        base.EnableBoxCollider(isEnable);
    }

    public override void Reset()
    {
        _t = 0;
        base.Reset();
    }

    private void Update()
    {
        if (GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY)
            return;

        if (!_isShoot)
            return;

        var dir = transform.localPosition - _prevPos;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        if (angle != 0)
        {
            // _t doubles as the Slerp factor, so turning toward the travel direction firms up as
            // the flight goes on and is full once _t reaches 1.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), _t);
            _prevPos = transform.localPosition;
        }


        var targetPos = transform.localPosition;
        // Simulated time runs at MOVESPEED × 0.005 of real time, so MOVESPEED 200 is one-to-one.
        // It stops advancing outside the PLAY state.
        _t += Time.deltaTime * (MOVESPEED * 0.005f);
        targetPos.x = STARTPOS.x + _velocityX * _t;
        targetPos.y = STARTPOS.y + _velocityY * _t - 0.5f * g * (_t * _t);
        transform.localPosition = targetPos;

        // Bounds are half the screen size in pixels around the local origin; crossing any side
        // calls Reset.
        if (targetPos.y >= (Screen.height / 2f))
        {
            Reset();
        }
        if (targetPos.y <= -(Screen.height / 2f))
        {
            Reset();
        }
        if (targetPos.x >= (Screen.width / 2f))
        {
            Reset();
        }
        if (targetPos.x <= -(Screen.width / 2f))
        {
            Reset();
        }
    }

}
