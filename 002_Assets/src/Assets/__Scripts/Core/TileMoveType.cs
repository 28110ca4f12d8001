// 맵 타일 이동 타입.
public enum E_TILEMOVE_TYPE
{
    DEFAULT = 0,
    MOVE_HORIZONTAL,
    MOVE_VERTICAL,
    MOVE_FLOW,
}
