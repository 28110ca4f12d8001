/*
 * A hero-side missile manager whose overrides forward to MissileManager without changing any
 * argument. Its three ShootMissile overloads take a facing value, a direction vector, or both,
 * along with the shot speed.
 */
using UnityEngine;

public class HeroMissileManager : MissileManager
{
    /// <summary>
    /// Takes the hero's currently equipped missile type index where the enemy version takes a
    /// pattern index.
    /// </summary>
    public override void Initialize(Transform hostRoot, GameObject missileObj, int currEquipedMissileTypeIndex, int maxCnt, E_HOST_TYPE type, float missileSpeed, float missileSize)
    {
        base.Initialize(hostRoot, missileObj, currEquipedMissileTypeIndex, maxCnt, type, missileSpeed, missileSize);
    }

    public override void ShootMissile(Vector3 shootPos, float heroDir, float missileMoveSpeed)
    {
        base.ShootMissile(shootPos, heroDir, missileMoveSpeed);
    }

    public override void ShootMissile(Vector3 shootPos, Vector2 dir, float missileSpeed)
    {
        base.ShootMissile(shootPos, dir, missileSpeed);
    }

    public override void ShootMissile(Vector3 shootPos, Vector2 dir, float hostDir, float missileSpeed)
    {
        base.ShootMissile(shootPos, dir, hostDir, missileSpeed);
    }

    public override void SetBoxColliderEnable(bool isEnable)
    {
        base.SetBoxColliderEnable(isEnable);
    }
}
