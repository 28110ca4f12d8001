// 장착 미사일 타입. 0 기본, 1 3way, 2 canon, 3 guided.
public enum eEQUIPED_MISSILE_UI_TYPE
{
    DEFAULT = 0,
    TRIPLE = 1,
    CANNON = 2,
    SUPPLEMENT_MONSTER = 3,
}

// 8방향 입력. 시계 방향 순서.
public enum eINPUT_4_WAY
{
    /// <summary>
    /// Neighbouring values are 45 degrees apart, so opposite directions differ by 4.
    /// </summary>
    INPUT_DOWN = 0,
    INPUT_DOWNLEFT = 1,
    INPUT_LEFT = 2,
    INPUT_UPLEFT = 3,
    INPUT_UP = 4,
    INPUT_UPRIGHT = 5,
    INPUT_RIGHT = 6,
    INPUT_DOWNRIGHT = 7,
}

public class MissilePatternData
{
    // 미사일 패턴 방향. MissilePatternLowData.Direction_b 값.
    public enum DIRECTION
    {
        /// <summary>
        /// Numbering starts at 1, so zero matches no direction.
        /// </summary>
        HORIZON = 1,
        VERTICAL = 2,
        TARGET = 3,
        ARCH = 4,
        LOB = 5,
        CURVE = 6,
        TARGET_FOLLOW = 7,
    }
}
