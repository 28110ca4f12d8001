// 미사일 주인.
public enum E_HOST_TYPE
{
    HERO = 0,
    MONSTER,
    BOSS,
}
