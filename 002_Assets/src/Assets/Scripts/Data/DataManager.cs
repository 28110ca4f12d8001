using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 옵션, 게스트 유저 데이터, 랭킹 목록을 가지고 있는 매니저 (부트 씬의 영속 루트 아래에 놓인다)
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager Instance;

    public OptionSetting _optionSetting = null;

    // 랭킹 (닉네임, 점수)
    public List<KeyValuePair<string, int>> _rankList = new List<KeyValuePair<string, int>>();

    private void Awake()
    {
        Instance = this;

        _optionSetting = new OptionSetting();
        new LocalUserData();
        new SkeletonAnimManager();
    }

    public void Initialize()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.Initialize();
        }
    }

    public void ClrearRankingData()
    {
        _rankList.Clear();
    }
}
