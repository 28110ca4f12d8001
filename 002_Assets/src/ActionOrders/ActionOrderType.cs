// 행동 순서 타입.
public enum E_ACTIONORDER_TYPE
{
    ATTACK = 0,
    MOVE,
    MOVEATTACK,
    SUMMON,
}

// 적 이동 방향. RandomRange(1,9) 전체, (1,3) X축, (3,5) Y축.
public enum E_ENEMY_MOVE_STATE
{
    NONE = 0,
    MOVE_L = 1,
    MOVE_R = 2,
    MOVE_UP = 3,
    MOVE_DOWN = 4,
    MOVE_LU = 5,
    MOVE_RU = 6,
    MOVE_LD = 7,
    MOVE_RD = 8,
}
