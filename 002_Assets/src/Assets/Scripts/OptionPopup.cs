/*
 * Runs an options panel whose buttons toggle vibration, music and push flags, pick the controller
 * side in DataManager.Instance._optionSetting, and switch the UI language through
 * LocalizationManager. Each click handler plays the button sound when a SoundManager exists,
 * writes the new setting, then calls the matching set* method, which recolors buttons by reading
 * the stored value back, so the visuals follow storage rather than click history. Initialize goes
 * through reset, which syncs all three button groups to the current settings and then hides the
 * panel. SetActive shows or hides it after that. currentLanguage is the only state the popup holds
 * itself.
 */
using UnityEngine;

/// <summary>
/// Option popup.
/// </summary>
public class OptionPopup : MonoBehaviour
{
    // ---- Fields ----
    #region Button
    /// <summary>
    /// The language button.
    /// </summary>
    public UIButton[] _languageBtn;
    /// <summary>
    /// The option button.
    /// </summary>
    public UIButton[] _optionBtn;
    /// <summary>
    /// The controll button.
    /// </summary>
    public UIButton[] _controllBtn;
    #endregion::
    /// <summary>
    /// Full language name found by the last changeLanguage scan; it stays null until a match is
    /// found and keeps its old value when a scan matches nothing.
    /// </summary>
    private string currentLanguage;
    // ---- Method ----
    // ---- Serialize ----
    #region Initialize
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public void Initialize()
    {
        // Must run before the panel is first shown so button colors and language markers match the
        // saved settings.
        reset();
    }
    #endregion::
    #region Button
    /// <summary>
    /// Ons the click select eng lang.
    /// </summary>
    public void OnClickSelectEngLang()
    {
        changeLanguage("English");
    }

    /// <summary>
    /// Ons the click select kor lang.
    /// </summary>
    public void OnClickSelectKorLang()
    {
        changeLanguage("Korean");
    }

    /// <summary>
    /// Ons the click enable vibrate.
    /// </summary>
    public void OnClickEnableVibrate()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        // Toggles by reading the stored flag and writing its inverse, so two clicks restore the
        // original value.
        bool isActive = DataManager.Instance._optionSetting.GetEnableVibrate();
        DataManager.Instance._optionSetting.SetEnableVibrate(!isActive);
        setOptionBtn();
    }

    /// <summary>
    /// Ons the click enable music.
    /// </summary>
    public void OnClickEnableMusic()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        bool isActive = DataManager.Instance._optionSetting.GetBGMEnable();
        DataManager.Instance._optionSetting.SetEnableBGM(!isActive);
        // The track choice uses the value read back after writing: enabling starts the
        // LostHeart_Title track, and disabling stops whatever BGM is playing.
        if (DataManager.Instance._optionSetting.GetBGMEnable())
        {
            SoundManager.Instance.PlayBGM("LostHeart_Title");
        }
        else
        {
            SoundManager.Instance.StopSoundBGM();
        }
        setOptionBtn();
    }

    /// <summary>
    /// Ons the click enable push.
    /// </summary>
    public void OnClickEnablePush()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        bool isActive = DataManager.Instance._optionSetting.GetPushEnable();
        DataManager.Instance._optionSetting.SetEnablePush(!isActive);
        setOptionBtn();
    }
    /// <summary>
    /// Ons the click controller left.
    /// </summary>
    public void OnClickControllerLeft()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        // The enum is stored as an int, and setControllerType uses the same ints as indices into
        // _controllBtn, so the inspector order of that array must match the enum values.
        DataManager.Instance._optionSetting.SetControllerType((int)UtilitySetting.E_CONTROLLER_TYPE.LEFT);
        setControllerType();
    }

    /// <summary>
    /// Ons the click controller right.
    /// </summary>
    public void OnClickControllerRight()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        DataManager.Instance._optionSetting.SetControllerType((int)UtilitySetting.E_CONTROLLER_TYPE.RIGHT);
        setControllerType();
    }

    /// <summary>
    /// Ons the click close.
    /// </summary>
    public void OnClickClose()
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        // Closing only hides the panel, because every setting was already written at its own
        // click.
        setActive(false);
    }
    #endregion::
    #region Redirection
    /// <summary>
    /// Sets the active.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void SetActive(bool isActive)
    {
        // Public entry that forwards to the private setActive.
        setActive(isActive);
    }
    #endregion::
    // ---- Internal ----
    #region Button
    /// <summary>
    /// Changes the language.
    /// </summary>
    /// <param name="selectLanguage">Select language.</param>
    private void changeLanguage(string selectLanguage)
    {
        if (null != SoundManager.Instance)
        {
            SoundManager.Instance.PlayEFFECT("ui_button_normal");
        }
        // Every language is checked, and the last one whose name contains selectLanguage as a
        // substring wins. For example, if "English" and then "English (Canada)" were listed,
        // currentLanguage would end as "English (Canada)".
        for (int i = 0; i < I2.Loc.LocalizationManager.GetAllLanguages().Count; i++)
        {
            if (I2.Loc.LocalizationManager.GetAllLanguages()[i].ToString().Contains(selectLanguage))
            {
                this.currentLanguage = I2.Loc.LocalizationManager.GetAllLanguages()[i].ToString();
            }
        }
        // The language is applied only if the manager reports it has it. The buttons are refreshed
        // either way, reflecting whatever language is current.
        if (I2.Loc.LocalizationManager.HasLanguage(this.currentLanguage))
        {
            I2.Loc.LocalizationManager.CurrentLanguage = this.currentLanguage;
        }
        setLanguageBtn();
    }

    /// <summary>
    /// Sets the language button.
    /// </summary>
    private void setLanguageBtn()
    {
        // A current language containing "Kor" marks element 1 as selected, and any other language
        // marks element 0. The marker is each button's second child object, so both buttons need
        // at least two children.
        if (I2.Loc.LocalizationManager.CurrentLanguage.Contains("Kor"))
        {
            this._languageBtn[0].transform.GetChild(1).gameObject.SetActive(false);
            this._languageBtn[1].transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            this._languageBtn[0].transform.GetChild(1).gameObject.SetActive(true);
            this._languageBtn[1].transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the option button.
    /// </summary>
    private void setOptionBtn()
    {
        // Element 0 is vibrate, 1 is music and 2 is push. An enabled option gets white for both
        // its default and hover colors. A disabled one gets a black hover and a fixed dark default
        // color.
        if (DataManager.Instance._optionSetting.GetEnableVibrate())
        {
            this._optionBtn[0].hover = Color.white;
            this._optionBtn[0].defaultColor = Color.white;
        }
        else
        {
            this._optionBtn[0].hover = new Color(0f, 0f, 0f, 1f);
            this._optionBtn[0].defaultColor = new Color(0.12156863f, 0.08235294f, 0.18431373f, 1f);
        }
        if (DataManager.Instance._optionSetting.GetBGMEnable())
        {
            this._optionBtn[1].hover = Color.white;
            this._optionBtn[1].defaultColor = Color.white;
        }
        else
        {
            this._optionBtn[1].hover = new Color(0f, 0f, 0f, 1f);
            this._optionBtn[1].defaultColor = new Color(0.12156863f, 0.08235294f, 0.18431373f, 1f);
        }
        if (DataManager.Instance._optionSetting.GetPushEnable())
        {
            this._optionBtn[2].hover = Color.white;
            this._optionBtn[2].defaultColor = Color.white;
        }
        else
        {
            this._optionBtn[2].hover = new Color(0f, 0f, 0f, 1f);
            this._optionBtn[2].defaultColor = new Color(0.12156863f, 0.08235294f, 0.18431373f, 1f);
        }
    }

    /// <summary>
    /// Sets the type of the controller.
    /// </summary>
    private void setControllerType()
    {
        // Any stored value other than LEFT is shown as RIGHT. The selected side gets a white
        // default with a black hover, and the other side gets a gray default with a white hover.
        if (DataManager.Instance._optionSetting.GetControllerType() == (int)UtilitySetting.E_CONTROLLER_TYPE.LEFT)
        {
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.LEFT].defaultColor = Color.white;
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.LEFT].hover = new Color(0f, 0f, 0f, 1f);
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.RIGHT].defaultColor = Color.gray;
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.RIGHT].hover = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.LEFT].defaultColor = Color.gray;
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.LEFT].hover = new Color(1f, 1f, 1f, 1f);
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.RIGHT].defaultColor = Color.white;
            this._controllBtn[(int)UtilitySetting.E_CONTROLLER_TYPE.RIGHT].hover = new Color(0f, 0f, 0f, 1f);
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
        // Only toggles the GameObject; unlike the pause popup, no game state changes here.
        this.gameObject.SetActive(isActive);
    }
    #endregion::
    #region Reset
    /// <summary>
    /// Reset this instance.
    /// </summary>
    private void reset()
    {
        // Colors are synced before hiding, so they are already correct when the panel is first
        // opened.
        setOptionBtn();
        setLanguageBtn();
        setControllerType();
        setActive(false);
    }
    #endregion::
}
