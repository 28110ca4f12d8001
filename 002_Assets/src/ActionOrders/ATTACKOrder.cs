using UnityEngine;
using System;
using System.Collections.Generic;

public class ATTACKOrder : ActionOrderBase
{
    public int currentPatternIndex { get; private set; }
    public int minPatternIndex;
    public int maxPatternIndex;

    public float limitPatternDelayTime;
    List<int> _missilePatternIndexs;
    float _shootDelayTimer;
    int _currentPatternMaxMissileCnt;
    float _patternDelayTimer;
    bool _isShootOnce;
    bool _isShootingDone;

    bool _currIsShooting;

    bool _shoot;
    public override void Initialize(float moveSpeed)
    {
        _type = E_ACTIONORDER_TYPE.ATTACK;

        // missile pattern.
        _missilePatternIndexs = new List<int>();

        base.Initialize(moveSpeed);

        reset();
    }

    public override void InitiateACTION()
    {
        base.InitiateACTION();

        if (!LowData._missilePatternLowData.DataInfoDic.ContainsKey(minPatternIndex))
        {
            Debug.LogError(" MIN PATTERN INDEX IS OUT OF RANGE !!!!! ");
        }
        if (!LowData._missilePatternLowData.DataInfoDic.ContainsKey(maxPatternIndex))
        {
            Debug.LogError(" MAX PATTERN INDEX IS OUT OF RANGE !!!!! ");
        }

        _missilePatternIndexs.Clear();
        for (int i = minPatternIndex; i <= maxPatternIndex; i++)
        {
            _missilePatternIndexs.Add(i);
        }

        reset();
        setNextMissilePatternIndex();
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

    void setNextMissilePatternIndex()
    {
        _shoot = false;
        _isShootOnce = false;

        int type = GetComponent<Enemy>().GetEnemyType();

        // 보스는 패턴마다 50% 확률로 쏜다.
        if (type != (int)UtilitySetting.E_CHARACTER_TYPE.NORMAL && UnityEngine.Random.RandomRange(0, 10) >= 5)
        {
            return;
        }

        _shoot = true;

        currentPatternIndex = findCurrentMissilePatternIndex();
        _currentPatternMaxMissileCnt = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MaxCnt_s;

        if (LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].Direction_b ==
            (int)LowData.MissilePatternLowData.E_MISSILE_PATTERN_DIRECTION.FLY_SENJING)
        {
            int missileType = LowData._missileLowData.DataInfoDic[LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].MissileIndex_i].MissileType_b;
            if (missileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.NONE_LIVE ||
                (type != (int)UtilitySetting.E_CHARACTER_TYPE.NORMAL && missileType == (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.TARGET_FOLLOW_AND_NONE_LIVE))
            {
                _isShootOnce = false;
            }
            else
            {
                _isShootOnce = true;
            }
        }

        ShootDelayLimitTime = LowData._missilePatternLowData.DataInfoDic[currentPatternIndex].DelayTime_i * 0.01f;

        _missilePatternIndexs.Remove(currentPatternIndex);
    }

    int findCurrentMissilePatternIndex()
    {
        int index = 0;
        if (_missilePatternIndexs.Count > 0)
        {
            int random = UnityEngine.Random.RandomRange(0, _missilePatternIndexs.Count);
            index = _missilePatternIndexs[random];
        }

        return index;
    }

    /// <summary>
    /// cacluate update every time AFTER member value setup inside "InitiateACTION function"  for initiate.
    /// 이동 없이 MOVEATTACK 과 같은 미사일 쏘기.
    /// </summary>
    /// 
    void Update()
    {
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

                _shootDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;

                if (ShootDelayLimitTime <= _shootDelayTimer)
                {
                    _shootDelayTimer = 0f;
                    _currentPatternMaxMissileCnt--;
                    _currIsShooting = true;
                }
            }
        }
    }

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
