/*
 * Runs a pause panel: showing it saves the current GameManager state and switches to PAUSE, and
 * hiding it switches back to the saved state. Its buttons toggle vibration and music in the shared
 * option settings and can retry through GameManager.Reset, resume, or leave for the map or lobby
 * through GAMEUI. The retry, continue, map and lobby handlers each clear
 * UtilitySetting.openStoryObjName and then hide the popup, which restores the saved state.
 * Initialize syncs button colors and hides the popup.
 */
using UnityEngine;

/// <summary>
/// Pause popup.
/// </summary>
public class PausePopup : MonoBehaviour
{
    // ---- Fields ----
    #region Button
    /// <summary>
    /// The option button.
    /// </summary>
    public UIButton[] _optionBtn;
    #endregion::

    // ---- Method ----
    #region Initialize
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public void Initialize()
    {
        reset();
    }
    #endregion::
    #region Redirection
    /// <summary>
    /// Sets the active.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void SetActive(bool isActive)
    {
        setActive(isActive);
    }
    #endregion::
    #region RedirectionMethod
    #region Button
    /// <summary>
    /// Ons the click enable vibrate button.
    /// </summary>
    public void OnClickEnableVibrateBtn()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        bool isActive = DataManager.Instance._optionSetting.GetEnableVibrate();
        DataManager.Instance._optionSetting.SetEnableVibrate(!isActive);
        // Recolors from the stored flags so the button matches the value just written.
        setBtnDefaultActive();
    }

    /// <summary>
    /// Ons the click enable music button.
    /// </summary>
    public void OnClickEnableMusicBtn()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        bool isActvie = DataManager.Instance._optionSetting.GetBGMEnable();
        DataManager.Instance._optionSetting.SetEnableBGM(!isActvie);
        if (DataManager.Instance._optionSetting.GetBGMEnable())
        {
            if(null != SoundManager.Instance)
            {
                // The stage track alternates with the play count: even counts play Stage01 and odd
                // counts play Stage02, so a count of 3 gives Stage02.
                if(UtilitySetting.PLAY_GAME_CNT%2 == 0)
                {
                    SoundManager.Instance.PlayBGM("LostHeart_Stage01");
                }
                else
                {
                    SoundManager.Instance.PlayBGM("LostHeart_Stage02");
                }
            }
        }
        else
        {
            // Disabling stops the BGM.
            SoundManager.Instance.StopSoundBGM();
        }
        
        setBtnDefaultActive();
    }

    /// <summary>
    /// Ons the click retry button.
    /// </summary>
    public void OnClickRetryBtn()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        UtilitySetting.openStoryObjName = string.Empty;
        // The reset happens while the game is paused. The following setActive(false) then sets the
        // game state to the one saved when the popup opened.
        GameManager.Instance.Reset();
        setActive(false);
    }

    /// <summary>
    /// Ons the click continue button.
    /// </summary>
    public void OnClickContinueBtn()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        UtilitySetting.openStoryObjName = string.Empty;
        setActive(false);
    }

    /// <summary>
    /// Ons the click map button.
    /// </summary>
    public void OnClickMapBtn()
    {
        // Without a GAMEUI nothing happens: the popup stays open and the state stays PAUSE.
        if (null == GameManager.Instance.GAMEUI)
        {
            return;
        }
        UtilitySetting.openStoryObjName = string.Empty;
        // The index is stored globally as well as passed on, so anything reading
        // GameEndNextFlowIndex later sees the same choice.
        UtilitySetting.GameEndNextFlowIndex = 0; //0 Dungeon , 1 Lobby , 2 Retry
        GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex, false);
        setActive(false);
    }

    /// <summary>
    /// Ons the click lobby button.
    /// </summary>
    public void OnClickLobbyBtn()
    {
        if (null == GameManager.Instance.GAMEUI)
        {
            return;
        }
        UtilitySetting.openStoryObjName = string.Empty;
        UtilitySetting.GameEndNextFlowIndex = 1; //0 Dungeon , 1 Lobby , 2 Retry
        GameManager.Instance.GAMEUI.SetNextFLowMoveType(UtilitySetting.GameEndNextFlowIndex, false);
        setActive(false);
    }
    #endregion::
    #region RedirectionMethod
    /// <summary>
    /// Sets the btn default active.
    /// </summary>
    private void setBtnDefaultActive()
    {
        if (DataManager.Instance._optionSetting.GetEnableVibrate())
        {
            // Only defaultColor changes here, unlike the options panel, which also sets hover. The
            // elements are picked by E_PAUSEOPTIONBTN_TYPE values, so the array order must match
            // that enum.
            this._optionBtn[(int)UtilitySetting.E_PAUSEOPTIONBTN_TYPE.VIBRATE].GetComponent<UIButton>().defaultColor = Color.white;
        }
        else
        {
            this._optionBtn[(int)UtilitySetting.E_PAUSEOPTIONBTN_TYPE.VIBRATE].GetComponent<UIButton>().defaultColor = new Color(0.12156863f, 0.08235294f, 0.18431373f, 1f);
        }
        if (DataManager.Instance._optionSetting.GetBGMEnable())
        {
            this._optionBtn[(int)UtilitySetting.E_PAUSEOPTIONBTN_TYPE.MUSIC].GetComponent<UIButton>().defaultColor = Color.white;
        }
        else
        {
            this._optionBtn[(int)UtilitySetting.E_PAUSEOPTIONBTN_TYPE.MUSIC].GetComponent<UIButton>().defaultColor = new Color(0.12156863f, 0.08235294f, 0.18431373f, 1f);
        }
    }
    #endregion::
    #region RedirectionMethod
    /// <summary>
    /// Sets the active.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void setActive(bool isActive)
    {
        if (isActive)
        {
            if (null != SoundManager.Instance)
            {
                SoundManager.Instance.PlayEFFECT("ui_pop_up_normal");
            }
            // The current state must be saved before switching to PAUSE, otherwise PAUSE itself
            // would be what hiding restores.
            GameManager.Instance.SetPrevGameState(GameManager.Instance.GetCurrentGameState());
            GameManager.Instance.ChangeGameState(UtilitySetting.E_GAME_STATE.PAUSE);
        }
        else
        {
            // The saved state is restored only when a GameManager exists, but the GameObject is
            // deactivated either way.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.ChangeGameState(GameManager.Instance.GetPrevGameState());
            }
        }
        this.gameObject.SetActive(isActive);
    }
    #endregion::
    #region Reset
    /// <summary>
    /// Reset this instance.
    /// </summary>
    private void reset()
    {
        // Hiding through setActive(false) also calls ChangeGameState with the saved state, so
        // initializing changes the game state as well.
        setBtnDefaultActive();
        setActive(false);
    }
    #endregion::
    #endregion::
}
