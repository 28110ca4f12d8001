/// <summary>
/// ===================================================
/// SHOP PANEL 에서 사용하는 타입 정의
/// ===================================================
/// </summary>
public enum SHOP_TAB_VIEW_TYPE
{
    TAB1 = 0,   // STAT UP
    TAB2,       // MISSILE
    TAB3,       // ITEM
    TAB4,       // CASH
}

/// <summary>
/// BOMB : ShopLowData GoodsType_b (특수 미사일), ITEM_KEY : 상품 키
/// </summary>
public enum SHOP_MISSILE_TYPE
{
    BOMB = 1,
    ITEM_KEY = 9,
}

public enum SHOP_DUNGEON_GOOSD_TYPE
{
    ITEM_KEY = 9,
}

/// <summary>
/// Global Popup 의 popupType (0 : 메세지 팝업)
/// </summary>
public enum SETTING_BTN_TYPE
{
    BTN_OK = 0,
}
