/*
 * Paces a boss's summoning step. Once started, it loads the stage's visible-monster cap and appear
 * delay. Then, on each play frame, it advances a scaled timer and raises a one-frame summon signal
 * whenever the delay elapses. The caller reads IsSummonNow to decide when to spawn, and reports
 * how many it has spawned through SetCurrSummonMonsterCnt. The order flags itself done when that
 * count reaches the cap, and reset clears every counter on setup and when the action ends.
 */
using UnityEngine;

public class SummonOrder : ActionOrderBase
{
    public Vector2 SummonningPos;
    public Vector2 DesinyPos;

    public int MaxSummonMonsterVisible { get; private set; }
    int _currSummonMonsterCnt;
    int _maxSummonMonsterCnt;
    float _summonMonsterLimitDelayTimer;
    float _summonDelayTimer;
    bool _isSummonningDone;

    bool _isSummonNow;

    public override void Initialize(float moveSpeed)
    {
        _type = E_ACTIONORDER_TYPE.SUMMON;

        base.Initialize(moveSpeed);

        reset();
    }

    public override void InitiateACTION()
    {
        base.InitiateACTION();

        _maxSummonMonsterCnt = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].MonsterVisibleCnt_b;
        // The stage value is scaled by a tenth, so a stored 20 gives a limit of 2.0 against the
        // timer.
        _summonMonsterLimitDelayTimer = LowData._stageLowData.DataInfoDic[(byte)UtilitySetting.CURRENT_STAGE_INDEX].MonsterAppearDelayTime_s * 0.1f;

        _isSummonningDone = false;
    }

    public override void DoneACTION()
    {
        base.DoneACTION();

        reset();
    }

    public bool IsSummonNow()
    {
        return _isSummonNow;
    }

    public bool GetIsSummonningDone()
    {
        return _isSummonningDone;
    }

    public int GetMaxSummonMonsterCnt()
    {
        return _maxSummonMonsterCnt;
    }

    public int GetCurrSummonMonsterCnt()
    {
        return _currSummonMonsterCnt;
    }

    public void SetCurrSummonMonsterCnt(int cnt)
    {
        _currSummonMonsterCnt = cnt;
    }

    /// <summary>
    /// cacluate update every time AFTER member value setup inside "InitiateACTION function"  for initiate.
    /// </summary>
    /// 
    void Update()
    {
        if (GameManager.Instance.GetCurrentGameState() != UtilitySetting.E_GAME_STATE.PLAY) return;

        if (!_isDoing) return;

        // Cleared each frame so the summon signal lasts only for the frame in which the timer
        // crosses the limit.
        _isSummonNow = false;
        _summonDelayTimer += Time.deltaTime * UtilitySetting.TimeScale;
        if (_summonDelayTimer >= _summonMonsterLimitDelayTimer)
        {
            _isSummonNow = true;
            _summonDelayTimer = 0f;
        }

        if (_maxSummonMonsterCnt <= _currSummonMonsterCnt)
        {
            _isSummonningDone = true;
        }
    }

    void reset()
    {
        _summonDelayTimer = 0f;
        _summonMonsterLimitDelayTimer = 0f;
        _maxSummonMonsterCnt = 0;
        _currSummonMonsterCnt = 0;
        _isSummonningDone = false;
        _isSummonNow = false;
    }
}
