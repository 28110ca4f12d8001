// 적(몬스터/보스) 상태.
public enum E_ENEMY_STATE
{
    /// <summary>
    /// NONE is 0, the value of an unassigned state field.
    /// </summary>
    NONE = 0,
    IDLE,
    MOVE,
    ATTACK,
    MOVEATTACK,
    SUMMON,
    DAMAGED,
    DIE,
}
