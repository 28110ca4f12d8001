/*
 * An enemy-side missile manager whose overrides pass every argument unchanged to MissileManager,
 * so it behaves exactly like the base class. Its signatures carry the owning enemy's index and,
 * for the circle arch volley, a release count, which the base receives as given.
 */
using UnityEngine;

public class EnemyMissileManager : MissileManager
{
    public override void Initialize(Transform hostRoot, GameObject missileObj, int missilePatternIndex, int maxCnt, E_HOST_TYPE type, float missileSpeed, float missileSize, int ownEnemyIndex)
    {
        base.Initialize(hostRoot, missileObj, missilePatternIndex, maxCnt, type, missileSpeed, missileSize, ownEnemyIndex);
    }

    public override void ShootMissile(Vector3 shootPos, Vector2 targetPos, int missilePatternIndex, float hostDir, float missileMoveSpeed, int ownEnemyIndex)
    {
        base.ShootMissile(shootPos, targetPos, missilePatternIndex, hostDir, missileMoveSpeed, ownEnemyIndex);
    }

    public override void ShootCircleArchMissile(Vector3 shootPos, Vector2 targetPos, int patternIndex, float hostDir, float missileSpeed, int maxReleaseCnt, int ownEnemyIndex)
    {
        base.ShootCircleArchMissile(shootPos, targetPos, patternIndex, hostDir, missileSpeed, maxReleaseCnt, ownEnemyIndex);
    }

    public override void SetBoxColliderEnable(bool isEnable)
    {
        base.SetBoxColliderEnable(isEnable);
    }

    public override Vector3 GetfindTargetFollowMissilePos()
    {
        return base.GetfindTargetFollowMissilePos();
    }

    /// <summary>
    /// Returns the base result unchanged; what counts as all shot is decided in MissileManager.
    /// </summary>
    public override bool IsGetAllShoot()
    {
        return base.IsGetAllShoot();
    }
}
