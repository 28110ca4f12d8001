/*
 * Drives a boss enemy that steps through action orders gathered from its child components.
 * Depending on its current state, it fires missile patterns or summons minion monsters kept in a
 * dictionary. Initialize must run first: it reads the boss's stage and character data, places the
 * boss, and builds and starts the order manager. On each play frame, Update ticks the order
 * manager and then dispatches on state. EndOfGame and ContinueActionOrder stop and resume the
 * boss, its monsters and its orders together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Boss : Enemy
{
    byte _currentBossDataIndex;

    /// <summary>
    /// Minions are keyed by index. Several loops look them up by keys 0 to Count-1, so monsters are
    /// expected to be registered under consecutive keys starting at zero.
    /// </summary>
    public Dictionary<int, Monster> _monsters = null;
    public Vector2 AppearPos;
    public override void Initialize(int index)
    {
        _currentBossDataIndex = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].BossIndex_b;

        // create monsters.
        _monsters = new Dictionary<int, Monster>();

        base.Initialize(index);
        Reset(_currentBossDataIndex);

        // Scaling x by the current direction mirrors the boss to face that way; the position's z
        // is fixed at 1.
        transform.localScale = new Vector3(_currentDir, 1f, 1f);
        transform.localPosition = new Vector3(AppearPos.x, AppearPos.y, 1f);

        // Recorded only after placement, so it holds the appearance position.
        _orgPos = transform.localPosition;

        this._orderManager = new ActionOrderManager();

        // Fills the manager's order list with the ActionOrderBase components on this object and
        // its children, so the set of orders comes from the scene hierarchy.
        GetComponentsInChildren<ActionOrderBase>(this._orderManager._orders);

        // Move speed from the character table is multiplied by 10 before the manager receives it.
        _orderManager.Initialize(LowData._characterLowData.DataInfoDic[_currentBossDataIndex].ActionDelayTime_b,
                                    LowData._characterLowData.DataInfoDic[_currentBossDataIndex].MoveSpeed_s * 10f);

        // create done.
        _isAlive = true;

        if (_orderManager != null)
        {
            // The manager reports state changes back through onCallbackChangeState, which sets the
            // state that updateBossAction switches on.
            _orderManager.InitiateActionOrder(onCallbackChangeState);
        }
    }

    public override byte GetEnemyType()
    {
        return base.GetEnemyType();
    }

    public override bool IsAlive()
    {
        return base.IsAlive();
    }

    public override byte GetDamage()
    {
        return base.GetDamage();
    }

    public override float GetMAXHp()
    {
        return base.GetMAXHp();
    }

    public override float GetHp()
    {
        return base.GetHp();
    }

    public override void SetHp(float hp)
    {
        base.SetHp(hp);
    }

    public override void MissileBoxColliderEnable(bool isEnable)
    {
        base.MissileBoxColliderEnable(isEnable);
    }

    public override void EnemyBoxColliderEnable(bool isEnable)
    {
        base.EnemyBoxColliderEnable(isEnable);
    }

    public override void Hit(Action onCallbackInvincibleEnd)
    {
        base.Hit(onCallbackInvincibleEnd);
    }

    protected override void onCallbackChangeState(E_ENEMY_STATE newState)
    {
        changeState(newState);
    }

    public override void EndOfGame()
    {
        // Clearing the flag makes Update return early, and the loop below ends every registered
        // monster, alive or not.
        _isAlive = false;

        if (null != _monsters)
        {
            for (int i = 0; i < _monsters.Count; i++)
            {
                _monsters[i].EndOfGame();
            }
        }
        if (null != _orderManager)
        {
            _orderManager.AbandondActionOrder();
        }
    }

    public override void ContinueActionOrder()
    {
        // Only monsters still alive are resumed; dead ones remain candidates for summonMonster to
        // bring back.
        _isAlive = true;

        if (null != _monsters)
        {
            for (int i = 0; i < _monsters.Count; i++)
            {
                if (!_monsters[i].IsAlive()) continue;

                _monsters[i].ContinueActionOrder();
            }
        }
        if (_orderManager != null)
        {
            _orderManager.ReStartActionOrder();
        }
    }

    /// <summary>
    /// create monster.
    /// </summary>
    /// 
    public void CreateMonster(int index, Monster m)
    {
        // Does nothing before Initialize has created the dictionary; a second monster under an
        // existing key is ignored.
        if (null == this._monsters) return;

        if ( !_monsters.ContainsKey(index) )
        {
            _monsters.Add(index, m);
        }
    }

    public void MonsterBoxColliderEnable(bool isEnable)
    {
        if (null == this._monsters) return;

        for (int i = 0; i < _monsters.Count; i++)
        {
            _monsters[i].EnemyBoxColliderEnable(isEnable);
        }
    }

    /// <summary>
    /// Returns the local positions of alive monsters in dictionary enumeration order. One pass
    /// sizes the array and a second fills it; no alive monsters gives an empty array, and no
    /// dictionary gives null.
    /// </summary>
    public Vector3[] GetAliveMonstersPos()
    {
        if (null == this._monsters) return null;

        int cnt = 0;
        foreach (KeyValuePair<int, Monster> e in _monsters)
        {
            if (e.Value.IsAlive())
            {
                cnt++;
            }
        }

        Vector3[] monsterPos = new Vector3[cnt];

        int index = 0;
        foreach (KeyValuePair<int, Monster> e in _monsters)
        {
            if (e.Value.IsAlive())
            {
                monsterPos[index] = e.Value.transform.localPosition;
                index++;
            }
        }

        return monsterPos;
    }

    public override Vector3 GetfindTargetFollowMissilePos()
    {
        return base.GetfindTargetFollowMissilePos();
    }

    public void ClearMonsterMissile()
    {
        if (null == this._monsters) return;

        for (int i = 0; i < _monsters.Count; i++)
        {
            _monsters[i].ClearMissiles();
        }
    }

    /// <summary>
    /// Uses the same two-pass scheme, but collects each alive monster's homing-missile target
    /// position.
    /// </summary>
    public Vector3[] GetMonsterTargetFollowMissilePos()
    {
        if (null == this._monsters) return null;

        int cnt = 0;
        for (int i = 0; i < _monsters.Count; i++)
        {
            if (!_monsters[i].IsAlive()) continue;

            cnt++;
        }

        Vector3[] pos = new Vector3[cnt];

        int index = 0;
        for (int i = 0; i < _monsters.Count; i++)
        {
            if (!_monsters[i].IsAlive()) continue;

            pos[index] = _monsters[i].GetfindTargetFollowMissilePos();
            index++;
        }

        return pos;
    }

    #region UPDATE_THIS_CLASS.

    private void Update()
    {
        // When no GameManager instance exists, the state check is skipped and the boss still
        // updates.
        if (null != GameManager.Instance && GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY) return;

        if (!_isAlive) return;

        if (null != _orderManager)
        {
            // Orders advance before the state dispatch, so the dispatch sees this frame's current
            // order.
            _orderManager.Update();
        }

        updateBossAction();
    }

    /// <summary>
    /// update boss action is here.
    /// </summary>
    /// 
    void updateBossAction()
    {
        // Facing and hit handling run every frame regardless of state; IDLE and MOVE need nothing
        // further here.
        lookAtHero();

        isHit();

        switch (this._currentState)
        {
            case E_ENEMY_STATE.IDLE:
                break;
            case E_ENEMY_STATE.MOVE:
                break;
            case E_ENEMY_STATE.ATTACK:
                updateBossShoot();
                break;
            case E_ENEMY_STATE.MOVEATTACK:
                updateBossShoot();
                break;
            case E_ENEMY_STATE.SUMMON:
                updateBossSummon();
                break;
        }
    }

    void updateBossShoot()
    {
        if (null == _orderManager) return;

        if (_orderManager.GetCurrentActionOrder()._type == E_ACTIONORDER_TYPE.ATTACK)
        {
            ATTACKOrder o = (ATTACKOrder)_orderManager.GetCurrentActionOrder();
            if (null != o)
            {
                // A shoot-once pattern fires only while the missile manager reports IsGetAllShoot;
                // other patterns fire on each frame the order flags as a shot frame.
                if (o.GetIsShootOnce())
                {
                    if (_missileManager.IsGetAllShoot())
                    {
                        ShootMissile(o.GetCurrentMissilePatternIndex(), o.GetCurrentMissilePatternIndexMissileMaxCnt());
                    }
                }
                else
                {
                    if (o.GetIsCurrShootNow())
                    {
                        ShootMissile(o.GetCurrentMissilePatternIndex(), o.GetCurrentMissilePatternIndexMissileMaxCnt());
                    }
                }
            }
        }
        else if (_orderManager.GetCurrentActionOrder()._type == E_ACTIONORDER_TYPE.MOVEATTACK)
        {
            // Applies the same firing rules as the attack branch to the move-and-attack order.
            MOVEATTACKOrder o = (MOVEATTACKOrder)_orderManager.GetCurrentActionOrder();
            if (null != o)
            {
                if (o.GetIsShootOnce())
                {
                    if (_missileManager.IsGetAllShoot())
                    {
                        ShootMissile(o.GetCurrentMissilePatternIndex(), o.GetCurrentMissilePatternIndexMissileMaxCnt());
                    }
                }
                else
                {
                    if (o.GetIsCurrShootNow())
                    {
                        ShootMissile(o.GetCurrentMissilePatternIndex(), o.GetCurrentMissilePatternIndexMissileMaxCnt());
                    }
                }
            }
        }
    }

    void updateBossSummon()
    {
        // Example: with a cap of 3 and 3 monsters alive or appearing, summoning is not possible
        // and the next order starts at once; with 2 out, summoning continues.
        if (!isPossibleToSummon())
        {
            if(null != _orderManager)
            {
                _orderManager.NextOrderInitiate();
            }
        }
        else
        {
            summonMonster();
        }
    }

    void summonMonster()
    {
        SummonOrder o = (SummonOrder)_orderManager.GetCurrentActionOrder();
        if (null != o)
        {
            // Spawns only on frames when the order raises its summon signal, and at most one
            // monster per signal.
            if (!o.IsSummonNow()) return;

            foreach (KeyValuePair<int, Monster> e in _monsters)
            {
                if (e.Value.IsAlive())
                {
                    continue;
                }
                if (e.Value.IsAppearing())
                {
                    continue;
                }

                // The first monster that is neither alive nor appearing is summoned, and the
                // order's count rises by one. Once the count has reached the cap, it is reset to 0
                // instead, so later signals can summon again.
                if (o.GetCurrSummonMonsterCnt() < o.GetMaxSummonMonsterCnt())
                {
                    e.Value.Summon(o.SummonningPos, o.DesinyPos);
                    o.SetCurrSummonMonsterCnt(o.GetCurrSummonMonsterCnt() + 1);
                    break;
                }
                else if (o.GetCurrSummonMonsterCnt() >= o.GetMaxSummonMonsterCnt())
                {
                    o.SetCurrSummonMonsterCnt(0);
                    break;
                }
            }
        }
    }

    bool isPossibleToSummon()
    {
        int aliveMonsterCnt = getAliveMonsterCnt();

        SummonOrder o = (SummonOrder)_orderManager.GetCurrentActionOrder();

        if (null != o)
        {
            // True while fewer monsters are out than the order's cap; no current order gives
            // false.
            if (aliveMonsterCnt < o.GetMaxSummonMonsterCnt())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    int getAliveMonsterCnt()
    {
        // Appearing monsters count as out too, and a monster that reports both alive and appearing
        // adds 2.
        int cnt = 0;
        foreach (KeyValuePair<int, Monster> e in _monsters)
        {
            if (e.Value.IsAlive())
            {
                cnt++;
            }
            if (e.Value.IsAppearing())
            {
                cnt++;
            }
            
        }
        return cnt;
    }
    #endregion
}
