/*
 * Reads and writes option values in PlayerPrefs as strings under keys prefixed "OptionSetting_".
 * Integers and 0/1 flags go through getInt and setInt, which parse and format the text. Every
 * setter saves to disk at once.
 */
using System;
using UnityEngine;

/// <summary>
/// 옵션 설정 (튜토리얼, 사운드, 진동, 푸시, 컨트롤러, 마지막 플레이 날짜, 스토리 개방 상태, 평가)
/// PlayerPrefs 에 저장된다.
/// </summary>
public class OptionSetting
{
    private const string KEY_PREFIX = "OptionSetting_";

    #region Get
    public bool GetIsTutorialShow()
    {
        // Flags read true only for a stored 1. Tutorial, BGM, vibration and push default to on,
        // and assessment defaults to off.
        return getInt("IsTutorialShow", 1) == 1;
    }

    public bool GetBGMEnable()
    {
        return getInt("BGMEnable", 1) == 1;
    }

    public bool GetEnableVibrate()
    {
        return getInt("EnableVibrate", 1) == 1;
    }

    public bool GetPushEnable()
    {
        return getInt("PushEnable", 1) == 1;
    }

    public int GetControllerType()
    {
        return getInt("ControllerType", (int)UtilitySetting.E_CONTROLLER_TYPE.LEFT);
    }

    // "Y_M_D"
    public string GetLastPlayDate()
    {
        return PlayerPrefs.GetString(KEY_PREFIX + "LastPlayDate");
    }

    public int GetEpsideState(int episodeIndex)
    {
        // Each index has its own key, for example "OptionSetting_EpisodeState_3", and an index
        // never set reads as LOCK.
        return getInt("EpisodeState_" + episodeIndex, (int)STORY_STATE.LOCK);
    }

    public int GetOrganState(int organIndex)
    {
        return getInt("OrganState_" + organIndex, (int)STORY_STATE.LOCK);
    }

    public bool GetIsAssessment()
    {
        return getInt("IsAssessment", 0) == 1;
    }
    #endregion

    #region Set
    public void SetIsTutorialShow(bool isShow)
    {
        setInt("IsTutorialShow", isShow ? 1 : 0);
    }

    public void SetEnableBGM(bool isEnable)
    {
        setInt("BGMEnable", isEnable ? 1 : 0);
    }

    public void SetEnableVibrate(bool isEnable)
    {
        setInt("EnableVibrate", isEnable ? 1 : 0);
    }

    public void SetEnablePush(bool isEnable)
    {
        setInt("PushEnable", isEnable ? 1 : 0);
    }

    public void SetControllerType(int controllerType)
    {
        setInt("ControllerType", controllerType);
    }

    // 오늘 날짜를 "Y_M_D" 로 저장
    public void SetLasPlayDate()
    {
        // Month and day are not zero-padded, so the string's length varies.
        PlayerPrefs.SetString(KEY_PREFIX + "LastPlayDate", String.Format("{0}_{1}_{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
        PlayerPrefs.Save();
    }

    public void SetEpsideState(int episodeIndex, int state)
    {
        setInt("EpisodeState_" + episodeIndex, state);
    }

    public void SetOrganState(int organIndex, int state)
    {
        setInt("OrganState_" + organIndex, state);
    }

    public void SetAssessment(bool isAssessment)
    {
        setInt("IsAssessment", isAssessment ? 1 : 0);
    }
    #endregion

    private int getInt(string key, int defaultValue)
    {
        string value = PlayerPrefs.GetString(KEY_PREFIX + key);
        // Missing or empty text gives the default, while stored text that is not an integer makes
        // int.Parse throw FormatException.
        return string.IsNullOrEmpty(value) ? defaultValue : int.Parse(value);
    }

    private void setInt(string key, int value)
    {
        // Saving on every set writes immediately, unlike LocalUserData, which waits for an
        // explicit save.
        PlayerPrefs.SetString(KEY_PREFIX + key, value.ToString());
        PlayerPrefs.Save();
    }
}
