/*
 * Keeps the offline guest's progress in PlayerPrefs as strings under keys prefixed
 * "LocalUserData_". The constructor loads every property, using a default for unset keys, and
 * makes itself the static Instance, replacing any earlier one. Each setter updates its property
 * and stages the new text in PlayerPrefs without saving, so UpdateLocalUserData must be called to
 * flush the pending writes together. The properties have private setters, which keeps each
 * in-memory value in step with its stored text.
 */
using UnityEngine;

// guest (offline) user data, kept in PlayerPrefs
public class LocalUserData
{
    #region Variables
    /// <summary>
    /// Holds the most recently constructed object; nothing here stops a second construction from
    /// replacing it.
    /// </summary>
    public static LocalUserData Instance;
    private const string KEY_PREFIX = "LocalUserData_";
    #endregion

    #region Property
    // character power level
    public int CharacterPower { get; private set; }
    // character move speed level
    public int CharacterMoveSpeed { get; private set; }
    // missile speed level
    public int MissileSpeed { get; private set; }
    // missile delay level
    public int MissileDelay { get; private set; }
    // character max heart count
    public int CharacterHeartCnt { get; private set; }
    // equipped missile (0 : default, 1 : 3way, 2 : cannon, 3 : guided)
    public int EquipMissileIndex { get; private set; }
    // 3way / cannon / guided missile bought
    public bool IsMissile3WayBuying { get; private set; }
    public bool IsMissileCannonBuying { get; private set; }
    public bool IsMissileGuidedBuying { get; private set; }
    // item key bought / used count
    public bool IsItemKeyBuying { get; private set; }
    public int UseKeyCnt { get; private set; }
    // ads removed
    public bool IsItemAdsXBuying { get; private set; }
    // coin
    public int CoinCnt { get; private set; }
    // leaf
    public int LeafCnt { get; private set; }
    // last clear scenario stage index
    public int LastClearScenarioStageIndex { get; private set; }
    // last clear boss stage index
    public int LastClearBossStageIndex { get; private set; }
    #endregion

    public LocalUserData() {
        Instance = this;

        // Upgrade levels start at 5 and leaves at 3. Coins, key uses and cleared stage indices
        // start at 0.
        CharacterPower = getInt("CharacterPower", 5);
        CharacterMoveSpeed = getInt("CharacterMoveSpeed", 5);
        MissileSpeed = getInt("MissileSpeed", 5);
        MissileDelay = getInt("MissileDelay", 5);
        // Touching LowData here triggers its static loading of all tables, and a missing row 1 in
        // the character table throws KeyNotFoundException.
        CharacterHeartCnt = getInt("CharacterHeartCnt", LowData._characterLowData.DataInfoDic[(byte)1].Hp_i);
        EquipMissileIndex = getInt("EquipMissileIndex", 0);
        // Flags are stored as 1 or 0, and any other stored number reads as false.
        IsMissile3WayBuying = getInt("IsMissile3WayBuying", 0) == 1;
        IsMissileCannonBuying = getInt("IsMissileCannonBuying", 0) == 1;
        IsMissileGuidedBuying = getInt("IsMissileGuidedBuying", 0) == 1;
        IsItemKeyBuying = getInt("IsItemKeyBuying", 0) == 1;
        UseKeyCnt = getInt("UseKeyCnt", 0);
        IsItemAdsXBuying = getInt("IsItemAdsXBuying", 0) == 1;
        CoinCnt = getInt("CoinCnt", 0);
        LeafCnt = getInt("LeafCnt", 3);
        LastClearScenarioStageIndex = getInt("LastClearScenarioStageIndex", 0);
        LastClearBossStageIndex = getInt("LastClearBossStageIndex", 0);
    }

    #region API (Setter)
    /// <summary>
    /// No setter checks its value, so negative counts or levels are stored as given.
    /// </summary>
    public void SetCharacterPower(int characterPower) {
        CharacterPower = characterPower;
        setInt("CharacterPower", characterPower);
    }

    public void SetCharacterMoveSpeed(int characterMoveSpeed) {
        CharacterMoveSpeed = characterMoveSpeed;
        setInt("CharacterMoveSpeed", characterMoveSpeed);
    }

    public void SetMissileSpeed(int missileSpeed) {
        MissileSpeed = missileSpeed;
        setInt("MissileSpeed", missileSpeed);
    }

    public void SetMissileDelay(int missileDelay) {
        MissileDelay = missileDelay;
        setInt("MissileDelay", missileDelay);
    }

    public void SetCharacterHeartCnt(int characterHeartCnt) {
        CharacterHeartCnt = characterHeartCnt;
        setInt("CharacterHeartCnt", characterHeartCnt);
    }

    public void SetEquipMissileIndex(int equipMissileIndex) {
        EquipMissileIndex = equipMissileIndex;
        setInt("EquipMissileIndex", equipMissileIndex);
    }

    public void SetMissile3WayBuying(bool isBuying) {
        IsMissile3WayBuying = isBuying;
        setInt("IsMissile3WayBuying", isBuying ? 1 : 0);
    }

    public void SetMissileCannonBuying(bool isBuying) {
        IsMissileCannonBuying = isBuying;
        setInt("IsMissileCannonBuying", isBuying ? 1 : 0);
    }

    public void SetMissileGuidedBuying(bool isBuying) {
        IsMissileGuidedBuying = isBuying;
        setInt("IsMissileGuidedBuying", isBuying ? 1 : 0);
    }

    public void SetItemKeyBuying(bool isBuying) {
        IsItemKeyBuying = isBuying;
        setInt("IsItemKeyBuying", isBuying ? 1 : 0);
    }

    /// <summary>
    /// UseKeyCnt is a plain count set by callers; nothing here ties it to IsItemKeyBuying.
    /// </summary>
    public void SetUseKeyCnt(int useKeyCnt) {
        UseKeyCnt = useKeyCnt;
        setInt("UseKeyCnt", useKeyCnt);
    }

    public void SetItemAdsXBuying(bool isBuying) {
        IsItemAdsXBuying = isBuying;
        setInt("IsItemAdsXBuying", isBuying ? 1 : 0);
    }

    /// <summary>
    /// Example: SetCoinCnt(120) sets CoinCnt to 120 and stages "120" under "LocalUserData_CoinCnt"
    /// until the next save.
    /// </summary>
    public void SetCoinCnt(int coinCnt) {
        CoinCnt = coinCnt;
        setInt("CoinCnt", coinCnt);
    }

    public void SetLeafCnt(int leafCnt) {
        LeafCnt = leafCnt;
        setInt("LeafCnt", leafCnt);
    }

    public void SetLastClearScenarioStageIndex(int lastClearScenarioStageIndex) {
        LastClearScenarioStageIndex = lastClearScenarioStageIndex;
        setInt("LastClearScenarioStageIndex", lastClearScenarioStageIndex);
    }

    public void SetLastClearBossStageIndex(int lastClearBossStageIndex) {
        LastClearBossStageIndex = lastClearBossStageIndex;
        setInt("LastClearBossStageIndex", lastClearBossStageIndex);
    }
    #endregion

    // write the local user data to disk
    public void UpdateLocalUserData() {
        // Flushes everything the setters staged, and also any other pending PlayerPrefs changes,
        // since PlayerPrefs.Save writes the whole store.
        PlayerPrefs.Save();
    }

    private static int getInt(string key, int defaultValue) {
        string value = PlayerPrefs.GetString(KEY_PREFIX + key);
        // Stored text that is not numeric makes int.Parse throw, which aborts the constructor.
        return string.IsNullOrEmpty(value) ? defaultValue : int.Parse(value);
    }

    private static void setInt(string key, int value) {
        PlayerPrefs.SetString(KEY_PREFIX + key, value.ToString());
    }
}
