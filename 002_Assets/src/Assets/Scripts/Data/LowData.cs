/*
 * Loads the design data tables from JSON text assets in Resources/Data. The first use of LowData
 * runs its static initializers, and each table object's field initializer calls LoadDataInfoDic,
 * so all five tables load together at that moment. LoadDataInfoDic reads an object of the form
 * {"DataInfos":[...]}. JsonUtility fills each row by matching public field names, and the rows are
 * indexed by the key the caller selects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 기획 데이터 테이블 (Resources/Data/{테이블명} 에서 읽어온다)
/// _b : byte, _s : short, _i : int, _c : string
/// </summary>
public static class LowData
{
    /// <summary>
    /// These initializers run in textual order, and an exception in any of them fails the whole
    /// LowData type, not just one table.
    /// </summary>
    public static StageLowData          _stageLowData = new StageLowData();
    public static CharacterLowData      _characterLowData = new CharacterLowData();
    public static MissilePatternLowData _missilePatternLowData = new MissilePatternLowData();
    public static MissileLowData        _missileLowData = new MissileLowData();
    public static ShopLowData           _shopLowData = new ShopLowData();

    // 상점 상품 키 (ShopLowData Index_b)
    public enum E_SHOP_ITEM
    {
        /// <summary>
        /// Later members count up from 6: MC is 7, MG 8, KEY 9, ADSX 10, ML 11, MM 12, MH 13, C0 to
        /// C5 are 14 to 19, and MAX_COIN_2 is set to 25.
        /// </summary>
        M3 = 6,     // 3way missile
        MC,         // cannon missile
        MG,         // guided missile
        KEY,
        ADSX,
        ML,         // leaf low
        MM,         // leaf middle
        MH,         // leaf high
        C0,
        C1,
        C2,
        C3,
        C4,
        C5,
        MAX_COIN_2 = 25,
    }

    /// <summary>
    /// Nested row types must be [Serializable] for JsonUtility to fill them, and their field names
    /// must match the JSON keys exactly.
    /// </summary>
    [Serializable]
    public class DataInfoTable<T>
    {
        public T[] DataInfos;
    }

    public static Dictionary<TKey, T> LoadDataInfoDic<TKey, T>(string tableName, Func<T, TKey> getKey)
    {
        // A missing asset leaves textAsset null, and reading .text then throws
        // NullReferenceException.
        TextAsset textAsset = Resources.Load(string.Format("Data/{0}", tableName)) as TextAsset;
        Dictionary<TKey, T> dataInfoDic = new Dictionary<TKey, T>();
        foreach (T dataInfo in JsonUtility.FromJson<DataInfoTable<T>>(textAsset.text).DataInfos)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so two rows with the
            // same index fail the load.
            dataInfoDic.Add(getKey(dataInfo), dataInfo);
        }
        return dataInfoDic;
    }

    public class MissilePatternLowData
    {
        public enum E_MISSILE_PATTERN_DIRECTION
        {
            FLY_SENJING = 4,
        }

        [Serializable]
        public class DataInfo
        {
            public int      Index_i;
            public int      MissileIndex_i;
            public byte     Direction_b;
            public byte     AttackPoint_b;
            public short    MaxCnt_s;
            public int      DelayTime_i;
        }

        /// <summary>
        /// Keys are int here but byte in the stage, character and shop tables, so those indices
        /// must fit 0 to 255.
        /// </summary>
        public Dictionary<int, DataInfo> DataInfoDic = LoadDataInfoDic<int, DataInfo>("MissilePatternLowData", info => info.Index_i);
    }

    public class MissileLowData
    {
        public enum E_LLOW_MISSILE_TYPE
        {
            NONE_LIVE = 1,
            TARGET_FOLLOW_AND_NONE_LIVE = 4,
        }

        [Serializable]
        public class DataInfo
        {
            public int      Index_i;
            public string   MissileResourcesName_c;
            public int      MissileSpeed_i;
            public byte     MissileType_b;
            public byte     MissileUseDir_b;
            public byte     MissileIsReflectType_b;
            public byte     MissileDeadTimer_b;
            public byte     MissileObjSize_b;
        }

        public Dictionary<int, DataInfo> DataInfoDic = LoadDataInfoDic<int, DataInfo>("MissileLowData", info => info.Index_i);
    }
}

public class StageLowData
{
    [Serializable]
    public class DataInfo
    {
        public byte     Index_b;
        public byte     Tyoe_b;             // 0 : normal, 1 : episode, 2 : hell
        public string   StageName_c;
        public string   StageBossName_c;
        public string   BgName_c;
        public string   MapName_c;
        public byte     BossIndex_b;
        public byte     MonsterIndex_b;
        public byte     MonsterAppearMaxCnt_b;
        public byte     MonsterVisibleCnt_b;
        public short    MonsterAppearDelayTime_s;
        public short    BossScale_s;
        public short    MonsterScale_s;
        public short    HeroScale_s;
        public byte     FirstClearRewardShopIndex_b;
        public string   OpenStoryObjName_c;
        public short    RiseCost_s;
    }

    public Dictionary<byte, DataInfo> DataInfoDic = LowData.LoadDataInfoDic<byte, DataInfo>("StageLowData", info => info.Index_b);
}

public class CharacterLowData
{
    [Serializable]
    public class DataInfo
    {
        public byte     Index_b;
        public byte     CharType_b;         // 1 : monster, 2 : boss
        public string   BossName_c;
        public int      Hp_i;
        public byte     Damage_b;
        public byte     InvincibleTime_b;
        public byte     ActionDelayTime_b;
        public short    MoveSpeed_s;
        public short    JumpPower_s;
        public byte     HitRebound_b;
        public string   EnemyHitMaterialName_c;
        public string   MissileObjResourceName_c;
        public byte     MissileObjSize_b;
        public int      MissilePatternSTARTIndex_i;
        public int      MissilePatternENDIndex_i;
    }

    /// <summary>
    /// LocalUserData reads row 1 of this table for its default heart count, so that row must exist.
    /// </summary>
    public Dictionary<byte, DataInfo> DataInfoDic = LowData.LoadDataInfoDic<byte, DataInfo>("CharacterLowData", info => info.Index_b);
}

public class ShopLowData
{
    [Serializable]
    public class DataInfo
    {
        public byte     Index_b;
        public string   GoodsName_c;
        public int      GoodsCnt_i;
        public int      GoodsCost_i;
        public byte     ConsumableType_b;   // 0 : coin, 1 : leaf, 2 : cash
        public byte     GoodsType_b;        // 1 : missile (SHOP_MISSILE_TYPE.BOMB)
    }

    public Dictionary<byte, DataInfo> DataInfoDic = LowData.LoadDataInfoDic<byte, DataInfo>("ShopLowData", info => info.Index_b);
}
