/*
 * Keeps a pool of missile objects for one shooter, keyed by consecutive ints, and fires idle ones
 * on request. One of the two Initialize overloads fills the pool first. The hero form adds
 * MissileHorizon to every copy. The enemy form picks a movement component per entry from the
 * missile-pattern table and tags it with its pattern and owner. The ShootMissile variants and
 * ShootCircleArchMissile play a firing sound, then scan the pool for missiles whose IsShoot is
 * false and hand them a position, direction and speed. ClearMissiles empties the pool so a later
 * Initialize starts again from key zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissileManager : MonoBehaviour
{
    /// <summary>
    /// Parent every pooled missile is attached to, so missile positions are in this transform's
    /// local space.
    /// </summary>
    private Transform _hostRoot;

    /// <summary>
    /// Pool keyed by slot number. The loops read keys 0 to Count-1 through the indexer, so keys
    /// must stay contiguous from zero or the lookup throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, Missile> _missiles = new Dictionary<int, Missile>();

    /// <summary>
    /// Offsets from a shot position to candidate targets, appended by findTarget.
    /// </summary>
    private List<Vector3> _usualSusptects = new List<Vector3>();
    /// <summary>
    /// Next key for enemy missiles. It is kept equal to _missiles.Count, so a second enemy
    /// Initialize call appends after the existing entries instead of reusing keys.
    /// </summary>
    private int _index;

    /// <summary>
    /// Selects the firing mode in the hero ShootMissile overload; only the hero Initialize sets it.
    /// </summary>
    private int _currCharacterEquipedMissileType; //현재 캐릭터가 장착하고 있는 미사일 타입

    /// <summary>
    /// Eight fixed directions, clockwise from straight down, built only when the cannon type is
    /// equipped; shootTo8WayMissile returns at once while this is null.
    /// </summary>
    private Vector2[] _newAllDirs;
    /// <summary>
    /// Instantiates maxCnt copies of missileObj under hostRoot with zeroed local position and
    /// rotation and a uniform scale of missileSize, registering copy i under key i. Keys restart at
    /// 0, so call ClearMissiles before calling this again on the same manager, or Dictionary.Add
    /// throws on the duplicate key. A maxCnt of zero or less leaves the pool empty.
    /// </summary>
    public virtual void Initialize(Transform hostRoot, GameObject missileObj, int currEquipedMissileTypeIndex, int maxCnt, E_HOST_TYPE type, float missileSpeed, float missileSize)
    {
        _hostRoot = hostRoot;
        _currCharacterEquipedMissileType = currEquipedMissileTypeIndex;
        for (int i = 0; i < maxCnt; i++)
        {
            var missileObject = GameObject.Instantiate(missileObj);
            if (null != missileObject)
            {
                missileObject.transform.SetParent(hostRoot);
                missileObject.transform.localPosition = Vector3.zero;
                missileObject.transform.localScale = new Vector3(missileSize, missileSize, missileSize);
                missileObject.transform.localRotation = Quaternion.identity;
                heroMissileInitialize(i, missileObject, currEquipedMissileTypeIndex, type, missileSpeed, missileSize);
                missileObject.gameObject.name = "Missile";
            }
        }
    }

    /// <summary>
    /// Enemy version: each copy gets a movement component chosen by pattern missilePatternIndex and
    /// records ownEnemyIndex. Keys come from _index, which is refreshed to the pool size after each
    /// copy, so calls for several patterns can share one pool. Example: maxCnt 3 on an empty pool
    /// uses keys 0, 1 and 2, and a following call with maxCnt 2 uses 3 and 4.
    /// </summary>
    public virtual void Initialize(Transform hostRoot, GameObject missileObj, int missilePatternIndex, int maxCnt, E_HOST_TYPE type, float missileSpeed, float missileSize, int ownEnemyIndex)
    {
        _hostRoot = hostRoot;
        for (int i = 0; i < maxCnt; i++)
        {
            var missileObject = GameObject.Instantiate(missileObj);
            if (null != missileObject)
            {
                missileObject.transform.SetParent(hostRoot);
                missileObject.transform.localPosition = Vector3.zero;
                missileObject.transform.localScale = new Vector3(missileSize, missileSize, missileSize);
                missileObject.transform.localRotation = Quaternion.identity;
                // If the pattern or its missile row is missing, nothing is registered and _index
                // stays put, so the next copy tries the same key.
                enemyMissileInitialize(_index, missileObject, type, missilePatternIndex, missileSpeed, missileSize, ownEnemyIndex);
                // The name suffix comes from the loop counter, not the key, so names repeat across
                // calls.
                missileObject.gameObject.name = string.Format("Missile{0}", i);
                _index = _missiles.Count;
            }
        }
    }

    /// <summary>
    /// Fires the first idle missile in key order with facing value hostDir. If every missile is in
    /// flight, the call does nothing.
    /// </summary>
    public virtual void ShootMissile(Vector3 shootPos, float hostDir, float missileSpeed)
    {
        if (null == _missiles)
            return;

        for (int i = 0; i < _missiles.Count; i++)
        {
            var missile = _missiles[i];
            if (!missile.IsShoot())
            {
                missile.Shoot(shootPos, hostDir, missileSpeed);
                break;
            }
        }
    }

    /// <summary>
    /// Same first-idle search, but with an explicit 2D direction.
    /// </summary>
    public virtual void ShootMissile(Vector3 shootPos, Vector2 dir, float missileSpeed)
    {
        if (null == _missiles)
            return;

        for (int i = 0; i < _missiles.Count; i++)
        {
            var missile = _missiles[i];
            if (!missile.IsShoot())
            {
                missile.Shoot(shootPos, dir, missileSpeed);
                break;
            }
        }
    }

    /// <summary>
    /// Hero firing entry point. It plays the sound for the equipped type, but only when a
    /// SoundManager instance exists. DEFAULT and CANNON then fire one missile, and TRIPLE fires a
    /// three-missile spread. SUPPLEMENT_MONSTER or any unlisted type fires nothing.
    /// </summary>
    public virtual void ShootMissile(Vector3 shootPos, Vector2 dir, float hostDir, float missileSpeed)
    {
        //캐릭터가 장착한 미사일 타입
        switch (_currCharacterEquipedMissileType)
        {
            case (int)eEQUIPED_MISSILE_UI_TYPE.DEFAULT://기본형 일반 미사일
                if (null != SoundManager.Instance)
                    SoundManager.Instance.PlayEFFECT("sfx_character_missile_normal", false,1.0f);
                shootToDefaultMissile(shootPos, dir, missileSpeed);
                break;
            case (int)eEQUIPED_MISSILE_UI_TYPE.TRIPLE:
                if (null != SoundManager.Instance)
                    SoundManager.Instance.PlayEFFECT("sfx_character_missile_triple", false, 1.0f);
                shootTo3WayMissile(shootPos, dir, missileSpeed);
                break;
            case (int)eEQUIPED_MISSILE_UI_TYPE.CANNON:
                if (null != SoundManager.Instance)
                    SoundManager.Instance.PlayEFFECT("sfx_character_missile_cannon", false, 1.0f);
                shootToDefaultMissile(shootPos, dir, missileSpeed);
                break;
            case (int)eEQUIPED_MISSILE_UI_TYPE.SUPPLEMENT_MONSTER://미사일 안가짐
                break;
        }
    }

    //Missile_pattern에 설정되어있는 단일 혹은 다발 일자 미사일
    public virtual void ShootMissile(Vector3 shootPos, Vector2 targetPos, int patternIndex, float hostDir, float missileSpeed, int ownEnemyIndex)
    {
        // patternIndex must exist in the pattern table, because the lookups below use the indexer
        // without a ContainsKey check.
        if (null == _missiles)
            return;

        // Firing sound by pattern direction. HORIZON, VERTICAL and TARGET share one sound, LOB and
        // CURVE share another, and ARCH and TARGET_FOLLOW each have their own. Any other direction
        // plays nothing, but the shot still happens.
        if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.HORIZON
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.VERTICAL
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.TARGET)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_normal", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.LOB
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.CURVE)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_curved", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.ARCH)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_emanation", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.TARGET_FOLLOW)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_guided", false, 1.0f);
        }

        // Picks the first idle, non-null missile that belongs to this pattern and to enemy
        // ownEnemyIndex, so enemies sharing one pool do not fire each other's missiles.
        for (int i = 0; i < _missiles.Count; i++)
        {
            var missile = _missiles[i];

            if (null == missile)
                continue;

            if (missile.IsShoot())
                continue;

            if (missile.PATTERNINDEX != patternIndex)
                continue;

            if (missile.GetOwnEnemyIndex() == ownEnemyIndex)
            {
                // The pool key i is passed as the missile's index, whereas ShootCircleArchMissile
                // passes the position within its volley.
                missile.Shoot(i, shootPos, targetPos, hostDir, missileSpeed, LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b);
                break;
            }
        }
    }

    //Missile_pattern에 설정되어있는 원형아치
    public virtual void ShootCircleArchMissile(Vector3 shootPos, Vector2 targetPos, int patternIndex, float hostDir, float missileSpeed, int maxReleaseCnt, int ownEnemyIndex)
    {
        // Uses the same sound choice as the pattern ShootMissile. patternIndex must likewise be
        // present in the pattern table.
        if (null == _missiles)
            return;

        if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.HORIZON
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.VERTICAL
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.TARGET)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_normal", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.LOB
            || LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.CURVE)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_curved", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.ARCH)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_emanation", false, 1.0f);
        }
        else if (LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b == (int)MissilePatternData.DIRECTION.TARGET_FOLLOW)
        {
            if (null != SoundManager.Instance)
                SoundManager.Instance.PlayEFFECT("sfx_enemy_fire_guided", false, 1.0f);
        }

        // Numbers the missiles released in this volley 0, 1, 2 … so each one can place itself
        // within the spread. Example: three idle matching missiles get 0, 1 and 2, and a matching
        // missile already in flight is skipped without taking a number.
        int fetchCnt = 0;
        // Unlike the single-shot version, this does not stop at the first match. Every idle
        // missile of this pattern and owner is released at once, in dictionary enumeration order.
        foreach (var item in _missiles)
        {
            if (item.Value.PATTERNINDEX != patternIndex)
                continue;

            if (item.Value.GetOwnEnemyIndex() != ownEnemyIndex)
                continue;

            if (item.Value.IsShoot())
                continue;

            item.Value.Shoot(fetchCnt, shootPos, targetPos, hostDir, missileSpeed, LowData._missilePatternLowData.DataInfoDic[patternIndex].Direction_b);
            fetchCnt++;
        }
    }

    //레이져 빔 등에 몬스터 미사일이 맞으면 쏜 미사일은 바로 사라진다.
    public virtual void SetBoxColliderEnable(bool isEnable)
    {
        if (null == _missiles)
            return;

        // Only missiles currently in flight are changed; idle ones keep their collider state.
        for (int i = 0; i < _missiles.Count; i++)
        {
            var missile = _missiles[i];
            if (!missile.IsShoot())
                continue;

            missile.EnableBoxCollider(isEnable);
        }
    }

    //모든 미사일이 사라졌는지
    public virtual bool IsGetAllShoot()
    {
        // Checks GameObject activeSelf rather than IsShoot, so any active pooled object makes the
        // result false. Example: five missiles with one still active gives false, and an empty
        // pool gives true.
        var isAllShoot = true;
        foreach (var item in _missiles)
        {
            if (item.Value.gameObject.activeSelf)
                isAllShoot = false;
        }
        return isAllShoot;
    }

    //해당 미사일(유도탄) 위치
    public virtual Vector3 GetfindTargetFollowMissilePos()
    {
        // The first pass sizes the array by every TARGET_FOLLOW missile, fired or not, and returns
        // Vector3.zero when the pool has none. Each missile's PATTERNINDEX must be a key in the
        // pattern table, or the indexer throws.
        int fetchCnt = 0;
        foreach (var item in _missiles)
        {
            if (LowData._missilePatternLowData.DataInfoDic[item.Value.PATTERNINDEX].Direction_b == (int)MissilePatternData.DIRECTION.TARGET_FOLLOW)
            {
                fetchCnt++;
            }
        }
        if (fetchCnt <= 0)
            return Vector3.zero;

        Vector3[] targetFollowMissilePos = new Vector3[fetchCnt];
        int index = 0;
        // The second pass fills the array only with homing missiles that are in flight, in
        // enumeration order.
        foreach (var item in _missiles)
        {
            if (!item.Value.IsShoot())
                continue;

            if (LowData._missilePatternLowData.DataInfoDic[item.Value.PATTERNINDEX].Direction_b == (int)MissilePatternData.DIRECTION.TARGET_FOLLOW)
            {
                targetFollowMissilePos[index] = item.Value.transform.localPosition;
                index++;
            }
        }

        // Returns the local position of the first in-flight homing missile. If none is in flight,
        // slot 0 keeps its default, so Vector3.zero means none here too, which is how findTarget
        // reads it.
        return targetFollowMissilePos[0];
    }

    public void ClearMissiles()
    {
        // Resets the enemy key counter and empties the lookup so the next Initialize starts from
        // key zero. The missile GameObjects are not destroyed here and stay under their parent.
        _index = 0;
        if (null != _missiles) 
            _missiles.Clear();
    }

    private void heroMissileInitialize(int index, GameObject obj, int currEquipedMissileTypeIndex, E_HOST_TYPE type, float missileSpeed, float missileSize)
    {
        if (null == obj)
            return;

        if (currEquipedMissileTypeIndex == (int)eEQUIPED_MISSILE_UI_TYPE.CANNON)//캐논 사용시 8way 배열
        {
            // Rebuilt with the same values for every copy. Diagonals use 0.7 per axis, a length of
            // about 0.99 rather than 1, and the order matches recalculateDir's indices 0 to 7.
            _newAllDirs = new Vector2[8] { new Vector2(0, -1), new Vector2(-0.7f, -0.7f), new Vector2(-1, 0), new Vector2(-0.7f, 0.7f), new Vector2(0, 1), new Vector2(0.7f, 0.7f), new Vector2(1, 0), new Vector2(0.7f, -0.7f) };
        }

        // Every hero missile gets MissileHorizon through the four-argument Initialize with
        // isUseDir true, whatever the equipped type. The Missile component on the object is then
        // registered under the caller's key.
        obj.AddComponent<MissileHorizon>().Initialize(type, missileSpeed, missileSize, true);
        _missiles.Add(index, obj.GetComponent<Missile>());
    }

    private void enemyMissileInitialize(int index, GameObject obj, E_HOST_TYPE type, int missilePatternIndex, float missileSpeed, float missileSize, int ownEnemyIndex)
    {
        if (null == obj)
            return;

        // Both lookups must succeed before anything is added: first the pattern row, then the
        // missile row it names through MissileIndex_i. On failure the object is left unregistered.
        if (!LowData._missilePatternLowData.DataInfoDic.ContainsKey(missilePatternIndex))
            return;

        if (!LowData._missileLowData.DataInfoDic.ContainsKey(LowData._missilePatternLowData.DataInfoDic[missilePatternIndex].MissileIndex_i))
            return;

        var isUseDir = (LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[missilePatternIndex].MissileIndex_i].MissileUseDir_b == 1) ? true : false; //해당 미사일 단일로 사용된 것이 방향성있는 미사일이냐?
            
        var missileType = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[missilePatternIndex].MissileIndex_i].MissileType_b;//미사일 타입
        var dir = LowData._missilePatternLowData.DataInfoDic[missilePatternIndex].Direction_b;
        // Direction_b picks the movement subclass added to the object. LOB maps to
        // MissileParabola, and every case passes the same arguments.
        switch (dir)
        {
            case (int)MissilePatternData.DIRECTION.HORIZON:
                obj.AddComponent<MissileHorizon>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.VERTICAL:
                obj.AddComponent<MissileVertical>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.TARGET:
                obj.AddComponent<MissileTarget>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.ARCH:
                obj.AddComponent<MissileArch>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.LOB:
                obj.AddComponent<MissileParabola>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.CURVE:
                obj.AddComponent<MissileCurve>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
            case (int)MissilePatternData.DIRECTION.TARGET_FOLLOW:
                obj.AddComponent<MissileTargetFollow>().Initialize(type, missileSpeed, missilePatternIndex, missileSize, isUseDir, ownEnemyIndex, missileType);
                break;
        }
        // GetComponent returns the first Missile-derived component on the object. If Direction_b
        // matched no case, none was added here, so the entry may be null, which the pattern
        // ShootMissile skips.
        _missiles.Add (index, obj.GetComponent<Missile>());
    }

    //기본형 일반 미사일
    private void shootToDefaultMissile(Vector3 shootPos, Vector2 dir, float missileSpeed)
    {
        // Same first-idle search as the vector ShootMissile overload, firing one missile per call.
        if (null == _missiles)
            return;

        for (int i = 0; i < _missiles.Count; i++)
        {
            var missile = _missiles[i];
            if (!missile.IsShoot())
            {
                missile.Shoot(shootPos, dir, missileSpeed);
                break;
            }
        }
    }

    private void shootTo3WayMissile(Vector3 shootPos, Vector2 dir, float missileSpeed)
    {
        if (null == _missiles)
            return;

        // Null when dir is not one of the eight exact directions; then nothing is fired.
        var recalculatedDirs = recalculateDir(dir);
        if (null == recalculatedDirs)
            return;

        Missile missileA = null;
        Missile missileB = null;
        Missile missileC = null;
        // Walks the pool in groups of three consecutive keys and fires the first group whose
        // missiles are all idle. Keys i+1 and i+2 are read directly, so the pool size must be a
        // multiple of three or the indexer throws on a partial last group. Example: with six
        // missiles and key 1 in flight, keys 0–2 are skipped and keys 3–5 fire.
        for (int i = 0; i < _missiles.Count; i += 3)
        {
            for (int j = 0; j < recalculatedDirs.Length; j++)
            {
                missileA = _missiles[i];
                missileB = _missiles[i + 1];
                missileC = _missiles[i + 2];
            }

            if (!missileA.IsShoot() && !missileB.IsShoot() && !missileC.IsShoot())
            {
                // The three entries are the neighbour one step counter-clockwise, the aim itself
                // and the neighbour one step clockwise. Example: aiming up gives up-left, up and
                // up-right.
                missileA.Shoot(shootPos, recalculatedDirs[0], missileSpeed);
                missileB.Shoot(shootPos, recalculatedDirs[1], missileSpeed);
                missileC.Shoot(shootPos, recalculatedDirs[2], missileSpeed);
                break;
            }
        }
    }

    private void shootTo8WayMissile(Vector3 shootPos, Vector2 dir, float missileSpeed)
    {
        if (null == _newAllDirs)
            return;

        Missile missileA = null;
        Missile missileB = null;
        Missile missileC = null;
        Missile missileD = null;
        Missile missileE = null;
        Missile missileF = null;
        Missile missileG = null;
        Missile missileH = null;
        // Same grouping as the three-way shot but in blocks of eight consecutive keys, each
        // missile taking the matching fixed direction. For the same reason, the pool size must be
        // a multiple of eight.
        for (int i = 0; i < _missiles.Count; i += 8)
        {
            for (int j = 0; j < _newAllDirs.Length; j++)
            {
                missileA = _missiles[i];
                missileB = _missiles[i + 1];
                missileC = _missiles[i + 2];
                missileD = _missiles[i + 3];
                missileE = _missiles[i + 4];
                missileF = _missiles[i + 5];
                missileG = _missiles[i + 6];
                missileH = _missiles[i + 7];
            }

            if (!missileA.IsShoot() && !missileB.IsShoot() 
                && !missileC.IsShoot() && !missileD.IsShoot() 
                && !missileE.IsShoot() && !missileF.IsShoot() 
                && !missileG.IsShoot() && !missileH.IsShoot())
            {
                missileA.Shoot(shootPos, _newAllDirs[0], missileSpeed);
                missileB.Shoot(shootPos, _newAllDirs[1], missileSpeed);
                missileC.Shoot(shootPos, _newAllDirs[2], missileSpeed);
                missileD.Shoot(shootPos, _newAllDirs[3], missileSpeed);
                missileE.Shoot(shootPos, _newAllDirs[4], missileSpeed);
                missileF.Shoot(shootPos, _newAllDirs[5], missileSpeed);
                missileG.Shoot(shootPos, _newAllDirs[6], missileSpeed);
                missileH.Shoot(shootPos, _newAllDirs[7], missileSpeed);
                break;
            }
        }


    }

    private Vector2[] recalculateDir(Vector2 dir)
    {
        // -1 means no match; getDirs turns it into null.
        int standardDirIndex = -1;
        // Directions are compared by their ToString text. A dir matches only when its formatted
        // form equals one of the eight canonical vectors, so tiny differences below the formatting
        // precision still match, while any other direction leaves -1. The indices go clockwise
        // from straight down and must equal the eINPUT_4_WAY values that getCurrDir maps back.
        if (dir.ToString().Equals(new Vector2(0, -1).ToString()))
        {
            standardDirIndex = 0;
            
        }
        if (dir.ToString().Equals(new Vector2(-0.7f, -0.7f).ToString()))
        {
            standardDirIndex = 1;
        }
        if (dir.ToString().Equals(new Vector2(-1, 0).ToString()))
        {
            standardDirIndex = 2;
        }
        if (dir.ToString().Equals(new Vector2(-0.7f, 0.7f).ToString()))
        {
            standardDirIndex = 3;
        }
        if (dir.ToString().Equals(new Vector2(0, 1).ToString()))
        {
            standardDirIndex = 4;
        }
        if (dir.ToString().Equals(new Vector2(0.7f, 0.7f).ToString()))
        {
            standardDirIndex = 5;
        }
        if (dir.ToString().Equals(new Vector2(1, 0).ToString()))
        {
            standardDirIndex = 6;
        }
        if (dir.ToString().Equals(new Vector2(0.7f, -0.7f).ToString()))
        {
            standardDirIndex = 7;
        }
        return getDirs(standardDirIndex);
    }

    //조이스틱 입력값 기준으로 3way 다시 뽑아내기
    private Vector2[] getDirs(int standardDirIndex)
    {
        // A negative index means recalculateDir found no match, so the caller gets null.
        if (0 > standardDirIndex)
            return null;

        Vector2[] dirs = new Vector2[3];
        // Neighbours wrap around the ring: one below the first value becomes INPUT_DOWNRIGHT, and
        // one past INPUT_DOWNRIGHT becomes INPUT_DOWN. Example: aim 0 yields neighbours
        // INPUT_DOWNRIGHT and 1, and aim 4 yields 3 and 5.
        int prevDirIndex = standardDirIndex - 1;
        if (0 > prevDirIndex)
            prevDirIndex = (int)eINPUT_4_WAY.INPUT_DOWNRIGHT;

        int nextDirIndex = standardDirIndex + 1;
        if (nextDirIndex > (int)eINPUT_4_WAY.INPUT_DOWNRIGHT)
            nextDirIndex = (int)eINPUT_4_WAY.INPUT_DOWN;

        dirs[0] = getCurrDir(prevDirIndex);//위치적 -시계방향기준
        dirs[1] = getCurrDir(standardDirIndex);//위치적 -시계방향기준
        dirs[2] = getCurrDir(nextDirIndex);//위치적 -시계방향기준
        return dirs;
    }

    private Vector2 getCurrDir(int currDirIndex)
    {
        // Any index outside the eight cases returns Vector2.zero.
        Vector2 dir = Vector2.zero;
        switch (currDirIndex)
        {
            case (int)eINPUT_4_WAY.INPUT_DOWN:
                dir = new Vector2(0, -1);
                break;
            case (int)eINPUT_4_WAY.INPUT_DOWNLEFT:
                dir = new Vector2(-0.7f, -0.7f);
                break;
            case (int)eINPUT_4_WAY.INPUT_LEFT:
                dir = new Vector2(-1, 0);
                break;
            case (int)eINPUT_4_WAY.INPUT_UPLEFT:
                dir = new Vector2(-0.7f, 0.7f);
                break;
            case (int)eINPUT_4_WAY.INPUT_UP:
                dir = new Vector2(0, 1);
                break;
            case (int)eINPUT_4_WAY.INPUT_UPRIGHT:
                dir = new Vector2(0.7f, 0.7f);
                break;
            case (int)eINPUT_4_WAY.INPUT_RIGHT:
                dir = new Vector2(1, 0);
                break;
            case (int)eINPUT_4_WAY.INPUT_DOWNRIGHT:
                dir = new Vector2(0.7f, -0.7f);
                break;
        }
        return dir;
    }

    private Vector3 findTarget(Vector3 shootPos, Vector2 shootDir)
    {
        // Gathers candidates only when a boss exists: the boss, its alive monsters, and the homing
        // missiles of the boss and of its monsters.
        if(null != GameManager.Instance.BOSS)
        {
            // Candidates are stored as offsets from shootPos (target minus shooter), not as
            // positions.
            Vector3 bossPos = GameManager.Instance.BOSS.transform.localPosition;

            Vector3[] monstersPos = GameManager.Instance.BOSS.GetAliveMonstersPos();

            Vector3 bossTargetFollowMissilePos = GameManager.Instance.BOSS.GetfindTargetFollowMissilePos();
            Vector3[] monsterTargetFollowMissilePos = GameManager.Instance.BOSS.GetMonsterTargetFollowMissilePos();

            //무식하게 다 받아서 판단함.

            _usualSusptects.Add(bossPos - shootPos);

            if (null != monstersPos)
            {
                for (int i = 0; i < monstersPos.Length; i++)
                {
                    // Vector3.zero marks an empty slot in these arrays and is not added, so a
                    // target exactly at the origin is also ignored.
                    if (monstersPos[i] != Vector3.zero)
                    {
                        _usualSusptects.Add(monstersPos[i] - shootPos);
                    }
                }
            }

            if (bossTargetFollowMissilePos != Vector3.zero)
            {
                _usualSusptects.Add(bossTargetFollowMissilePos - shootPos);
            }
            if (null != monsterTargetFollowMissilePos)
            {
                for (int i = 0; i < monsterTargetFollowMissilePos.Length; i++)
                {
                    if(monsterTargetFollowMissilePos[i] != Vector3.zero)
                    {
                        _usualSusptects.Add(monsterTargetFollowMissilePos[i] - shootPos);
                    }
                }
            }
        }

        return _usualSusptects[0];
    }
}
