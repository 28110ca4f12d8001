// NormalStageState.SetState 의 state 값 (0 : 클리어, 1 : 클리어 X, 2 : Lock, 3 : 출제 준비)
public enum NormalStageType
{
    CLEAR = 0,
    FAIL,
    KEY,
    EARTH,
}

/// <summary>
/// CLEAR and FAIL have the same values as in NormalStageType, 0 and 1.
/// </summary>
public enum BossStageType
{
    CLEAR = 0,
    FAIL,
}
