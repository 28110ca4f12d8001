/*
 * Moves a missile in a straight line along the base class's _targetDir at MOVESPEED units per
 * second. It can turn to face its travel direction, and it calls Reset once it leaves the
 * half-screen bounds.
 */
using UnityEngine;

public class MissileTarget : Missile
{
    private Vector3 _prevPos;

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
        // Starting _prevPos at the launch point makes the first frame's heading run from there.
        _prevPos = shootPos;
        // Abs keeps the x scale negative on every shot instead of toggling it.
        transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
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
        base.Reset();
    }

    private void Update()
    {
        if (GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY)
            return;

        if (!_isShoot)
            return;

        Vector2 pos = transform.localPosition;

        if (IsUserDir)
        {
            var dir = transform.localPosition - _prevPos;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if (angle != 0)
            {
                // Slerp clamps its factor to 0–1, so any MOVESPEED of 1 or more snaps straight to
                // the new angle.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), MOVESPEED);
                _prevPos = transform.localPosition;
            }
        }
        

        pos += Time.deltaTime * MOVESPEED * _targetDir;
        // Writing a Vector2 back sets the local z to 0 every frame.
        transform.localPosition = pos;

        // Crossing any half-screen edge, measured in pixels from the local origin, calls Reset.
        if (pos.y >= (Screen.height / 2f))
        {
            Reset();
        }
        if (pos.y <= -(Screen.height / 2f))
        {
            Reset();
        }
        if (pos.x >= (Screen.width / 2f))
        {
            Reset();
        }
        if (pos.x <= -(Screen.width / 2f))
        {
            Reset();
        }
    }
}
