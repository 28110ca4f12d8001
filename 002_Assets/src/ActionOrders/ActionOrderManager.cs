/*
 * Runs an enemy's action orders as a loop: start the current order, poll it each frame until it
 * reports done, report IDLE and wait out the action delay, then start the next order, wrapping
 * after the last. Initialize converts the delay, initializes every order already in the public
 * _orders list with the move speed, and resets the cursor. InitiateActionOrder stores the state
 * callback and starts from the first order. Every order start and every idle gap is reported
 * through that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 적(보스/몬스터)에 붙은 행동 순서들을 차례로 실행한다.
///     - 현재 순서가 끝나면 actionDelay 만큼 쉬고(IDLE) 다음 순서를 시작한다.
///     - 마지막 순서 다음은 처음 순서.
/// </summary>
public class ActionOrderManager
{
    public List<ActionOrderBase> _orders = new List<ActionOrderBase>();

    Action<E_ENEMY_STATE> _onCallbackChangeState;

    int _currentOrderIndex;
    float _actionDelayTime;
    float _actionDelayTimer;
    float _orderTimer;
    bool _isWaiting;
    bool _isPlaying;

    public void Initialize(float actionDelay, float moveSpeed)
    {
        // 데이터 단위 0.1초.
        _actionDelayTime = actionDelay * 0.1f;

        for (int i = 0; i < _orders.Count; i++)
        {
            _orders[i].Initialize(moveSpeed);
        }

        reset();
    }

    public void InitiateActionOrder(Action<E_ENEMY_STATE> onCallbackChangeState)
    {
        _onCallbackChangeState = onCallbackChangeState;

        // Abandoning first lets a running order get DoneACTION before the cursor is reset to index
        // 0.
        AbandondActionOrder();
        reset();

        _isPlaying = true;
        initiateCurrentOrder();
    }

    public void Update()
    {
        if (!_isPlaying) return;

        if (_orders.Count <= 0) return;

        if (_isWaiting)
        {
            // Timers advance by game-scaled time, so a TimeScale of 0 freezes both the idle gap
            // and the running orders.
            _actionDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;
            if (_actionDelayTimer >= _actionDelayTime)
            {
                initiateCurrentOrder();
            }
            return;
        }

        _orderTimer += Time.deltaTime * UtilitySetting.TimeScale;

        if (isCurrentOrderDone())
        {
            NextOrderInitiate();
        }
    }

    public ActionOrderBase GetCurrentActionOrder()
    {
        if (_orders.Count <= 0) return null;

        return _orders[_currentOrderIndex];
    }

    public void NextOrderInitiate()
    {
        // Ignored while stopped or already waiting, so a second call cannot skip an order or end
        // one twice.
        if (!_isPlaying || _isWaiting) return;

        if (_orders.Count <= 0) return;

        _orders[_currentOrderIndex].DoneACTION();

        // With three orders, index 2 wraps to 0.
        _currentOrderIndex = (_currentOrderIndex + 1) % _orders.Count;

        _isWaiting = true;
        _actionDelayTimer = 0f;

        _onCallbackChangeState(E_ENEMY_STATE.IDLE);
    }

    public void AbandondActionOrder()
    {
        // During an idle gap the previous order already got DoneACTION in NextOrderInitiate, so
        // only a running order is ended here.
        if (_isPlaying && !_isWaiting && null != GetCurrentActionOrder())
        {
            GetCurrentActionOrder().DoneACTION();
        }

        _isPlaying = false;
        _isWaiting = false;
    }

    public void ReStartActionOrder()
    {
        // Resumes at the current index without an idle gap or reset, and needs the callback stored
        // by an earlier InitiateActionOrder. If play was abandoned during an idle gap, the cursor
        // had already advanced, so the next order starts at once.
        if (null == _onCallbackChangeState) return;

        _isPlaying = true;
        initiateCurrentOrder();
    }

    void initiateCurrentOrder()
    {
        _isWaiting = false;
        _actionDelayTimer = 0f;
        _orderTimer = 0f;

        // The timers are cleared even with no orders, and in that case no state callback fires.
        if (_orders.Count <= 0) return;

        ActionOrderBase o = _orders[_currentOrderIndex];
        o.InitiateACTION();

        switch (o._type)
        {
            case E_ACTIONORDER_TYPE.ATTACK:
                _onCallbackChangeState(E_ENEMY_STATE.ATTACK);
                break;
            case E_ACTIONORDER_TYPE.MOVE:
                _onCallbackChangeState(E_ENEMY_STATE.MOVE);
                break;
            case E_ACTIONORDER_TYPE.MOVEATTACK:
                _onCallbackChangeState(E_ENEMY_STATE.MOVEATTACK);
                break;
            case E_ACTIONORDER_TYPE.SUMMON:
                _onCallbackChangeState(E_ENEMY_STATE.SUMMON);
                break;
        }
    }

    bool isCurrentOrderDone()
    {
        ActionOrderBase o = _orders[_currentOrderIndex];

        switch (o._type)
        {
            case E_ACTIONORDER_TYPE.ATTACK:
                return ((ATTACKOrder)o).GetIsShootingDone();
            case E_ACTIONORDER_TYPE.MOVE:
                {
                    MOVEOrder move = (MOVEOrder)o;
                    // 랜덤 이동은 도착점이 없으므로 actionDelay 동안 움직인다.
                    if (move.IsRandomMoving())
                    {
                        return _orderTimer >= _actionDelayTime;
                    }
                    return move.GetIsMovingDone();
                }
            case E_ACTIONORDER_TYPE.MOVEATTACK:
                {
                    MOVEATTACKOrder moveAttack = (MOVEATTACKOrder)o;
                    if (!moveAttack.GetIsShootingDone()) return false;

                    // Once shooting is done, a random-moving MOVEATTACK ends at once, since it has
                    // no destination to reach.
                    if (moveAttack.IsRandomMove || moveAttack.IsRandomMoveX || moveAttack.IsRandomMoveY) return true;

                    return moveAttack.GetIsMovingDone();
                }
            case E_ACTIONORDER_TYPE.SUMMON:
                return ((SummonOrder)o).GetIsSummonningDone();
        }
        return false;
    }

    void reset()
    {
        _currentOrderIndex = 0;
        _actionDelayTimer = 0f;
        _orderTimer = 0f;
        _isWaiting = false;
        _isPlaying = false;
    }
}
