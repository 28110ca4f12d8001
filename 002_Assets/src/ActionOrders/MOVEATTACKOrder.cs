/*
 * Drives an enemy's combined move-and-shoot order: each frame while the game is in PLAY and the
 * order is running, it advances a missile-pattern cycle and then moves the object. InitiateACTION
 * fills a pool of pattern ids from minPatternIndex to maxPatternIndex, draws the first pattern and
 * picks a movement mode. Update then counts down shots and delays, drawing further patterns
 * without repeats until the pool is empty and GetIsShootingDone turns true. Pattern data comes
 * from the LowData tables, and the Get methods expose the state, such as GetIsCurrShootNow for the
 * frame a shot is released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MOVEATTACKOrder : ActionOrderBase
{
    /// <summary>
    /// Pattern id in use; reset() sets it to -1 until the first draw, and it keeps its last value
    /// when a non-NORMAL enemy's draw decides not to shoot.
    /// </summary>
    public int currentPatternIndex { get; private set; }
    public int minPatternIndex;
    public int maxPatternIndex;

    /// <summary>
    /// Seconds of scaled time to wait once a pattern's shots are spent before the next pattern is
    /// drawn; compared against _patternDelayTimer in Update.
    /// </summary>
    public float limitPatternDelayTime;
    /// <summary>
    /// Pattern ids not yet used in this run; refilled in InitiateACTION and shrunk by one per
    /// pattern drawn, so no id is drawn twice in one run.
    /// </summary>
    List<int> _missilePatternIndexs; // only cacluclate one time.
    /// <summary>
    /// Scaled time since the current pattern's last shot; a shot is released when it reaches
    /// ShootDelayLimitTime.
    /// </summary>
    float _shootDelayTimer;
    /// <summary>
    /// Shots left in the current pattern, loaded from MaxCnt_s and decremented per shot; zero or
    /// below means Update is in the between-pattern delay.
    /// </summary>
    int _currentPatternMaxMissileCnt;
    float _patternDelayTimer;
    /// <summary>
    /// True when the current pattern fires in a single frame instead of counting shots; set only
    /// for FLY_SENJING patterns whose missile type is not one of the excluded types.
    /// </summary>
    bool _isShootOnce;
    bool _isShootingDone;

    /// <summary>
    /// True only on frames where a shot is released; each frame that is not a shoot-once frame
    /// starts by clearing it.
    /// </summary>
    bool _currIsShooting;

    /// <summary>
    /// Target local position, used only when no random-move flag is set; zeroed when IsRandomMove
    /// is chosen.
    /// </summary>
    public Vector2 DestnyPos;
    public bool IsRandomMove;
    public bool IsRandomMoveX;
    public bool IsRandomMoveY;
    /// <summary>
    /// Current direction as an E_ENEMY_MOVE_STATE value; NONE keeps the object still in moveUpdate.
    /// </summary>
    int _moveDir;
    bool _isMovingDone;

    /// <summary>
    /// Whether the last draw picked a pattern to fire; when false, Update skips the shot counting.
    /// </summary>
    bool _shoot;
    /// <summary>
    /// The pool list is created before base.Initialize, and reset() runs after it so the shooting
    /// counters start from a known state.
    /// </summary>
    public override void Initialize(float moveSpeed)
    {
        _type = E_ACTIONORDER_TYPE.MOVEATTACK;

        // missile pattern.
        _missilePatternIndexs = new List<int>();

        base.Initialize(moveSpeed);

        reset();
    }

    public override void InitiateACTION()
    {
        base.InitiateACTION();

        // Both bounds are only checked and logged; InitiateACTION carries on after logging.
        if (!LowData._missilePatternLowData.DataInfoDic.ContainsKey(minPatternIndex))
        {
            Debug.LogError(" MIN PATTERN INDEX IS OUT OF RANGE !!!!! ");
        }
        if (!LowData._missilePatternLowData.DataInfoDic.ContainsKey(maxPatternIndex))
        {
            Debug.LogError(" MAX PATTERN INDEX IS OUT OF RANGE !!!!! ");
        }

        _missilePatternIndexs.Clear();
        // Both branches add every id from minPatternIndex to maxPatternIndex inclusive: min 3 and
        // max 5 give {3, 4, 5}, and equal bounds give that single id.
        if (minPatternIndex == maxPatternIndex)
        {
            for (int i = minPatternIndex; i < maxPatternIndex + 1; i++)
            {
                _missilePatternIndexs.Add(i);
            }
        }
        else
        {
            for (int i = minPatternIndex; i <= maxPatternIndex; i++)
            {
                _missilePatternIndexs.Add(i);
            }
        }

        _isShootOnce = false;
        // The first pattern is drawn here so its shot count and interval are in place before the
        // first Update.
        setNextMissilePatternIndex();

        // Flags are checked in the order IsRandomMove, IsRandomMoveX, IsRandomMoveY; the chosen
        // one clears the others so moveUpdate sees a single mode, and with none set the object
        // heads for DestnyPos.
        if (IsRandomMove)
        {
            DestnyPos = Vector2.zero;
            IsRandomMoveX = false;
            IsRandomMoveY = false;
            changeAllMoveDir();
        }
        else if (IsRandomMoveX)
        {
            IsRandomMove = false;
            IsRandomMoveY = false;
            changeXMoveDir();
        }
        else if (IsRandomMoveY)
        {
            IsRandomMove = false;
            IsRandomMoveX = false;
            changeYMoveDir();
        }
        else
        {
            // NOT NEED MOVE.
            _moveDir = (int)E_ENEMY_MOVE_STATE.NONE;
        }

        _isShootingDone = false;
    }

    public override void DoneACTION()
    {
        base.DoneACTION();
    }

    public bool GetIsShootingDone()
    {
        return _isShootingDone;
    }

    public bool GetIsCurrShootNow()
    {
        return _currIsShooting;
    }

    public bool GetIsShootOnce()
    {
        return _isShootOnce;
    }

    public int GetCurrentMissilePatternIndex()
    {
        return currentPatternIndex;
    }

    public int GetCurrentMissilePatternIndexMissileMaxCnt()
    {
        return _currentPatternMaxMissileCnt;
    }

    public bool GetIsMovingDone()
    {
        return _isMovingDone;
    }

    /// <summary>
    /// Draws the next pattern and loads its shot count, shot interval and shoot-once flag. NORMAL
    /// enemies always draw; other types draw on a roll below 5 out of 0 to 9, a 5 in 10 chance. On
    /// a failed roll the pattern values and the pool stay as they were, so with a shot count of
    /// zero Update's pattern delay runs again and retries.
    /// </summary>
    void setNextMissilePatternIndex()
    {
        // Both flags are cleared first, so a skipped draw leaves nothing to shoot.
        _shoot = false;
        _isShootOnce = false;

        // Reads the type from an Enemy component on the same object.
        int type = GetComponent<Enemy>().GetEnemyType();

        switch (type)
        {
            case (int)UtilitySetting.E_CHARACTER_TYPE.NORMAL:
                _shoot = true;

                currentPatternIndex = findCurrentMissilePatternIndex();
                _currentPatternMaxMissileCnt = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MaxCnt_s;

                // Only FLY_SENJING patterns can be shoot-once; for them the missile type decides,
                // and NONE_LIVE keeps counted shots.
                if (LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].Direction_b ==
            (int)LowData.MissilePatternLowData.E_MISSILE_PATTERN_DIRECTION.FLY_SENJING)
                {
                    int missileType = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MissileIndex_i].MissileType_b;
                    if (missileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.NONE_LIVE)
                    {
                        _isShootOnce = false;
                    }
                    else
                    {
                        _isShootOnce = true;
                    }
                }

                // DelayTime_i is in hundredths: a value of 25 gives 0.25 seconds of scaled time
                // between shots.
                ShootDelayLimitTime = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].DelayTime_i * 0.01f;

                // Takes the drawn id out of the pool so it cannot be drawn again in this run.
                removeMissilePatternIndexs();
                break;
            default:
                // With int bounds the upper bound is excluded, giving 0 to 9; values 0 to 4 shoot.
                int value = UnityEngine.Random.RandomRange(0, 10);
                if (value < 5)
                {
                    _shoot = true;

                    currentPatternIndex = findCurrentMissilePatternIndex();
                    _currentPatternMaxMissileCnt = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MaxCnt_s;

                    if (LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].Direction_b ==
                (int)LowData.MissilePatternLowData.E_MISSILE_PATTERN_DIRECTION.FLY_SENJING)
                    {
                        int missileType = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MissileIndex_i].MissileType_b;
                        // Non-NORMAL enemies also treat TARGET_FOLLOW_AND_NONE_LIVE as counted
                        // shots.
                        if (missileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.NONE_LIVE ||
                            missileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.TARGET_FOLLOW_AND_NONE_LIVE)
                        {
                            _isShootOnce = false;
                        }
                        else
                        {
                            _isShootOnce = true;
                        }
                    }

                    ShootDelayLimitTime = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].DelayTime_i * 0.01f;

                    removeMissilePatternIndexs();
                }
                break;
        }
    }

    /// <summary>
    /// Finds where currentPatternIndex sits in the pool and removes that one entry.
    /// </summary>
    void removeMissilePatternIndexs()
    {
        if (null == _missilePatternIndexs) return;

        int currentIndex = -1;
        for (int i = 0; i < _missilePatternIndexs.Count; i++)
        {
            int index = _missilePatternIndexs[i];
            if (index == currentPatternIndex)
            {
                currentIndex = i;
                break;
            }
        }

        _missilePatternIndexs.RemoveAt(currentIndex);
    }

    /// <summary>
    /// With equal bounds the int RandomRange(min, max) returns min, so the single id is used
    /// without reading the pool; otherwise it picks uniformly from the remaining pool, or returns 0
    /// when the pool is empty.
    /// </summary>
    int findCurrentMissilePatternIndex()
    {
        int index = 0;
        if (minPatternIndex == maxPatternIndex)
        {
            index = UnityEngine.Random.RandomRange(minPatternIndex, maxPatternIndex);
        }
        else
        {
            if (_missilePatternIndexs.Count > 0)
            {
                int random = UnityEngine.Random.RandomRange(0, _missilePatternIndexs.Count);
                index = _missilePatternIndexs[random];
            }
        }

        return index;
    }

    /// <summary>
    /// cacluate update every time AFTER member value setup inside "InitiateACTION function"  for initiate.
    /// </summary>
    /// 
    void Update()
    {
        // Outside PLAY or before the order starts, both timers and movement pause.
        if (GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY) return;

        if (!_isDoing) return;

        //------------------------------------------------------
        // 미사일 쏘기.
        if (_isShootOnce)
        {
            _currIsShooting = true;
            _shootDelayTimer = 0f;
            _currentPatternMaxMissileCnt = 0;

            if (_missilePatternIndexs.Count > 0)
            {
                setNextMissilePatternIndex();
            }
            else
            {
                _isShootingDone = true;
            }
        }
        else
        {
            _currIsShooting = false;
            //--------------------------------------------
            // 쏘고나서 딜레이 기다리는중.

            // 미사일 패턴 재생 딜레이.
            if (_currentPatternMaxMissileCnt <= 0)
            {
                _patternDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;

                if (limitPatternDelayTime <= _patternDelayTimer)
                {
                    _patternDelayTimer = 0f;

                    if (_missilePatternIndexs.Count > 0)
                    {
                        setNextMissilePatternIndex();
                    }
                    else
                    {
                        _isShootingDone = true;
                    }
                }
            }
            //--------------------------------------------
            // 여러번 쏘기.
            else
            {
                if (!_shoot) return;

                // Example: MaxCnt_s 3 and DelayTime_i 20 release shots at about 0.2, 0.4 and 0.6
                // seconds of scaled time, after which the count is 0 and the pattern delay starts.
                _shootDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;

                if (ShootDelayLimitTime <= _shootDelayTimer)
                {
                    _shootDelayTimer = 0f;
                    _currentPatternMaxMissileCnt--;
                    _currIsShooting = true;
                }
            }
        }
        //------------------------------------------------------

        if (IsRandomMove)
        {
            moveUpdate();
        }
        else if (IsRandomMoveX)
        {
            moveUpdate();
        }
        else if (IsRandomMoveY)
        {
            moveUpdate();
        }
        else
        {
            moveDestinyPos();
        }
    }

    /// <summary>
    /// Moves MoveSpeed units per second of Time.deltaTime along _moveDir, without
    /// UtilitySetting.TimeScale, clamped to x -570 to 570 and y -140 to 150. Hitting an edge picks
    /// a new direction: any value 1 to 8 in full random mode, or one on the same axis in X or Y
    /// mode. Diagonal cases re-pick only in full random mode.
    /// </summary>
    void moveUpdate()
    {
        Vector3 pos = transform.localPosition;
        switch ((E_ENEMY_MOVE_STATE)_moveDir)
        {
            case E_ENEMY_MOVE_STATE.NONE:
                break;
            case E_ENEMY_MOVE_STATE.MOVE_L:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveX)
                    {
                        changeXMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_R:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveX)
                    {
                        changeXMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_UP:
                pos.y += (Time.deltaTime * base.MoveSpeed);
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveY)
                    {
                        changeYMoveDir();
                    }
                }
                break;
            case E_ENEMY_MOVE_STATE.MOVE_DOWN:
                pos.y -= (Time.deltaTime * base.MoveSpeed);
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                    else if (IsRandomMoveY)
                    {
                        changeYMoveDir();
                    }
                }
                break;

            // Diagonals add MoveSpeed on both axes, so they cover about 1.41 times the distance of
            // a straight move per frame.
            case E_ENEMY_MOVE_STATE.MOVE_LU:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                pos.y += (Time.deltaTime * base.MoveSpeed);

                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_RU:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                pos.y += (Time.deltaTime * base.MoveSpeed);

                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y >= 150f)
                {
                    pos.y = 150f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_LD:
                pos.x -= (Time.deltaTime * base.MoveSpeed);
                pos.y -= (Time.deltaTime * base.MoveSpeed);

                if (pos.x <= -570f)
                {
                    pos.x = -570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
            case E_ENEMY_MOVE_STATE.MOVE_RD:
                pos.x += (Time.deltaTime * base.MoveSpeed);
                pos.y -= (Time.deltaTime * base.MoveSpeed);

                if (pos.x >= 570f)
                {
                    pos.x = 570f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }
                if (pos.y <= -140f)
                {
                    pos.y = -140f;

                    if (IsRandomMove)
                    {
                        changeAllMoveDir();
                    }
                }

                break;
        }
        transform.localPosition = pos;
    }
    /// <summary>
    /// Moves each axis toward DestnyPos by at most MoveSpeed × deltaTime without passing it: with
    /// MoveSpeed 100 and deltaTime 0.02, each step is 2 units. The snap test uses the distances
    /// from before this step; within 1.5 units on both axes the object is set exactly on the
    /// target, z kept, and _isMovingDone turns true.
    /// </summary>
    void moveDestinyPos()
    {
        Vector3 pos = transform.localPosition;
        float distanceX = DestnyPos.x - pos.x;
        float distanceY = DestnyPos.y - pos.y;

        if (DestnyPos.x > pos.x)
        {
            pos.x = Mathf.Min(pos.x + (Time.deltaTime * base.MoveSpeed), DestnyPos.x);
        }
        else
        {
            pos.x = Mathf.Max(pos.x - (Time.deltaTime * base.MoveSpeed), DestnyPos.x);
        }

        if (DestnyPos.y > pos.y)
        {
            pos.y = Mathf.Min(pos.y + (Time.deltaTime * base.MoveSpeed), DestnyPos.y);
        }
        else
        {
            pos.y = Mathf.Max(pos.y - (Time.deltaTime * base.MoveSpeed), DestnyPos.y);
        }

        if (Mathf.Abs(distanceX) <= 1.5f && Mathf.Abs(distanceY) <= 1.5f)
        {
            transform.localPosition = new Vector3(DestnyPos.x, DestnyPos.y, pos.z);
            _isMovingDone = true;
        }
        else
        {
            transform.localPosition = pos;
        }
    }
    /// <summary>
    /// Int RandomRange excludes the upper bound, so this gives values 1 to 8.
    /// </summary>
    void changeAllMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(1, 9);
    }
    /// <summary>
    /// Gives 1 or 2.
    /// </summary>
    void changeXMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(1, 3);
    }
    /// <summary>
    /// Gives 3 or 4.
    /// </summary>
    void changeYMoveDir()
    {
        _moveDir = UnityEngine.Random.RandomRange(3, 5);
    }

    /// <summary>
    /// Clears the shooting counters and flags; currentPatternIndex -1 marks that no pattern has
    /// been drawn yet.
    /// </summary>
    void reset()
    {
        _shoot = false;
        _shootDelayTimer = 0f;
        _currentPatternMaxMissileCnt = 0;
        currentPatternIndex = -1;
        _patternDelayTimer = 0f;
        _currIsShooting = false;
        _isShootingDone = false;
        _isShootOnce = false;
    }
}
