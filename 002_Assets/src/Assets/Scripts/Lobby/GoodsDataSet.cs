/*
 * Fills the GoodsItem slots from shop table rows. Reset turns a type code into a key range, and
 * resetData walks that range in order. It looks up each key in LowData._shopLowData, formats the
 * name and cost, and hands them with the click callback to the next free slot.
 */
using UnityEngine;

public class GoodsDataSet : MonoBehaviour
{
    #region PUBLIC_VALUE_AREA    
    /// <summary>
    /// Slots are filled from index 0, one per key found in the table, so there must be at least as
    /// many entries as found keys in the range.
    /// </summary>
    public GoodsItem[] _goodsItem = null;
    #endregion //PUBLIC_VALUE_AREA

    #region PUBLIC_METHOD_AREA    
    public void Reset(int type, System.Action<int> onClickCallback)
    {
        int startIndex = 0, viewItemCount = 0;

        // Each type picks keys from startIndex up to but not including startIndex + viewItemCount;
        // type 2 covers keys 9 to 13. Any other type leaves both at 0, so no slot is reset.
        switch (type)
        {
            case 0:
                startIndex = 1;
                viewItemCount = 5;
                break;
            case 1:
                startIndex = 6;
                viewItemCount = 2;
                break;
            case 2:
                startIndex = 9;
                viewItemCount = 5;
                break;
            case 3:
                startIndex = 14;
                viewItemCount = 6;
                break;
            case 4:
                startIndex = 25;
                viewItemCount = 1;
                break;
        }

        this.resetData(startIndex, viewItemCount, onClickCallback);
    }
    #endregion //PUBLIC_METHOD_AREA

    #region PRIVATE_METHOD_AREA    
    private void resetData(int startIndex, int goodsItemCnt, System.Action<int> onClickCallback)
    {
        int itemIndex = 0;
        string goodsName = string.Empty;
        for (int key = startIndex; key < (startIndex + goodsItemCnt); key++)
        {
            // A missing key is skipped without advancing itemIndex, so the later keys move down
            // and the slots stay packed.
            if (false == LowData._shopLowData.DataInfoDic.ContainsKey((byte)key))
                continue;

            // Keys in the coin range show the quantity before the name with thousands separators:
            // a count of 1500 gives "1,500 " followed by the name.
            if (key >= (int)UtilitySetting.E_GOODS.COIN_NORMAL_1 && key <= (int)UtilitySetting.E_GOODS.COIN_SPECIAL)
            {
                goodsName = string.Format("{0:#,0} " + LowData._shopLowData.DataInfoDic[(byte)key].GoodsName_c, LowData._shopLowData.DataInfoDic[(byte)key].GoodsCnt_i);
                this._goodsItem[itemIndex].Reset(key, goodsName, string.Format("{0:#,0}", LowData._shopLowData.DataInfoDic[(byte)key].GoodsCost_i), onClickCallback);
            }
            else
                this._goodsItem[itemIndex].Reset(key, LowData._shopLowData.DataInfoDic[(byte)key].GoodsName_c, string.Format("{0:#,0}", LowData._shopLowData.DataInfoDic[(byte)key].GoodsCost_i), onClickCallback);

            itemIndex++;
        }
    }
    #endregion //PRIVATE_METHOD_AREA
}
