// 주인공 상태.
public enum E_HERO_STATE
{
    NONE = 0,
    IDLE,
    MOVE,
    JUMP,
    DOUBLEJUMP,
    ATTACK,
    MOVEATTACK,
    JUMP_ATTACK,
    DASH,
    DAMAGED,
    DIE,
}

// 주인공 이동 상태.
public enum E_HERO_MOVE_STATE
{
    NONE = 0,
    MOVE_L,
    MOVE_R,
    MOVE_LU,
    MOVE_LD,
    MOVE_RU,
    MOVE_RD,
    MOVE_ATTACK_L,
    MOVE_ATTACK_R,
    MOVE_ATTACK_LU,
    MOVE_ATTACK_LD,
    MOVE_ATTACK_RU,
    MOVE_ATTACK_RD,
    JUMP_IDLE,
}

// 주인공 공격 방향. GameUIPanel._shootDirIndex 값과 같다.
public enum E_HERO_ATTACK_STATE
{
    /// <summary>
    /// UIJoystick's SHOOT_DIR_INDEX maps its sectors onto these values; for example, sector 1
    /// (up-right) gives 5, ATTACK_RU.
    /// </summary>
    ATTACK_L = 0,
    ATTACK_R = 1,
    ATTACK_U = 2,
    ATTACK_D = 3,
    ATTACK_LU = 4,
    ATTACK_RU = 5,
    ATTACK_LD = 6,
    ATTACK_RD = 7,
    /// <summary>
    /// NONE sits after the eight directions, so 0–7 are all directions.
    /// </summary>
    NONE = 8,
}
